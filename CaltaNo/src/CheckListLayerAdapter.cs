/*
 * Binds Layer items to rows of the GenericListLayerItem layout, each showing the layer's Name and
 * a check box for IsEnabled. A row's views are looked up once and kept in a CheckListRowViewHolder
 * stored in the row's Tag, so recycled rows skip the lookups. Ticking a box writes IsEnabled on
 * the layer tagged to that box and raises onLayerCheckChanged with the layer.
 */
using Android.Content;
using Android.Widget;
using Android.Views;
using System;

namespace CaltaNo;
using System.Collections.Generic;

public class CheckListLayerAdapter : ArrayAdapter<Layer>
{
    private readonly Context _context;
    public event EventHandler<Layer>? onLayerCheckChanged;

    public CheckListLayerAdapter(Context context, IList<Layer>? layers)
        : base(context, Resource.Layout.GenericListLayerItem, Android.Resource.Id.Text1, layers!)
    {
        _context = context;
    }
    public override View? GetView(int position, View convertView, ViewGroup parent)
    {
        Layer? item = base.GetItem(position);


        CheckListRowViewHolder? holder;
        View? row;
        if (convertView == null)
        {
            row = _context.GetLayoutInflater()!.Inflate(Resource.Layout.GenericListLayerItem, parent, false);
            holder = new CheckListRowViewHolder(
            row!.FindViewById<TextView>(Resource.Id.text)!, row!.FindViewById<CheckBox>(Resource.Id.checkBox)!);
            row!.Tag = holder;

            // The handler is attached only once, when a row is first built. It finds its layer
            // through the check box Tag, which is reset on every bind below, so a recycled row
            // reports the layer it currently shows.
            holder!.CheckBox!.Click += (o, e) => {
                Android.Widget.CheckBox cb = (o as Android.Widget.CheckBox)!;
                Layer? dataItem = (cb!.Tag as Layer)!;

                dataItem!.IsEnabled = cb.Checked;

                if (onLayerCheckChanged != null)
                    onLayerCheckChanged(this, dataItem);
                };

           
        }
        else
        {
            row = convertView;
            holder = (row!.Tag as CheckListRowViewHolder)!;
        }

        holder!.Update(item!.Name, item.IsEnabled);

        holder!.CheckBox!.Tag = item; //store the layer so later it can be access by the handle later

        return row;
    }
}


/// <summary>
/// Derives from Java.Lang.Object so that it can be stored in a View's Tag.
/// </summary>
public class CheckListRowViewHolder : Java.Lang.Object
{
    public CheckListRowViewHolder(TextView textView, CheckBox checkBox)
    {
        TextView = textView;
        CheckBox = checkBox;
    }

    public CheckBox? CheckBox { get; set; }
    public TextView? TextView { get; set; }

    public void Update(string fileName, bool check)
    {
        TextView!.Text = fileName;

        CheckBox!.Checked = check;
    }
}

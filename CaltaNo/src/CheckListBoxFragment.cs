/*
 * Shows a single-choice list of Layer items through a CheckListLayerAdapter that starts empty in
 * OnCreate. Layers are added only when no entry with the same FullName is present. They are
 * removed either by list position or by a file's full path matched against FullName. A tap marks
 * the row selected and reports its position through onItemSelected.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using System.Collections.Generic;

namespace CaltaNo;

public class CheckListBoxFragment : ListFragment
{
    private CheckListLayerAdapter? _adapter;
    public event EventHandler<int>? onItemSelected;
    public override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // The adapter starts empty and AddLayer fills it, so AddLayer and both RemoveLayer
        // overloads need OnCreate to have run first.
        _adapter = new CheckListLayerAdapter(Activity!, Array.Empty<Layer>());
        ListAdapter = _adapter;
    }

    public override void OnActivityCreated(Bundle? savedInstanceState)
    {
        base.OnActivityCreated(savedInstanceState);

        ListView.ChoiceMode = ChoiceMode.Single;
        ListView.ItemsCanFocus = true;
      

    }
    public override void OnResume()
    {
        base.OnResume();

    }

    public override void OnListItemClick(ListView? l, View? v, int position, long id)
    {
        Console.WriteLine("On Item Click at:" + position.ToString());
        var item = _adapter!.GetItem(position);
       


        v!.Selected = true;
        ListView.SetSelection(position);
        ListView.Selected = true;

        if(onItemSelected!=null)
            onItemSelected(this, position);

        base.OnListItemClick(l, v, position, id);
    }

    public void AddLayer(Layer item)
    {
        // Duplicates are ignored: adding a second layer whose FullName matches one already listed
        // leaves the list unchanged.
        var layer = GetLayer(item.FullName);
        if (layer == null)
        {
            _adapter!.Add(item);
        }


    }


    /// <summary>
    /// The position must be a valid index into the adapter.
    /// </summary>
    public void RemoveLayer(int position)
    {
        var item = _adapter!.GetItem(position);
        _adapter.Remove(item!);
    }
    public void RemoveLayer(FileSystemInfo info)
    {
        Layer? layer = null;
        if ((layer = GetLayer(info.FullName)) != null)
        {
            _adapter!.Remove(layer);
        }
    }

    /// <summary>
    /// Linear scan using exact, case-sensitive string equality on FullName; returns the first
    /// match, or null when the list is empty or nothing matches.
    /// </summary>
    private Layer? GetLayer(string filePath)
    {
        for (var i = 0; i < _adapter!.Count; i++)
        {
            var layer = _adapter!.GetItem(i);
            if (layer!.FullName == filePath)
                return layer;

        }
       return null;
    }
    
}

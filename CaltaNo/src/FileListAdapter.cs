/*
 * Binds a list of files and directories to an Android list view. Each row shows the entry's name,
 * with a folder icon when `IsDirectory()` is true and a file icon otherwise.
 * `AddDirectoryContents` replaces the whole list. `GetView` inflates a row layout once and keeps
 * its views in a `FileListRowViewHolder` stored in the row's `Tag`, so recycled rows skip the
 * `FindViewById` lookups.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace CaltaNo
{
    public class FileListAdapter : ArrayAdapter<FileSystemInfo>
    {
        private readonly Context _context;

        public FileListAdapter(Context context, IList<FileSystemInfo> fsi) : base(context, Resource.Layout.simple_view_file_row, Android.Resource.Id.Text1, fsi)
        {
            _context = context;
        }

        public void AddDirectoryContents(IEnumerable<FileSystemInfo> directoryContents)
        {
            // Old entries are cleared first, so the adapter shows only the new directory's
            // contents.
            Clear();
            // An empty listing calls `NotifyDataSetInvalidated` instead of `NotifyDataSetChanged`,
            // telling the list view that no data is left.
            if (directoryContents.Any())
            {
                AddAll(directoryContents.ToArray());
                NotifyDataSetChanged();
            }
            else
                NotifyDataSetInvalidated();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            FileSystemInfo fileSystemInfo = GetItem(position);

            FileListRowViewHolder holder;
            View view;

            if (convertView == null)
            {
                view = _context.GetLayoutInflater().Inflate(Resource.Layout.simple_view_file_row, parent, false);
                holder = new FileListRowViewHolder(view.FindViewById<TextView>(Resource.Id.Text1), view.FindViewById<ImageView>(Resource.Id.imageview));
                view.Tag = holder;
            }
            else // recycle convert view
            {
                view = convertView;
                // This cast works because every recycled row was created by the branch above,
                // which always stores a holder in `Tag`.
                holder = (FileListRowViewHolder)view.Tag;
            }

            holder.Update(fileSystemInfo.Name, fileSystemInfo.IsDirectory() ? Resource.Drawable.folder : Resource.Drawable.DaXFile);
            return view;
        }
    }
}

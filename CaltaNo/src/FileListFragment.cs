/*
 * Browses one directory at a time in a list. ShowDirectory is the one place that moves to a
 * directory, refills the adapter and announces the new path, whether it is reached through
 * InitialDirectory, a folder tap or UpDirectory. A directory set before the activity exists is
 * only remembered, and it is shown once OnActivityCreated builds the adapter. File taps go to
 * onFileSelected, and folders are never reported there.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace CaltaNo
{
    /// <summary>
    /// Lists the folders and the files with the chosen extensions of one directory; choosing a
    /// folder opens it, choosing a file raises onFileSelected.
    /// </summary>
    public class FileListFragment : ListFragment
    {
        private FileListAdapter _Adapter;
        private DirectoryInfo _Directory;

        public event EventHandler<string> OnDirectoryChanged;

        public event EventHandler<FileSystemInfo> onFileSelected;

        /// <summary>
        /// Extensions, with their dot, of the files shown; all files when empty.
        /// </summary>
        public string[] FileFilters { get; set; } = new string[0];

        public string DefaultInitialDirectory
        {
            get { return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath; }
        }

        /// <summary>
        /// Setting it shows that directory.
        /// </summary>
        public string InitialDirectory
        {
            get { return _Directory?.FullName; }
            // Null falls back to the external storage root.
            set { ShowDirectory(new DirectoryInfo(value ?? DefaultInitialDirectory)); }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            _Adapter = new FileListAdapter(Activity, new System.Collections.Generic.List<FileSystemInfo>());
            ListAdapter = _Adapter;
            // Shows a directory set earlier through InitialDirectory, or the storage root when
            // none was set.
            ShowDirectory(_Directory ?? new DirectoryInfo(DefaultInitialDirectory));
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            FileSystemInfo item = _Adapter.GetItem(position);
            if (item.IsDirectory())
            {
                ShowDirectory((DirectoryInfo)item);
            }
            else
            {
                onFileSelected?.Invoke(this, item);
            }
        }

        public void UpDirectory()
        {
            // At a root Parent is null, so the call does nothing.
            if (_Directory?.Parent != null)
            {
                ShowDirectory(_Directory.Parent);
            }
        }

        private void ShowDirectory(DirectoryInfo directory)
        {
            _Directory = directory;
            // Without an adapter, or for a directory that does not exist, the adapter is not
            // touched, but the path is still stored and announced.
            if (_Adapter != null && directory.Exists)
            {
                // Extensions are lowercased before matching, so the filters must be lower case;
                // folders ignore the filters, and folders sort before files, each group by name.
                _Adapter.AddDirectoryContents(directory.GetFileSystemInfos()
                    .Where(f => f.IsVisible() && (f.IsDirectory() || FileFilters.Length == 0 || FileFilters.Contains(f.Extension.ToLowerInvariant())))
                    .OrderBy(f => f.IsFile()).ThenBy(f => f.Name));
            }
            OnDirectoryChanged?.Invoke(this, directory.FullName);
        }
    }
}

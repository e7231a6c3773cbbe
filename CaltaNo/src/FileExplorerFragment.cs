/*
 * A file-picking dialog built on a nested FileListFragment: it filters the list by extensions
 * chosen from FileType, shows the current directory, and offers up, home and root buttons.
 * Choosing a file stores it in SelectedFileInfo, calls onDialogPositiveClick on the target
 * fragment and dismisses the dialog. FileType, SetInitialDirectory and a target fragment
 * implementing IDialogListener must be set before the view is created.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;

using Microsoft.CSharp.RuntimeBinder;

namespace CaltaNo
{
	[Obsolete("Replaced by FilePicker within MapLayerFragment")]
	public class FileExplorerFragment : DialogFragment
	{
		private FileListFragment _FileFrag;
		private Button btnUpDir, btnHomeDir, btnRootDir;
        private TextView txtDirectory;
		private IDialogListener _Callback;
        /// <summary>
        /// Extension lists per file type; both design types share ".txt", so the filter cannot tell
        /// them apart.
        /// </summary>
        private Dictionary<FileExplorerType, string[]> _FileTypeFilters;

        private string _InitialDirectory;

        #region public properties
        public FileSystemInfo SelectedFileInfo { get; private set; }
        public FileExplorerType FileType { get; set; }
        #endregion

        public FileExplorerFragment()
		{
            _FileTypeFilters = new Dictionary<FileExplorerType, string[]>();
            _FileTypeFilters.Add(FileExplorerType.KML, new string[] {".kml"});
            _FileTypeFilters.Add(FileExplorerType.Design_XYZ, new string[] { ".txt" });
            _FileTypeFilters.Add(FileExplorerType.Design_XYZC, new string[] { ".txt" });
            _FileTypeFilters.Add(FileExplorerType.Raw_XYZ, new string[] { ".xyz" });
            _FileTypeFilters.Add(FileExplorerType.Image, new string[] { ".png", ".jpg", ".bmp" });
        }

        #region public methods
        public void SetInitialDirectory (string dir)
        {
            _InitialDirectory = dir;
        }
        #endregion

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

            View v = inflater.Inflate(Resource.Layout.fileexplorerfragmentlayout, container, false);

            // This fragment is hosting another fragment, so
            // start by finding the Fragment which will be the "FileList"
            _FileFrag = (FileListFragment)Activity.FragmentManager.FindFragmentById(Resource.Id.fileexplorerfragment_filelist);
            _FileFrag.InitialDirectory = _InitialDirectory;
            // The indexer throws KeyNotFoundException when FileType has no entry in the filter
            // table.
            _FileFrag.FileFilters = _FileTypeFilters[FileType];

            // Now find some controls
            txtDirectory = v.FindViewById<TextView>(Resource.Id.fileexplorerfragment_txtDirectory);
            btnUpDir = v.FindViewById<Button> (Resource.Id.fileexplorerfragment_btnUpDir);
			btnUpDir.Click += delegate {
				_FileFrag.UpDirectory();
			};
            btnHomeDir = v.FindViewById<Button>(Resource.Id.fileexplorerfragment_btnHomeDir);
            btnHomeDir.Click += delegate {
                // Home jumps to App.DaRootDirectory, while the root button uses the list
                // fragment's own default directory.
                _FileFrag.InitialDirectory = App.DaRootDirectory;
            };
            btnRootDir = v.FindViewById<Button>(Resource.Id.fileexplorerfragment_btnRootDir);
            btnRootDir.Click += delegate {
                _FileFrag.InitialDirectory = _FileFrag.DefaultInitialDirectory;
            };

            // Respond to when the directory changes, so the current directory is shown
            _FileFrag.OnDirectoryChanged += delegate(object sender, String directory) {
                txtDirectory.Text = directory;
            };
            // Respond to when the user selects a file
            _FileFrag.onFileSelected += delegate(object sender, FileSystemInfo e) {
				// Handle file selection
				SelectedFileInfo = e;
				// _Callback is assigned further down, but selection only happens after this method
				// returns, so it is set by then.
				_Callback.onDialogPositiveClick(this);
				Dismiss ();
			};

			if (FileType == FileExplorerType.KML) 
			{
				this.Dialog.SetTitle("Select KML file");
		    }
			else if (FileType == FileExplorerType.Design_XYZ)
			{
				this.Dialog.SetTitle("Select XYZ Design file");
            }
            else if (FileType == FileExplorerType.Design_XYZC)
            {
                this.Dialog.SetTitle("Select XYZ with Cut-Fill Design file");
            }
            else if (FileType == FileExplorerType.Image)
            {
                this.Dialog.SetTitle("Select Image file");
            }
            else if (FileType == FileExplorerType.Raw_XYZ)
            {
                this.Dialog.SetTitle("Select Raw XYZ file");
            }

            // The cast throws if the target fragment does not implement IDialogListener; a null
            // target leaves _Callback null.
            this._Callback = (IDialogListener)this.TargetFragment;

			return v;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			if (_FileFrag != null)
			{
				FragmentManager.BeginTransaction().Remove(_FileFrag).Commit();
				_FileFrag = null;
			}
		}
	}
}

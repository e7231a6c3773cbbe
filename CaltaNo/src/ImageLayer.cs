/*
 * Loads a georeferenced raster image as a map ground overlay. The image is decoded to a Bitmap and
 * placed using a companion world file. The result goes into Shapes as GroundOverlayOptions, ready
 * for LayerManager to add to the map. A static table of allowed image types feeds the helpers that
 * recognise image and world file extensions. Loading checks free memory against the bitmap size,
 * turns failures into a small set of exceptions with user-facing messages, and disposes the Bitmap
 * and descriptor before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Android.Gms.Maps.Model;

using SelleTia;

using SelleTia.Serialization;

using Android.Graphics;
using Android.Provider;
using Android.Net;
using System.IO;
using CaltaNo.General;

namespace CaltaNo
{
    public class ImageLayer : Layer
    {
        /// <summary>
        /// Maps each supported image type to its name, image extension and world file extension;
        /// filled once by the static constructor and read by every extension helper below.
        /// </summary>
        public static Dictionary<ImageFileType, ImageLayerType> AllowedImageTypes { get; private set; }

        static ImageLayer()
        {
            AllowedImageTypes = new Dictionary<ImageFileType, ImageLayerType>();
            AllowedImageTypes.Add(ImageFileType.Png, new ImageLayerType("Png", "png", "pgw"));
            AllowedImageTypes.Add(ImageFileType.Jpg, new ImageLayerType("Jpg", "jpg", "jgw"));
            AllowedImageTypes.Add(ImageFileType.Bmp, new ImageLayerType("Bmp", "bmp", "bpw"));
        }

        public ImageLayer(IAnalyticsLogger logger) : base(logger)
        {
        }

        #region IClonable Methods
        public override object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Returns true or throws: every path that does not add an overlay ends in an exception.
        /// UriWorldFile must be set first, because it is checked and read here, while the image
        /// itself comes from uri.
        /// </summary>
        public override bool Load(Android.Net.Uri uri, string name)
        {
            bool isImageLoaded = false;
            Bitmap image = null;
            BitmapDescriptor imgDesc = null;

            try
            {
                if (DocumentsContract.IsDocumentUri(App.Context, UriWorldFile))
                {
                    using (var imageStream = App.Context.ContentResolver.OpenInputStream(uri))
                        image = BitmapFactory.DecodeStream(imageStream);
                    if (image != null)
                    {
                        // Size of the decoded bitmap in bytes, compared with free memory before a
                        // descriptor is built from it.
                        var imageSize = image.AllocationByteCount;
                        var world = new WorldFile(_Logger);
                        world.Deserialize(UriWorldFile);

                        var x = world.X;
                        var y = world.Y;
                        // x2 and y2 are the coordinates of the image's far corner, which WorldFile
                        // derives from the pixel width and height.
                        var x2 = world.GetX(image.Width, image.Height);
                        var y2 = world.GetY(image.Width, image.Height);

                        if (Utility.GetAvailableMemoryInBytes() > imageSize)
                        {
                            imgDesc = BitmapDescriptorFactory.FromBitmap(image);
                            var imgOverlay = new GroundOverlayOptions();
                            imgOverlay.InvokeImage(imgDesc);
                            // LatLngBounds takes the south-west corner first and then the
                            // north-east one, so this placement expects y2 to be below y and x2 to
                            // be east of x.
                            imgOverlay.PositionFromBounds(new LatLngBounds(new LatLng(y2, x), new LatLng(y, x2)));
                            Shapes.Add(imgOverlay);
                            isImageLoaded = true;
                        }
                    }


                    // Reached with image null when decoding failed, or with imgDesc null when free
                    // memory was not above the bitmap size.
                    if (image == null || imgDesc == null)
                        throw new InvalidOperationException("Unable to load Image. Not enought memory available, try reducing the Image size.");
                }
                else
                {
                    throw new FileNotFoundException("Unable to load Image as overlay, World File cannot be found");
                }
            }
            catch (Exception exc)
            {
                // Known failures pass through unchanged. Out-of-memory from either Java or .NET
                // becomes the same InvalidOperationException as the size check. Anything else is
                // logged with a Where tag and replaced by a generic format error.
                if (exc is FileNotFoundException ||
                    exc is InvalidOperationException)
                {
                    throw exc;
                }
                if (exc is Java.Lang.OutOfMemoryError ||
                    exc is System.OutOfMemoryException)
                {
                    throw new InvalidOperationException("Unable to load Image. Not enought memory available, try reducing the Image size.");
                }
                else
                {
                    _Logger.LogException(exc, new Dictionary<string, string> { { "Where", "Loading Image File" } });
                    throw new Exception("\"Error Opening file. Please check the file format..!\"");
                }
            }
            finally
            {
                // Runs on success too, after the descriptor has already been handed to the overlay
                // options.
                image?.Dispose();
                imgDesc?.Dispose();
            }

            return isImageLoaded;
        }

        /// <summary>
        /// Follows the same flow and error mapping as Load but reads from file paths, and it
        /// estimates memory before the full decode rather than after it.
        /// </summary>
        [Obsolete]
        public override bool LoadFromFile(string imgfilePath)
        {
            bool isImageLoaded = false;
            Bitmap image = null;
            BitmapDescriptor imgDesc = null;

            try
            {
                var worldFilePath = WorldFile.GetWorldFile(imgfilePath);

                if (System.IO.File.Exists(worldFilePath))
                {
                    BitmapFactory.Options opt = new BitmapFactory.Options();
                    // A bounds-only decode reads the dimensions without allocating pixels and
                    // returns no bitmap.
                    opt.InJustDecodeBounds = true;
                    image = BitmapFactory.DecodeFile(imgfilePath, opt);
                    // Estimated at 4 bytes per pixel, e.g. 2000 x 1500 pixels gives 12,000,000
                    // bytes. When memory is short the full decode is skipped, image stays null and
                    // the InvalidOperationException below is thrown.
                    var imageSize = 4 * opt.OutHeight * opt.OutWidth;
                    if (Utility.GetAvailableMemoryInBytes() > imageSize)
                    {
                        image = BitmapFactory.DecodeFile(imgfilePath);
                    }

                    if (image != null)
                    {
                        var world = new WorldFile(_Logger);
                        world.Deserialize(worldFilePath);

                        var x = world.X;
                        var y = world.Y;
                        var x2 = world.GetX(image.Width, image.Height);
                        var y2 = world.GetY(image.Width, image.Height);

                        if (Utility.GetAvailableMemoryInBytes() > imageSize)
                        {
                            imgDesc = BitmapDescriptorFactory.FromBitmap(image);
                            var imgOverlay = new GroundOverlayOptions();
                            imgOverlay.InvokeImage(imgDesc);
                            imgOverlay.PositionFromBounds(new LatLngBounds(new LatLng(y2, x), new LatLng(y, x2)));
                            Shapes.Add(imgOverlay);
                            isImageLoaded = true;
                        }
                    }


                    if (image == null || imgDesc == null)
                        throw new InvalidOperationException("Unable to load Image. Not enought memory available, try reducing the Image size.");
                }
                else
                {
                    throw new FileNotFoundException("Unable to load Image as overlay, World File cannot be found");
                }
            }
            catch (Exception exc)
            {
                if (exc is FileNotFoundException ||
                    exc is InvalidOperationException)
                {
                    throw exc;
                }
                if (exc is Java.Lang.OutOfMemoryError ||
                    exc is System.OutOfMemoryException)
                {
                    throw new InvalidOperationException("Unable to load Image. Not enought memory available, try reducing the Image size.");
                }
                else
                {
                    _Logger.LogException(exc, new Dictionary<string, string> { { "Where", "Loading Image File" } });
                    throw new Exception("\"Error Opening file. Please check the file format..!\"");
                }
            }
            finally
            {
                image?.Dispose();
                imgDesc?.Dispose();
            }

            return isImageLoaded;
        }

        /// <summary>
        /// Gets a collection with all the extensions of the image as well as world files that are allowed.
        /// </summary>
        /// <returns></returns>
        public static string[] GetAllowedExtensions()
        {
            // Flattens each type into its image and world extension, giving six entries for the
            // three registered types.
            return AllowedImageTypes.Values.SelectMany(i => new string[] { i.FileExtension, i.WorldFileExtension }).ToArray();
        }
        /// <summary>
        /// Gets a collection with all the extensions of the image filesthat are allowed.
        /// </summary>
        /// <returns></returns>
        public static string[] GetImageExtensions()
        {
            return AllowedImageTypes.Values.Select(i => i.FileExtension).ToArray();
        }
        /// <summary>
        /// Gets a collection with all the extensions of the world files that are allowed.
        /// </summary>
        /// <returns></returns>
        public static string[] GetWorldFileExtensions()
        {
            return AllowedImageTypes.Values.Select(i => i.WorldFileExtension).ToArray();
        }
        /// <summary>
        /// Determines if the give extension is one of the allowed world file extensions
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static bool IsWorldFile(string extension)
        {
            // The input is lowercased but keeps any dot, while the stored extensions have none:
            // "PGW" matches, ".pgw" does not. A null extension throws.
            return GetWorldFileExtensions().Contains(extension.ToLowerInvariant());
        }
        /// <summary>
        /// Determines if the give extension is one of the allowed image file extensions
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static bool IsImageFile(string extension)
        {
            // Uses the same matching rule as IsWorldFile, checked against image extensions such as
            // png, jpg and bmp.
            return GetImageExtensions().Contains(extension.ToLowerInvariant());
        }

        #region Properties
        /// <summary>
        /// Location of the world file that Load checks and deserializes; it is separate from the
        /// image Uri passed to Load.
        /// </summary>
        public Android.Net.Uri UriWorldFile { get; set; }
        #endregion
    }
}

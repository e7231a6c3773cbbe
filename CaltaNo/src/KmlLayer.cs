/*
 * Loads KML data from a file path or content Uri into Google Maps shapes. Both entry points read
 * the whole text and hand it to LoadFileData. LoadFileData parses the text with SharpKml, gathers
 * the placemarks and appends their converted geometry to Shapes. Any failure is logged through
 * App.LogAnalytics and rethrown as a generic corruption error.
 */
using System;
using System.Collections.Generic;

using Android.Gms.Maps.Model;

using SelleTia;
using SelleTia.Serialization;

using CaltaNo;

using System.IO;

using SharpKml;
using SharpKml.Base;
using SharpKml.Dom;
using Android.Graphics;
using Android.Net;
using CaltaNo.General;

namespace CaltaNo
{
    public class KmlLayer : Layer
    {
        public KmlLayer(IAnalyticsLogger logger) : base(logger)
        {
        }

        #region Methods
        /// <summary>
        /// Returns false only when the file does not exist; otherwise it returns true or throws.
        /// </summary>
        public override bool LoadFromFile(string filePath)
        {
            string fileData = string.Empty;
            if (!System.IO.File.Exists(filePath))
            {
                return false;
            }
            try
            {
                using (StreamReader sr = new StreamReader(filePath))
                {
                    fileData = sr.ReadToEnd();
                }

                LoadFileData(fileData);
            }
            catch (Exception exc)
            {
                App.LogAnalytics.LogException(exc, new Dictionary<string, string> { { "Where", "Loading KML file" } });
                throw new Exception("Error Opening file. Please check the file data for corruption!");
            }

            return true;
        }

        /// <summary>
        /// Returns true or throws; it has no false path.
        /// </summary>
        public override bool Load(Android.Net.Uri uri, string name)
        {
            try
            {
                string fileData = uri.ReadAllText(App.Context);
                LoadFileData(fileData); 
            }
            catch (Exception exc)
            {
                App.LogAnalytics.LogException(exc, new Dictionary<string, string> { { "Where", "Loading KML file" } });
                throw new Exception("Error Opening file. Please check the file data for corruption!");
            }

            return true;
        }

        #region IClonable Methods
        public override object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion

        private void LoadFileData(string data)
        {
            // If the root element is not a Kml element, kml is null and the next access throws,
            // which the callers turn into their generic error.
            SharpKml.Base.Parser parser = new SharpKml.Base.Parser();
            parser.ParseString(data, false);
            var kml = parser.Root as SharpKml.Dom.Kml;
            // One colour is picked per load and shared by every shape from this data.
            var color = Utility.GetRandomColor(200);
            List<Feature> features = new List<Feature>();
            // Only a Document or a single Placemark at the root yields features; any other root
            // feature adds no shapes.
            if (kml.Feature is Document)
            {
                var doc = kml.Feature as Document;
                features.AddRange(doc.Features);
            }
            else if (kml.Feature is Placemark)
            {
                features.Add(kml.Feature);
            }
            List<Placemark> placemarks = new List<Placemark>();
            foreach (var f in features)
            {
                if (f is Placemark)
                {
                    placemarks.Add(f as Placemark);
                }
                else if (f is Folder)
                {
                    // Folders are searched one level deep, so placemarks inside nested folders are
                    // not collected.
                    foreach (var p in (f as Folder).Features)
                    {
                        if (p is Placemark)
                        {
                            placemarks.Add(p as Placemark);
                        }
                    }
                }
            }

            foreach (var p in placemarks)
            {
                if (p != null)
                {
                    // IsEnabled as it stands at load time is passed to the conversion along with
                    // the shared colour.
                    var shapes = p.Geometry.ToGMapShapes(this.IsEnabled, color);
                    Shapes.AddRange(shapes);
                }
            }
        }
        #endregion
    }
}

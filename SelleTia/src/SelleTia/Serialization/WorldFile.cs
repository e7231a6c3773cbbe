using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SelleTia.Serialization
{
    /// <summary>
    /// A standard WorldFile
    /// </summary>
    public class WorldFile
    {
        private IAnalyticsLogger _Logger;

        /// <summary>
        /// Creates a WorldFile
        /// </summary>
        /// <param name="logger">Logger</param>
        public WorldFile(IAnalyticsLogger logger)
        {
            _Logger = logger;
        }

        /// <summary>
        /// Pixel Size in X direction
        /// </summary>
        public double PixelSizeX { get; set; }

        /// <summary>
        /// Rotation Y
        /// </summary>
        public double RotationY { get; set; }

        /// <summary>
        /// Rotation X
        /// </summary>
        public double RotationX { get; set; }

        /// <summary>
        /// Pixel Size in Y Direction
        /// </summary>
        public double PixelSizeY { get; set; }

        /// <summary>
        /// Starting X
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Starting Y
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Serialize to a specified WorldFile path
        /// </summary>
        /// <param name="worldFilePath">WorldFile path</param>
        /// <returns>Success</returns>
        public bool Serialize(string worldFilePath)
        {
            try
            {
                // Overwrites any existing file at the path.
                using (StreamWriter sw = new StreamWriter(worldFilePath))
                {
                    // Six values, one per line, in the order Deserialize reads them back: pixel
                    // size X, rotation Y, rotation X, pixel size Y, X, Y.
                    sw.WriteLine(PixelSizeX.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine(RotationY.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine(RotationX.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine(PixelSizeY.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine(X.ToString(CultureInfo.InvariantCulture));
                    sw.WriteLine(Y.ToString(CultureInfo.InvariantCulture));
                    sw.Close();
                }//using
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false rather than thrown.
                _Logger.LogException(ex, new Dictionary<string, string> { { "Where", "Writing WorldFile" } });
                return false;
            }
        }

        /// <summary>
        /// Gets the projected X based on coordinate
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <returns>Projected X</returns>
        public double GetX(int x, int y)
        {
            // Affine transform from pixel column x and row y to map X.
            return PixelSizeX * x + RotationX * y + X;
        }

        /// <summary>
        /// Gets the projected Y based on coordinate
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <returns>Projected Y</returns>
        public double GetY(int x, int y)
        {
            // Affine transform from pixel column x and row y to map Y.
            return RotationY * x + PixelSizeY * y + Y;
        }

        /// <summary>
        /// Deserialize from a specified path to WorldFile
        /// </summary>
        /// <param name="worldFilePath">World File Path</param>
        /// <returns>Success</returns>
        public bool Deserialize(string worldFilePath)
        {
            bool success = true;
            try
            {
                using (StreamReader sr = new StreamReader(worldFilePath))
                {
                    // Counts every line, blank or not, so a blank line shifts all later values to
                    // the wrong field; values past line six are ignored.
                    int index = 1;
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        if (!string.IsNullOrEmpty(line))
                        {
                            if (index == 1)
                            {
                                // Parsed with a decimal point whatever the current culture, as
                                // Serialize writes them.
                                PixelSizeX = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                            }
                            else if (index == 2)
                            {
                                RotationY = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                            }
                            else if (index == 3)
                            {
                                RotationX = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                            }
                            else if (index == 4)
                            {
                                PixelSizeY = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                            }
                            else if (index == 5)
                            {
                                X = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                            }
                            else if (index == 6)
                            {
                                Y = Convert.ToDouble(line, CultureInfo.InvariantCulture);
                            }
                        }
                        index++;
                    }//while
                     //Remove the offsets to reflect the pixel centers
                    X = X + PixelSizeX / 2;
                    Y = Y + PixelSizeY / 2;
                }//using
            }
            catch (Exception ex)
            {
                _Logger.LogException(ex, new Dictionary<string, string> { { "Where", "Reading WorldFile" } });
                // Fields parsed before the failure keep their new values even though false is
                // returned.
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Gets the equivalent world file path from raster path
        /// </summary>
        /// <param name="imagePath">Raster path</param>
        /// <returns>World file path</returns>
        public static string GetWorldFile(string imagePath)
        {
            string extension = System.IO.Path.GetExtension(imagePath);
            // Builds the extension from the first and last letters plus "w", e.g. ".tiff" gives
            // "tfw", ".jpg" gives "jgw". An extension shorter than two characters throws here.
            string worldExtension = extension.ToCharArray()[1].ToString() + extension.ToCharArray().Last().ToString() + "w";
            return System.IO.Path.ChangeExtension(imagePath, worldExtension);
        }
    }
}

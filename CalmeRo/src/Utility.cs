namespace CalmeRo
{
    public static partial class Utility
    {
        /// <summary>
        /// Zero percent is pure green, 50 is yellow, and 100 is pure red; values outside 0 to 100
        /// are clamped.
        /// </summary>
        public static System.Drawing.Color GetGreenToRedColor(double percentage)
        {
            // Make sure that our percentage is within our boundaries
            percentage = percentage < 0 ? 0 : percentage > 100 ? 100 : percentage;
            // Figure out our Red and Green values. Doing some quick checks to make sure
            // we stay within valid RGB ranges of 0 - 255
            double green = (percentage > 50 ? 1 - 2 * (percentage - 50) / 100.0 : 1.0) * 255;
            // Red climbs to full by 50 percent while green stays full, and green then falls to
            // zero at 100.
            double red = (percentage > 50 ? 1.0 : 2 * percentage / 100.0) * 255;
            double blue = 0;
            return System.Drawing.Color.FromArgb((int)red, (int)green, (int)blue);
        }
    }
}

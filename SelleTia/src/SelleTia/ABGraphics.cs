/*
 * Win32 GDI entry points for device contexts and bitmaps, plus two color helpers: one gives a
 * random color and one gives a list of colors stepping from one color to another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SelleTia
{
    public class ABGraphics
    {
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern IntPtr DeleteDC(IntPtr hDc);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern IntPtr DeleteObject(IntPtr hDc);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);

        private static System.Random randomclr = new System.Random();

        public static Color GetRandomColor()
        {
            // The upper bound of Next is exclusive, so each channel falls in 0 to 249, and alpha
            // is 255.
            return Color.FromArgb(randomclr.Next(0, 250), randomclr.Next(0, 250), randomclr.Next(0, 250));
        }
        public static List<Color> GetColorGradients(Color colorMin, Color colorMax, int size)
        {
            var rmin = colorMin.R;
            var rmax = colorMax.R;
            var gmin = colorMin.G;
            var gmax = colorMax.G;
            var bmin = colorMin.B;
            var bmax = colorMax.B;
            var list = new List<Color>();

            // The loop steps from colorMax toward colorMin with integer division. colorMax itself
            // is left out and colorMin is added last, so the list holds size colors. A red channel
            // going from 200 to 0 with size 4 gives 150, 100, 50 and then 0. A size of 1 or less
            // yields only colorMin.
            for (int i = 1; i < size; i++)
            {
                var R = rmax + ((rmin - rmax) * i) / size;
                var G = gmax + ((gmin - gmax) * i) / size;
                var B = bmax + ((bmin - bmax) * i) / size;
                var A = colorMax.A + ((colorMin.A - colorMax.A) * i) / size;

                list.Add(Color.FromArgb(A, R, G, B));
            }
            list.Add(colorMin);
            return list;
        }
    }
}

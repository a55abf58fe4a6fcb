// Stand-in for the AForge.NET imaging library (namespaces AForge.Imaging and
// AForge.Imaging.Filters). It is not the real library: it is a small implementation written
// from what CShape.AnalyzerShape calls, doing the same work on the bitmap: BT709 grayscale,
// a fixed threshold, and Hough transforms for straight lines and for circles of one radius.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// An image filter: Apply leaves its source untouched and returns a new bitmap.
    /// </summary>
    public interface IFilter
    {
        Bitmap Apply(Bitmap image);
    }

    /// <summary>
    /// Turns a colour picture into an 8 bpp indexed grayscale one with the BT709 weights
    /// 0.2125 red, 0.7154 green and 0.0721 blue. Alpha is ignored.
    /// </summary>
    public class GrayscaleBT709 : IFilter
    {
        public Bitmap Apply(Bitmap image)
        {
            int width, height;
            byte[] gray = GrayPixels.Read(image, out width, out height);
            return GrayPixels.Write(gray, width, height);
        }
    }

    /// <summary>
    /// Binarises a grayscale picture: a pixel at or above the threshold (128) becomes 255, any
    /// other becomes 0. The result is 8 bpp indexed grayscale.
    /// </summary>
    public class Threshold : IFilter
    {
        private readonly int threshold = 128;

        public Bitmap Apply(Bitmap image)
        {
            int width, height;
            byte[] gray = GrayPixels.Read(image, out width, out height);
            for (int i = 0; i < gray.Length; i++)
            {
                gray[i] = gray[i] >= threshold ? (byte)255 : (byte)0;
            }
            return GrayPixels.Write(gray, width, height);
        }
    }

    /// <summary>
    /// Runs its filters one after another, each on the result of the one before.
    /// </summary>
    public class FiltersSequence : IFilter
    {
        private readonly IFilter[] filters;

        public FiltersSequence(IFilter[] filters)
        {
            this.filters = filters;
        }

        public Bitmap Apply(Bitmap image)
        {
            Bitmap current = image;
            foreach (IFilter filter in filters)
            {
                Bitmap next = filter.Apply(current);
                // Intermediate results are ours to free; the caller's bitmap is not.
                if (current != image)
                {
                    current.Dispose();
                }
                current = next;
            }
            return current;
        }
    }
}

namespace AForge.Imaging
{
    /// <summary>
    /// A line found by HoughLineTransformation, in normal form: x * cos(Theta) + y * sin(Theta)
    /// = Radius, with x to the right and y upwards, both measured from the image centre.
    /// Theta is in degrees, 0 to 179; Radius may be negative.
    /// </summary>
    public class HoughLine
    {
        internal HoughLine(double theta, int radius, int intensity, double relativeIntensity)
        {
            Theta = theta;
            Radius = radius;
            Intensity = intensity;
            RelativeIntensity = relativeIntensity;
        }

        public double Theta { get; private set; }

        public int Radius { get; private set; }

        /// <summary>
        /// Number of set pixels that lie on the line.
        /// </summary>
        public int Intensity { get; private set; }

        /// <summary>
        /// Intensity divided by the intensity of the strongest line of the same image.
        /// </summary>
        public double RelativeIntensity { get; private set; }
    }

    /// <summary>
    /// Hough transform for straight lines over the set (non-zero) pixels of a grayscale image,
    /// one degree per step. Peaks of the accumulator become lines, strongest first.
    /// </summary>
    public class HoughLineTransformation
    {
        private const int PeakRadius = 4;
        private const int MinIntensity = 10;
        private HoughLine[] lines = new HoughLine[0];

        public int LinesCount
        {
            get { return lines.Length; }
        }

        public void ProcessImage(Bitmap image)
        {
            int width, height;
            byte[] pixels = GrayPixels.Read(image, out width, out height);
            int halfWidth = width / 2;
            int halfHeight = height / 2;
            int maxRadius = (int)Math.Ceiling(Math.Sqrt((double)halfWidth * halfWidth + (double)halfHeight * halfHeight)) + 1;
            int rows = 2 * maxRadius + 1;
            const int thetas = 180;
            double[] cos = new double[thetas];
            double[] sin = new double[thetas];
            for (int t = 0; t < thetas; t++)
            {
                cos[t] = Math.Cos(t * Math.PI / 180);
                sin[t] = Math.Sin(t * Math.PI / 180);
            }

            int[] map = new int[thetas * rows];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (pixels[y * width + x] == 0)
                    {
                        continue;
                    }
                    int xr = x - halfWidth;
                    int yr = halfHeight - y;
                    for (int t = 0; t < thetas; t++)
                    {
                        int r = (int)Math.Round(xr * cos[t] + yr * sin[t]);
                        map[t * rows + r + maxRadius]++;
                    }
                }
            }

            int maxValue = 0;
            foreach (int v in map)
            {
                maxValue = Math.Max(maxValue, v);
            }

            List<HoughLine> found = new List<HoughLine>();
            for (int t = 0; t < thetas; t++)
            {
                for (int r = -maxRadius; r <= maxRadius; r++)
                {
                    int value = map[t * rows + r + maxRadius];
                    if (value < MinIntensity || !IsPeak(map, rows, maxRadius, t, r, value))
                    {
                        continue;
                    }
                    found.Add(new HoughLine(t, r, value, (double)value / maxValue));
                }
            }
            // Strongest first; equal ones stay in scan order (by angle, then radius).
            lines = found.OrderByDescending(l => l.Intensity).ToArray();
        }

        /// <summary>
        /// The lines of the last processed image, at most count of them, strongest first.
        /// </summary>
        public HoughLine[] GetMostIntensiveLines(int count)
        {
            return lines.Take(count).ToArray();
        }

        /// <summary>
        /// The lines whose RelativeIntensity is at least minRelativeIntensity, strongest first.
        /// </summary>
        public HoughLine[] GetLinesByRelativeIntensity(double minRelativeIntensity)
        {
            return lines.Where(l => l.RelativeIntensity >= minRelativeIntensity).ToArray();
        }

        // A cell is a peak when no cell within PeakRadius steps of angle and radius is larger.
        // Angles wrap: theta + 180 with radius -r is the same line as theta with radius r.
        // Among equal cells only the first in scan order counts, so a flat top gives one line.
        private static bool IsPeak(int[] map, int rows, int maxRadius, int t, int r, int value)
        {
            int self = t * rows + r + maxRadius;
            for (int dt = -PeakRadius; dt <= PeakRadius; dt++)
            {
                for (int dr = -PeakRadius; dr <= PeakRadius; dr++)
                {
                    if (dt == 0 && dr == 0)
                    {
                        continue;
                    }
                    int nt = t + dt;
                    int nr = r + dr;
                    if (nt < 0 || nt >= 180)
                    {
                        nt = nt < 0 ? nt + 180 : nt - 180;
                        nr = -nr;
                    }
                    if (nr < -maxRadius || nr > maxRadius)
                    {
                        continue;
                    }
                    int other = nt * rows + nr + maxRadius;
                    if (map[other] > value || (map[other] == value && other < self))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// A circle found by HoughCircleTransformation; of it CShape reads only the number of set
    /// pixels that voted for it.
    /// </summary>
    public class HoughCircle
    {
        internal HoughCircle(int intensity)
        {
            Intensity = intensity;
        }

        public int Intensity { get; private set; }
    }

    /// <summary>
    /// Hough transform for circles of one given radius: each set pixel votes for every centre
    /// at that distance. Peaks of the accumulator become circles, strongest first.
    /// </summary>
    public class HoughCircleTransformation
    {
        private const int PeakRadius = 4;
        private const int MinIntensity = 10;
        private readonly int radius;
        private HoughCircle[] circles = new HoughCircle[0];

        public HoughCircleTransformation(int radiusToDetect)
        {
            radius = Math.Max(0, radiusToDetect);
        }

        public int CirclesCount
        {
            get { return circles.Length; }
        }

        public void ProcessImage(Bitmap image)
        {
            int width, height;
            byte[] pixels = GrayPixels.Read(image, out width, out height);
            Point[] ring = RingOffsets(radius);
            int[] map = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (pixels[y * width + x] == 0)
                    {
                        continue;
                    }
                    foreach (Point p in ring)
                    {
                        int cx = x + p.X;
                        int cy = y + p.Y;
                        if (cx >= 0 && cy >= 0 && cx < width && cy < height)
                        {
                            map[cy * width + cx]++;
                        }
                    }
                }
            }

            List<HoughCircle> found = new List<HoughCircle>();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int value = map[y * width + x];
                    if (value >= MinIntensity && IsPeak(map, width, height, x, y, value))
                    {
                        found.Add(new HoughCircle(value));
                    }
                }
            }
            // Strongest first; equal ones stay in scan order (by row, then column).
            circles = found.OrderByDescending(c => c.Intensity).ToArray();
        }

        /// <summary>
        /// The circles of the last processed image, at most count of them, strongest first.
        /// </summary>
        public HoughCircle[] GetMostIntensiveCircles(int count)
        {
            return circles.Take(count).ToArray();
        }

        private static bool IsPeak(int[] map, int width, int height, int x, int y, int value)
        {
            int self = y * width + x;
            for (int ny = Math.Max(0, y - PeakRadius); ny <= Math.Min(height - 1, y + PeakRadius); ny++)
            {
                for (int nx = Math.Max(0, x - PeakRadius); nx <= Math.Min(width - 1, x + PeakRadius); nx++)
                {
                    int other = ny * width + nx;
                    if (map[other] > value || (map[other] == value && other < self))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // The pixels of a circle of radius r around (0, 0), each once, by the midpoint method.
        private static Point[] RingOffsets(int r)
        {
            HashSet<Point> set = new HashSet<Point>();
            int x = r;
            int y = 0;
            int error = 1 - r;
            while (x >= y)
            {
                set.Add(new Point(x, y));
                set.Add(new Point(y, x));
                set.Add(new Point(-y, x));
                set.Add(new Point(-x, y));
                set.Add(new Point(-x, -y));
                set.Add(new Point(-y, -x));
                set.Add(new Point(y, -x));
                set.Add(new Point(x, -y));
                y++;
                if (error < 0)
                {
                    error += 2 * y + 1;
                }
                else
                {
                    x--;
                    error += 2 * (y - x) + 1;
                }
            }
            Point[] result = new Point[set.Count];
            set.CopyTo(result);
            return result;
        }
    }

    /// <summary>
    /// Reads any bitmap as one gray byte per pixel and writes such bytes back as an 8 bpp
    /// indexed bitmap with a gray palette.
    /// </summary>
    internal static class GrayPixels
    {
        internal static byte[] Read(Bitmap image, out int width, out int height)
        {
            width = image.Width;
            height = image.Height;
            byte[] gray = new byte[width * height];
            Rectangle all = new Rectangle(0, 0, width, height);
            if (image.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // An 8 bpp picture here is one that Write made, whose palette is the gray ramp:
                // its indexes are its gray values.
                BitmapData data = image.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                try
                {
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), gray, y * width, width);
                    }
                }
                finally
                {
                    image.UnlockBits(data);
                }
            }
            else
            {
                BitmapData data = image.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try
                {
                    byte[] row = new byte[width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, width * 4);
                        for (int x = 0; x < width; x++)
                        {
                            // Memory order of 32 bpp ARGB is blue, green, red, alpha.
                            int b = row[x * 4];
                            int g = row[x * 4 + 1];
                            int r = row[x * 4 + 2];
                            gray[y * width + x] = (byte)(0.2125 * r + 0.7154 * g + 0.0721 * b);
                        }
                    }
                }
                finally
                {
                    image.UnlockBits(data);
                }
            }
            return gray;
        }

        internal static Bitmap Write(byte[] gray, int width, int height)
        {
            Bitmap result = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = result.Palette;
            for (int i = 0; i < palette.Entries.Length; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            result.Palette = palette;
            BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(gray, y * width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), width);
                }
            }
            finally
            {
                result.UnlockBits(data);
            }
            return result;
        }
    }
}

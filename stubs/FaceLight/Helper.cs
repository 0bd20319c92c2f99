// Replacement for the face-finding library FaceLight (not the library itself): it looks for
// skin-coloured regions in the pixels and answers their centres.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace FaceLight
{
    public class Helper
    {
        /// <summary>
        /// Centres of the skin-coloured regions of the bitmap, largest first, in bitmap
        /// coordinates; none when no region is found.
        /// </summary>
        public IEnumerable<Point> FindFaceCoords(WriteableBitmap bitmap)
        {
            int width = bitmap.PixelWidth, height = bitmap.PixelHeight;
            int[] pixels = bitmap.Pixels;
            // Region labels per pixel: 0 not skin, -1 skin not yet labelled.
            int[] labels = new int[width * height];
            for (int i = 0; i < labels.Length; i++)
                labels[i] = IsSkin(pixels[i]) ? -1 : 0;

            // Flood fills each region of skin pixels, keeping its size and centre.
            var regions = new List<(int size, Point centre)>();
            var stack = new Stack<int>();
            int label = 0;
            for (int start = 0; start < labels.Length; start++)
            {
                if (labels[start] != -1) continue;
                label++;
                long sumX = 0, sumY = 0;
                int size = 0;
                labels[start] = label;
                stack.Push(start);
                while (stack.Count > 0)
                {
                    int p = stack.Pop();
                    int x = p % width, y = p / width;
                    size++;
                    sumX += x;
                    sumY += y;
                    if (x > 0 && labels[p - 1] == -1) { labels[p - 1] = label; stack.Push(p - 1); }
                    if (x < width - 1 && labels[p + 1] == -1) { labels[p + 1] = label; stack.Push(p + 1); }
                    if (y > 0 && labels[p - width] == -1) { labels[p - width] = label; stack.Push(p - width); }
                    if (y < height - 1 && labels[p + width] == -1) { labels[p + width] = label; stack.Push(p + width); }
                }
                // Specks of a few pixels are noise rather than faces.
                if (size * 400 >= labels.Length)
                    regions.Add((size, new Point(sumX / (double)size, sumY / (double)size)));
            }

            return regions.OrderByDescending(r => r.size).Select(r => r.centre).ToList();
        }

        /// <summary>
        /// The usual RGB skin rule: opaque, red above green above blue by a clear margin, not too
        /// dark.
        /// </summary>
        static bool IsSkin(int argb)
        {
            int a = (argb >> 24) & 0xff, r = (argb >> 16) & 0xff, g = (argb >> 8) & 0xff, b = argb & 0xff;
            int max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
            return a > 128 && r > 95 && g > 40 && b > 20 && max - min > 15 && Math.Abs(r - g) > 15 && r > g && r > b;
        }
    }
}

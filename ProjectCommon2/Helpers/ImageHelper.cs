/*
 * Converts bitmaps to and from encoded bytes and resizes images, either to an exact size or
 * proportionally from one target side. The proportional methods compute the missing side from the
 * scale ratio and hand off to ResizeWithExact. ResizeWithExact draws the source onto a new 24-bit
 * RGB bitmap with bicubic interpolation.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;

namespace ProjectCommon2.Helpers
{
    public static class ImageHelper
    {
        public static byte[] ConvertBitmapToByteArray(Bitmap bitmap, ImageFormat imageFormat)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, imageFormat);
                byte[] bitmapData = ms.ToArray();
                return bitmapData;
            }
        }

        public static Bitmap ConvertByteArrayToBitmap(byte[] bytes)
        {
            // The stream is left open because GDI+ needs it for the lifetime of an Image created
            // from it.
            MemoryStream ms = new MemoryStream(bytes);
            Bitmap bitmapImage = (Bitmap)Image.FromStream(ms);
            return bitmapImage;
        }

        public static Bitmap ResizeWithExact(Image originalBitmap, int desiredWidth, int desiredHeight)
        {
            if (originalBitmap == null)
            {
                ExceptionHelper.Throw(new ArgumentNullException("originalBitmap"));
                return null;
            }
            if (desiredWidth < 1)
            {
                ExceptionHelper.Throw(new ArgumentOutOfRangeException("desiredWidth", "ResizeWithExact: Pixel count must be 1 or more."));
                return null;
            }
            if (desiredHeight < 1)
            {
                ExceptionHelper.Throw(new ArgumentOutOfRangeException("desiredHeight", "ResizeWithExact: Pixel count must be 1 or more."));
                return null;
            }

            // Format24bppRgb has no alpha channel, so transparency in the source is not kept. The
            // caller owns the returned bitmap.
            Bitmap resizedBitmap = new Bitmap(desiredWidth, desiredHeight, PixelFormat.Format24bppRgb);
            Graphics graphic = Graphics.FromImage(resizedBitmap);
            graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graphic.DrawImage(originalBitmap, 0, 0, desiredWidth, desiredHeight);
            graphic.Dispose();

            return resizedBitmap;
        }

        public static Bitmap ResizeWithAspectByHeight(Image originalBitmap, int desiredHeight)
        {
            if (originalBitmap == null)
            {
                ExceptionHelper.Throw(new ArgumentNullException("originalBitmap"));
                return null;
            }
            if (desiredHeight < 1)
            {
                ExceptionHelper.Throw(new ArgumentOutOfRangeException("desiredHeight", "ResizeWithExact: Pixel count must be 1 or more."));
                return null;
            }

            // For example, a 400x300 image with desiredHeight 150 gives a ratio of 0.5 and a width
            // of 200. Convert.ToInt32 rounds halves to even, and a very narrow image can round to
            // width 0, which ResizeWithExact rejects.
            double ratio = (double)desiredHeight / (double)originalBitmap.Height;
            int newWidth = Convert.ToInt32(originalBitmap.Width * ratio);

            return ResizeWithExact(originalBitmap, newWidth, desiredHeight);
        }

        /// <summary>
        /// The bytes must be in an image format GDI+ can decode.
        /// </summary>
        public static Bitmap ResizeWithAspectByWidth(byte[] originalBitmap, int desiredWidth)
        {
            // The intermediate Bitmap is disposed once the resized copy is drawn.
            using (Bitmap bitmap = ConvertByteArrayToBitmap(originalBitmap))
                return ResizeWithAspectByWidth(bitmap, desiredWidth);
        }

        public static Bitmap ResizeWithAspectByWidth(Image originalBitmap, int desiredWidth)
        {
            if (originalBitmap == null)
            {
                ExceptionHelper.Throw(new ArgumentNullException("originalBitmap"));
                return null;
            }
            if (desiredWidth < 1)
            {
                ExceptionHelper.Throw(new ArgumentOutOfRangeException("desiredWidth", "ResizeWithExact: Pixel count must be 1 or more."));
                return null;
            }

            // For example, an 800x600 image with desiredWidth 200 gives a ratio of 0.25 and a
            // height of 150.
            double ratio = (double)desiredWidth / (double)originalBitmap.Width;
            int newHeight = Convert.ToInt32(originalBitmap.Height * ratio);

            return ResizeWithExact(originalBitmap, desiredWidth, newHeight);
        }
    }
}

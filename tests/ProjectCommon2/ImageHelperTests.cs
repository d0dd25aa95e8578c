/*
 * Checks the image helper's conversions between bitmaps and encoded bytes. It also checks its
 * three resizing modes: exact width and height, aspect kept from a height, and aspect kept from a
 * width. Sizes below one are rejected with ArgumentOutOfRangeException.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ProjectCommon2.Helpers;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    public class ImageHelperTests
    {
        [Fact]
        public void BitmapGoesToBytesAndBack()
        {
            Bitmap original = new Bitmap(4, 3);
            original.SetPixel(1, 2, Color.Red);

            // PNG is lossless, so the red pixel must come through the round trip unchanged.
            Bitmap copy = ImageHelper.ConvertByteArrayToBitmap(ImageHelper.ConvertBitmapToByteArray(original, ImageFormat.Png));

            Assert.Equal(new Size(4, 3), copy.Size);
            // Colors are compared by ARGB value because Color equality also compares whether a
            // color is named, and a pixel read back is not a named color.
            Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(1, 2).ToArgb());
        }

        [Fact]
        public void ResizesExactlyOrKeepingAspect()
        {
            Bitmap original = new Bitmap(400, 300);
            byte[] bytes = ImageHelper.ConvertBitmapToByteArray(original, ImageFormat.Png);

            Assert.Equal(new Size(50, 70), ImageHelper.ResizeWithExact(original, 50, 70).Size);
            // Height 150 is half of 300, so the width scales by the same factor: 400 × 150 / 300 =
            // 200.
            Assert.Equal(new Size(200, 150), ImageHelper.ResizeWithAspectByHeight(original, 150).Size);
            // Width 100 is a quarter of 400, so the height becomes 300 / 4 = 75.
            Assert.Equal(new Size(100, 75), ImageHelper.ResizeWithAspectByWidth(original, 100).Size);
            // The byte-array overload gives the same size as the bitmap overload.
            Assert.Equal(new Size(100, 75), ImageHelper.ResizeWithAspectByWidth(bytes, 100).Size);
        }

        [Fact]
        public void SizeUnderOneThrows()
        {
            Bitmap original = new Bitmap(4, 3);

            Assert.Throws<ArgumentOutOfRangeException>(() => ImageHelper.ResizeWithExact(original, 0, 3));
            Assert.Throws<ArgumentOutOfRangeException>(() => ImageHelper.ResizeWithExact(original, 4, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => ImageHelper.ResizeWithAspectByHeight(original, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => ImageHelper.ResizeWithAspectByWidth(original, 0));
        }
    }
}

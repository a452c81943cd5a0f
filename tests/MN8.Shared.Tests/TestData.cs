/*
 * Builds test inputs in fresh temporary folders: PNG rasters in 16-bit grey, 8-bit grey or RGB,
 * plus JSON raster metadata. Each pixel comes from a function of column and row, so that Png.Load
 * in stubs reads that value back within the format's range. Cell gives each pixel a value that
 * identifies its cell, so tests can see which cell was read.
 */
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace MN8.Shared.Tests
{
    /// <summary>Makes test rasters in a new temporary folder.</summary>
    internal static class TestData
    {
        public static string NewFolder(string sub = "")
        {
            // The GUID gives each call its own folder. Format "N" writes it as 32 hex digits
            // without hyphens. Tests that need a named folder pass sub, for example rcp.
            var dir = Path.Combine(Path.GetTempPath(), "mn8-" + Guid.NewGuid().ToString("N"), sub);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A raw value a pixel that tells neighbouring cells apart: (x % 100) * 100 + y % 100.</summary>
        public static int Cell(int x, int y)
        {
            // Gives (x % 100) · 100 + y % 100 in 0 to 9999. For example, column 151 and row 1776
            // give 5176.
            return x % 100 * 100 + y % 100;
        }

        public static void Grey16(string path, int width, int height, Func<int, int, int> raw)
        {
            // The ushort cast keeps the low 16 bits, and Png.Load reads them back as short, so
            // negative values round-trip. For example, -4653 is stored as 60883 and read back as
            // -4653.
            Save(path, width, height, (x, y) => new L16((ushort)raw(x, y)), PngColorType.Grayscale, PngBitDepth.Bit16);
        }

        public static void Grey8(string path, int width, int height, Func<int, int, int> raw)
        {
            // Only values 0 to 255 survive the byte cast.
            Save(path, width, height, (x, y) => new L8((byte)raw(x, y)), PngColorType.Grayscale, PngBitDepth.Bit8);
        }

        public static void Rgb(string path, int width, int height, Func<int, int, int> raw)
        {
            // Splits the value into bytes. For example, 65536 + 3 · 256 + 200 gives R 1, G 3, B
            // 200.
            Save(path, width, height, (x, y) => { int v = raw(x, y); return new Rgb24((byte)(v >> 16), (byte)(v >> 8), (byte)v); },
                PngColorType.Rgb, PngBitDepth.Bit8);
        }

        private static void Save<TPixel>(string path, int width, int height, Func<int, int, TPixel> pixel, PngColorType colorType, PngBitDepth bitDepth)
            where TPixel : unmanaged, IPixel<TPixel>
        {
            using (var image = new Image<TPixel>(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        image[x, y] = pixel(x, y);
                // The colour type and bit depth are set explicitly because Png.Load picks its
                // decoding from them.
                image.SaveAsPng(path, new PngEncoder { ColorType = colorType, BitDepth = bitDepth });
            }
        }

        /// <summary>The metadata of an RCP or satellite raster.</summary>
        public static void Meta(string path, double latStep, double lonStep, double lat0, double lon0, int width, double offset, double scale)
        {
            // Invariant formatting keeps the decimal point a dot under any culture, so the JSON
            // stays valid. The doubled braces produce literal ones.
            System.IO.File.WriteAllText(path, FormattableString.Invariant(
                $"{{\"lat_step\": {latStep}, \"lon_step\": {lonStep}, \"lat0\": {lat0}, \"lon0\": {lon0}, \"width\": {width}, \"offset\": {offset}, \"scale\": {scale}}}"));
        }
    }
}

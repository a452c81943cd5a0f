// Stand-in for RdmTools.Lib (see Types.cs): its own helpers.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace RdmTools.Lib.Filesystem
{
    internal static class Png
    {
        /// <summary>Raw values [row, column]: 16-bit grey signed, 8-bit grey 0…255, else R·65536 + G·256 + B.</summary>
        internal static int[,] Load(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Raster file not found: " + path, path);
            }
            var png = Image.Identify(path).Metadata.GetPngMetadata();
            if (png.ColorType == PngColorType.Grayscale && png.BitDepth == PngBitDepth.Bit16)
            {
                return Read<L16>(path, p => (short)p.PackedValue);
            }
            if (png.ColorType == PngColorType.Grayscale)
            {
                return Read<L8>(path, p => p.PackedValue);
            }
            return Read<Rgb24>(path, p => p.R << 16 | p.G << 8 | p.B);
        }

        private static int[,] Read<TPixel>(string path, Func<TPixel, int> raw) where TPixel : unmanaged, IPixel<TPixel>
        {
            using (var image = Image.Load<TPixel>(path))
            {
                var data = new int[image.Height, image.Width];
                for (int y = 0; y < image.Height; y++)
                {
                    for (int x = 0; x < image.Width; x++)
                    {
                        data[y, x] = raw(image[x, y]);
                    }
                }
                return data;
            }
        }
    }
}

namespace RdmTools.Lib.Tools
{
    internal static class Json
    {
        internal static JObject Load(string path)
        {
            return JObject.Parse(File.ReadAllText(path));
        }
    }
}

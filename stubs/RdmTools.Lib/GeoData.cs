// Stand-in for RdmTools.Lib (see Types.cs).
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using RdmTools.Lib.Codecs;
using RdmTools.Lib.Filesystem;
using RdmTools.Lib.PosEncoder;
using RdmTools.Lib.Tools;
using RdmTools.Lib.Types;

namespace RdmTools.Lib.GeoData
{
    /// <summary>A PNG raster: the raw value of a position's pixel, decoded by the codec when there is one.</summary>
    public class GeoData : IDisposable
    {
        private readonly ICodec _codec;
        private int[,] _raw; // [row, column]

        public GeoData(string png, PositionEncoder encoder, ICodec codec)
        {
            _raw = Png.Load(png);
            PosEncoder = encoder;
            _codec = codec;
        }

        public PositionEncoder PosEncoder { get; }

        protected int Width => _raw.GetLength(1);

        protected int Height => _raw.GetLength(0);

        protected int Raw(int x, int y)
        {
            return _raw[y, x];
        }

        /// <summary>The raw value as an int without a codec, else the decoded double.</summary>
        public dynamic GetData(LatLon pos)
        {
            PosEncoder.GetPixel(pos, out int x, out int y);
            return _codec == null ? (dynamic)Raw(x, y) : _codec.Decode(Raw(x, y));
        }

        public void Dispose()
        {
            _raw = null;
        }
    }

    /// <summary>A regular grid whose encoder and linear codec come from a JSON file.</summary>
    public class RcpGeoData : GeoData
    {
        public RcpGeoData(string dataPng, string metaJson) : this(dataPng, Json.Load(metaJson))
        {
        }

        private RcpGeoData(string dataPng, JObject meta)
            : base(dataPng,
                new RcpPositionEncoder((double)meta["lat_step"], (double)meta["lon_step"], (double)meta["lat0"], (double)meta["lon0"], (int)meta["width"]),
                new LinearCodec((double)meta["offset"], (double)meta["scale"]))
        {
        }
    }

    /// <summary>One DTM3 tile of altitudes in metres.</summary>
    public class Dtm3GeoData : GeoData
    {
        public Dtm3GeoData(string png, LatLon corner) : base(png, new Dtm3PositionEncoder(corner), null)
        {
            ((Dtm3PositionEncoder)PosEncoder).TileWidth = Width;
        }

        /// <summary>
        /// [i, j] is the altitude i columns east and j rows north of the cell 300 columns west and 300 rows
        /// south of centre, so that centre is at [300, 300] as HorizonCalculator keeps it; cells past the
        /// tile's edge repeat the nearest edge cell.
        /// </summary>
        public dynamic[,] GetGrid(LatLon centre, int width, int height)
        {
            PosEncoder.GetPixel(centre, out int cx, out int cy);
            var grid = new dynamic[width, height];
            for (int i = 0; i < width; i++)
            {
                int x = Math.Min(Math.Max(cx - 300 + i, 0), Width - 1);
                for (int j = 0; j < height; j++)
                {
                    grid[i, j] = Raw(x, Math.Min(Math.Max(cy + 300 - j, 0), Height - 1));
                }
            }
            return grid;
        }
    }

    /// <summary>The DTM3 tiles of a folder: dir/prefix + tile name + ".png".</summary>
    public class Dtm3Grid
    {
        private readonly string _dir, _prefix;

        public Dtm3Grid(string dir, string prefix)
        {
            _dir = dir;
            _prefix = prefix;
        }

        /// <summary>The altitude at pos, or -999 where its tile does not exist.</summary>
        public int GetData(LatLon pos)
        {
            string png = Path.Combine(_dir, Dtm3PositionEncoder.GetDtm3Filename(pos, _prefix) + ".png");
            if (!File.Exists(png))
            {
                return -999;
            }
            using (var tile = new Dtm3GeoData(png, Dtm3PositionEncoder.GetDtm3FileTopLeft(pos)))
            {
                return tile.GetData(pos);
            }
        }
    }
}

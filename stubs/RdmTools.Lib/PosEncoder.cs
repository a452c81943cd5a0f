// Stand-in for RdmTools.Lib (see Types.cs).
using System;
using System.Globalization;
using RdmTools.Lib.Types;

namespace RdmTools.Lib.PosEncoder
{
    /// <summary>Maps a position to a pixel: column x from the image's left, row y from its top.</summary>
    public abstract class PositionEncoder
    {
        public abstract void GetPixel(LatLon pos, out int x, out int y);
    }

    /// <summary>A regular grid: y = floor((lat - lat0) / latStep), x = floor((lon - lon0) / lonStep) wrapped into [0, width).</summary>
    public class RcpPositionEncoder : PositionEncoder
    {
        private readonly double _latStep, _lonStep, _lat0, _lon0;
        private readonly int _width;

        public RcpPositionEncoder(double latStep, double lonStep, double lat0, double lon0, int width)
        {
            _latStep = latStep;
            _lonStep = lonStep;
            _lat0 = lat0;
            _lon0 = lon0;
            _width = width;
        }

        public override void GetPixel(LatLon pos, out int x, out int y)
        {
            y = (int)Math.Floor((pos.Lat - _lat0) / _latStep);
            x = ((int)Math.Floor((pos.Lon - _lon0) / _lonStep) % _width + _width) % _width;
        }
    }

    /// <summary>A DTM3 tile of 3 x 3 degrees: 1200 rows a degree, northern row first, TileWidth columns.</summary>
    public class Dtm3PositionEncoder : PositionEncoder
    {
        public const int RowsPerDegree = 1200;
        private readonly LatLon _corner;

        public Dtm3PositionEncoder(LatLon corner)
        {
            _corner = corner;
        }

        public int TileWidth { get; internal set; }

        /// <summary>The south-west corner of the tile holding pos.</summary>
        public static LatLon GetDtm3FileTopLeft(LatLon pos)
        {
            return new LatLon(3 * Math.Floor(pos.Lat / 3), 3 * Math.Floor(pos.Lon / 3));
        }

        /// <summary>prefix + the tile's corner, e.g. dtm3_N45E006.</summary>
        public static string GetDtm3Filename(LatLon pos, string prefix)
        {
            var corner = GetDtm3FileTopLeft(pos);
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2:00}{3}{4:000}", prefix,
                corner.Lat < 0 ? 'S' : 'N', Math.Abs(corner.Lat), corner.Lon < 0 ? 'W' : 'E', Math.Abs(corner.Lon));
        }

        public override void GetPixel(LatLon pos, out int x, out int y)
        {
            x = (int)Math.Floor((pos.Lon - _corner.Lon) * TileWidth / 3);
            y = (int)Math.Floor((_corner.Lat + 3 - pos.Lat) * RowsPerDegree);
        }
    }
}

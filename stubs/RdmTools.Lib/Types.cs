// Stand-in for the maker's raster library RdmTools.Lib, which no registry serves: only the
// members that MN8.Shared calls, written from those callers. README.md gives the data layout.
namespace RdmTools.Lib.Types
{
    /// <summary>A position in degrees, north and east positive.</summary>
    public struct LatLon
    {
        public double Lat;
        public double Lon;

        public LatLon(double lat, double lon)
        {
            Lat = lat;
            Lon = lon;
        }
    }
}

/*
 * Stores a float latitude/longitude pair, checks it against the latitude and longitude bounds and
 * converts it to a LatLon.
 */
using RdmTools.Lib.Types;

namespace MN8.Shared.Geo
{
    public struct Coords
    {
        public float Lat;
        public float Lon;

        public Coords(float lat, float lon)
        {
            Lat = lat;
            Lon = lon;
        }

        /// <summary>
        /// Returns trues if coordinates are valid, false otherwise.
        /// </summary>
        public bool Valid
        {
            // The bounds are inclusive, so 90 and -180 pass; NaN fails every comparison and is
            // invalid.
            get { return (Lat <= 90) && (Lat >= -90) && (Lon <= 180) && (Lon >= -180); }
        }

        public LatLon ToLatLon()
        {
            return new LatLon(Lat, Lon);
        }
    }
}

// Stand-in for the remote terrain web service (api_v1) that Altitude.GetAltitudeOnline and
// HorizonCalculator.GetHorizonFromRemote ask; it cannot be had here. It serves on 127.0.0.1 and
// ignores the key. Its terrain is a formula, not data: hills of h(lat, lon) = 1000 + 800 ·
// sin(2000 · lat) · cos(2000 · lon) metres (angles in degrees, so 0.18° apart), covered within ±60°
// latitude. The horizon at an azimuth (0 south, -90 east, one each 10° from -180 to 180) is the
// elevation angle, at least 0, of the terrain 5 km away in that direction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TerrainService
{
    public sealed class TerrainServer : IDisposable
    {
        private const double MetresPerDegree = 111195;
        private const double HorizonDistance = 5000;
        private readonly HttpListener _listener = new HttpListener();

        public TerrainServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/api_v1";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    try
                    {
                        Serve(_listener.GetContext());
                    }
                    catch (Exception) when (!_listener.IsListening)
                    {
                    }
                }
            });
        }

        public string BaseUrl { get; }

        public static int Altitude(double lat, double lon)
        {
            return (int)Math.Round(Terrain(lat, lon));
        }

        /// <summary>Azimuth and elevation in degrees, one pair each 10° from -180 to 180.</summary>
        public static List<KeyValuePair<int, int>> Horizon(double lat, double lon)
        {
            var horizon = new List<KeyValuePair<int, int>>();
            for (int azimuth = -180; azimuth <= 180; azimuth += 10)
            {
                double rad = azimuth * Math.PI / 180;
                double north = -Math.Cos(rad) * HorizonDistance, east = -Math.Sin(rad) * HorizonDistance;
                double far = Terrain(lat + north / MetresPerDegree, lon + east / (MetresPerDegree * Math.Cos(lat * Math.PI / 180)));
                double elevation = Math.Atan((far - Terrain(lat, lon)) / HorizonDistance) * 180 / Math.PI;
                horizon.Add(new KeyValuePair<int, int>(azimuth, Math.Max(0, (int)Math.Round(elevation))));
            }
            return horizon;
        }

        /// <summary>The XML answer for a point: coverage, altitude and horizon.</summary>
        public static string Answer(double lat, double lon)
        {
            if (Math.Abs(lat) > 60)
            {
                return "<response><coverage>no</coverage></response>";
            }
            var xml = new StringBuilder("<response><coverage>yes</coverage><value>" + Altitude(lat, lon) + "</value>");
            foreach (var point in Horizon(lat, lon))
            {
                xml.Append("<point><value_azimuth>" + point.Key + "</value_azimuth><value_elevation>" + point.Value + "</value_elevation></point>");
            }
            return xml.Append("</response>").ToString();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private static double Terrain(double lat, double lon)
        {
            return 1000 + 800 * Math.Sin(2000 * lat * Math.PI / 180) * Math.Cos(2000 * lon * Math.PI / 180);
        }

        private static void Serve(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string body;
            if (double.TryParse(query["lat"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat) && Math.Abs(lat) <= 90 &&
                double.TryParse(query["lon"], NumberStyles.Float, CultureInfo.InvariantCulture, out double lon) && Math.Abs(lon) <= 180)
            {
                context.Response.ContentType = "text/xml";
                body = Answer(lat, lon);
            }
            else
            {
                context.Response.StatusCode = 400;
                context.Response.ContentType = "text/plain";
                body = "Missing or impossible coordinates: lat=" + query["lat"] + ", lon=" + query["lon"];
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    internal static class Program
    {
        /// <summary>Serves on 127.0.0.1 and the port given as the first argument until the process is stopped.</summary>
        private static void Main(string[] args)
        {
            using (var server = new TerrainServer(int.Parse(args[0])))
            {
                Console.WriteLine("Terrain service stand-in at " + server.BaseUrl + " (Ctrl+C stops it)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}

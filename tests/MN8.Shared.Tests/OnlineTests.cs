/*
 * Starts the TerrainServer from stubs on a free local port and points the service URL of both
 * Altitude and HorizonCalculator at it. The tests then compare the online results with the
 * server's own formulas. The server covers only ±60° latitude, so 70° exercises the no-coverage
 * paths, and 95° exercises a rejected request.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MN8.Shared.Geo;
using MN8.Shared.Helper;
using TerrainService;
using Xunit;

namespace MN8.Shared.Tests
{
    // The terrain service stand-in on a free port of this machine, with both settings pointed at it
    public class OnlineTests
    {
        /// <summary>
        /// Initialised once, on the class's first use, so the URLs are set before any test here
        /// calls the service.
        /// </summary>
        private static readonly TerrainServer Server = Start();

        private static TerrainServer Start()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped so that TerrainServer
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new TerrainServer(port);
            // Both settings are static, so every Altitude and HorizonCalculator in the process now
            // asks this server.
            Altitude.ServiceBaseUrl = HorizonCalculator.ServiceBaseUrl = server.BaseUrl;
            return server;
        }

        [Fact]
        public void OnlineAltitudeComesFromTheServiceWhereItCovers()
        {
            var altitude = new Altitude(AltitudeTests.DataDir);
            Assert.Equal(TerrainServer.Altitude(-20.3, -60.3), altitude.GetAltitudeOnline(-20.3, -60.3));
            // DataDir holds only the N45E006 tile, and the online check is on by default.
            // GetAltitude therefore returns the service's value here rather than the 8 km map's
            // 9623.
            Assert.Equal(TerrainServer.Altitude(-20.3, -60.3), altitude.GetAltitude(-20.3, -60.3)); // no DTM3 tile there
            // 70° is past the server's coverage, so GetAltitudeOnline gives -999 and GetAltitude
            // falls back on the 8 km map.
            Assert.Equal(-999, altitude.GetAltitudeOnline(70, 7.5));
            Assert.Equal(altitude.GetAltitude8Km(70, 7.5), altitude.GetAltitude(70, 7.5));
        }

        [Fact]
        public void RemoteHorizonComesFromTheServiceWhereItCovers()
        {
            var calculator = new HorizonCalculator(AltitudeTests.DataDir);
            // The server sends 37 points, one each 10° from -180 to 180. GetHorizonFromRemote must
            // return them as HorizonPoints in the same order.
            var expected = TerrainServer.Horizon(46.5, 7.5).Select(p => new HorizonPoint(p.Key, p.Value));
            Assert.Equal(expected, calculator.GetHorizonFromRemote(new Coords(46.5f, 7.5f)));
            var flat = calculator.GetHorizonFromRemote(new Coords(70, 7.5f));
            // Without coverage the result is seven points at 0°: -180, -120, and so on up to 180.
            Assert.Equal(Enumerable.Range(-3, 7).Select(i => new HorizonPoint(60 * i, 0)), flat);
        }

        [Fact]
        public void FailedRequestBodyIsReadFromTheException()
        {
            var e = Assert.Throws<WebException>(() => new HorizonCalculator(AltitudeTests.DataDir).GetHorizonFromRemote(new Coords(95, 0)));
            // The server echoes the query, showing that the calculator sends coordinates with
            // three decimals. Its 400 body is read back out of the WebException.
            Assert.Equal("Missing or impossible coordinates: lat=95.000, lon=0.000", new Utils().GetWebExceptionMessage(e));
        }
    }
}

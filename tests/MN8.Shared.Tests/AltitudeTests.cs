using System.IO;
using MN8.Shared.Helper;
using Xunit;

namespace MN8.Shared.Tests
{
    public class AltitudeTests
    {
        // topo_8d, topo_30 and the tile dtm3_N45E006 (100 columns a degree) hold TestData.Cell; the tile 5000 less
        internal static readonly string DataDir = MakeData();

        /// <summary>
        /// 4320 × 2160 is 12 cells a degree and 720 × 360 is two; the 3° tile has 3600 rows and 300
        /// columns.
        /// </summary>
        private static string MakeData()
        {
            var dir = TestData.NewFolder();
            TestData.Grey16(Path.Combine(dir, "topo_8d.png"), 4320, 2160, TestData.Cell);
            TestData.Grey16(Path.Combine(dir, "topo_30.png"), 720, 360, TestData.Cell);
            TestData.Grey16(Path.Combine(dir, "dtm3_N45E006.png"), 300, 3600, (x, y) => TestData.Cell(x, y) - 5000);
            return dir;
        }

        [Fact]
        public void PreciseAltitudeComesFromTheTile()
        {
            var altitude = new Altitude(DataDir);
            // (48 - 46.5196) · 1200 = 1776.48 and (7.515 - 6) · 100 = 151.5; Cell gives 5176, less
            // 5000.
            Assert.Equal(176, altitude.GetAltitudePrecise(46.5196, 7.515)); // row 1776, column 151
            // (48 - 45.2104) · 1200 = 3347.52 and column 3.5; Cell gives 347, less 5000.
            Assert.Equal(-4653, altitude.GetAltitudePrecise(45.2104, 6.035)); // row 3347, column 3: below sea level
            Assert.Equal(176, altitude.GetAltitude(46.5196, 7.515, checkOnline: false));
        }

        [Fact]
        public void WithoutTileGetAltitudeFallsBackOnTheEightKmMap()
        {
            var altitude = new Altitude(DataDir);
            Assert.Equal(-999, altitude.GetAltitudePrecise(-20.3, -60.3));
            // (90 + 20.3) · 12 = 1323.6; -60.3 · 12 = -723.6 floors to -724, and -724 + 4320 =
            // 3596.
            Assert.Equal(9623, altitude.GetAltitude8Km(-20.3, -60.3)); // row 1323, column 3596: wrapped from 0° E
            Assert.Equal(9623, altitude.GetAltitude(-20.3, -60.3, checkOnline: false));
        }

        [Fact]
        public void MapsAreReadAtTheRightCell()
        {
            var altitude = new Altitude(DataDir);
            // (90 - 46.5196) · 12 = 521.76 and 7.515 · 12 = 90.18.
            Assert.Equal(9021, altitude.GetAltitude8Km(46.5196, 7.515)); // row 521 from the north, column 90
            // (46.5196 + 90) · 2 = 273.04 and (7.515 + 180) · 2 = 375.03.
            Assert.Equal(7573, altitude.GetAltitudeMediumRes(46.5196, 7.515)); // row 273 from the south, column 375
        }
    }
}

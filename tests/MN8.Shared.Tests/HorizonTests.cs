using System;
using System.IO;
using System.Linq;
using MN8.Shared.Geo;
using Xunit;

namespace MN8.Shared.Tests
{
    public class HorizonTests
    {
        // A plain at 500 m in dtm3_N45E006 (400 columns a degree); the point 46.5/7.5 is row 1800, column 600
        private static string Tile(Func<int, int, int> altitude)
        {
            var dir = TestData.NewFolder();
            // 1200 columns over 3° is 400 a degree; 3600 rows is 1200 a degree, so (48 - 46.5) ·
            // 1200 = 1800.
            TestData.Grey16(Path.Combine(dir, "dtm3_N45E006.png"), 1200, 3600, altitude);
            return dir;
        }

        [Theory]
        [InlineData(7.5f)] // column 600
        [InlineData(8.75f)] // column 1100: the grid is cut at the tile's east edge
        [InlineData(6.0f)] // column 0: the grid is cut at the tile's west edge
        public void RidgeSouthOfThePointRisesTheHorizonThere(float lon)
        {
            // rows 1852-1856, within 20 columns of the point's: 1000 m higher, 54 rows (5 km) south
            var dir = Tile((x, y) => y >= 1852 && y <= 1856 && Math.Abs(x - (lon - 6) * 400) <= 20 ? 1500 : 500);
            var horizon = new HorizonCalculator(dir).CalculateHorizonLine(new Coords(46.5f, lon), 0);

            // 360 points, one a degree from -180 to 179, so horizon[180] is azimuth 0 and
            // horizon[0] is -180.
            Assert.Equal(Enumerable.Range(-180, 360), horizon.Select(p => p.Azimuth));
            Assert.Equal(horizon.Max(p => p.Elevation), horizon[180].Elevation); // azimuth 0: south
            // atan(1000 / 5000) = 11.3°; the range leaves room for rounding and the ridge's five
            // rows.
            Assert.InRange(horizon[180].Elevation, 10, 12); // atan(1000 / 5000)
            Assert.InRange(horizon[0].Elevation, 0, 1); // north
        }

        [Theory]
        [InlineData(-4.5)] // the horizon steps up at 356°, the last that FilterSpike234 looks 4° past
        [InlineData(-5.5)] // at 355°, the last that FilterSpike5 looks 5° past
        public void WallRisingJustBeforeNorthKeepsTheHorizonHighThere(double westEndDegrees)
        {
            // rows 246-254 north of the point (23 km), 4000 m higher, east of the bearing westEndDegrees
            var dir = Tile((x, y) => 1800 - y >= 246 && 1800 - y <= 254 && x - 600 >= (1800 - y) * Math.Tan(westEndDegrees * Math.PI / 180) ? 4500 : 500);
            var horizon = new HorizonCalculator(dir).CalculateHorizonLine(new Coords(46.5f, 7.5f), 0);

            // horizon[0] and horizon[359] are azimuths -180 and 179, either side of north;
            // horizon[350], at 170, lies outside the wall and must stay 0.
            Assert.Equal(10, horizon[0].Elevation); // north: atan(4000 / 22800)
            Assert.Equal(10, horizon[359].Elevation);
            Assert.Equal(0, horizon[350].Elevation);
        }

        [Fact]
        public void FlatGroundOrNoTileThrows()
        {
            var calculator = new HorizonCalculator(Tile((x, y) => 500));
            // A plain rises nowhere above 0°, which is expected to throw rather than give a flat
            // line.
            var flat = Assert.Throws<Exception>(() => calculator.CalculateHorizonLine(new Coords(46.5f, 7.5f), 0));
            Assert.Contains("max. elevation 0°", flat.Message);
            // 3 · floor(40.5 / 3) = 39, and that tile was never written.
            var missing = Assert.Throws<Exception>(() => calculator.CalculateHorizonLine(new Coords(40.5f, 7.5f), 0));
            Assert.StartsWith("Horizon file", missing.Message);
            Assert.Contains("dtm3_N39E006.png not found", missing.Message);
        }

        [Fact]
        public void SaveToFileWritesEveryPointOrTheChanges()
        {
            var horizon = Horizon.FromEnumerable(new[] { new HorizonPoint(-180, 0), new HorizonPoint(-179, 0), new HorizonPoint(-178, 5), new HorizonPoint(-177, 5) });
            var file = Path.Combine(TestData.NewFolder(), "horizon.txt");

            // Without the flag every point is written, one a line as azimuth and elevation.
            horizon.Clone().SaveToFile(file);
            Assert.Equal(new[] { "-180 0", "-179 0", "-178 5", "-177 5" }, System.IO.File.ReadAllLines(file));
            // -177 repeats the 5 of -178 and is dropped, -179 stays as the last 0 before the step,
            // and a closing 180 line repeats the last elevation.
            horizon.SaveToFile(file, noRepeatedAltitude: true);
            Assert.Equal(new[] { "-180 0", "-179 0", "-178 5", "180 5" }, System.IO.File.ReadAllLines(file));
        }
    }
}

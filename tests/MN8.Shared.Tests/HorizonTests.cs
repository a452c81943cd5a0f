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
            TestData.Grey16(Path.Combine(dir, "dtm3_N45E006.png"), 1200, 3600, altitude);
            return dir;
        }

        [Fact]
        public void RidgeSouthOfThePointRisesTheHorizonThere()
        {
            // rows 1852-1856: 1000 m higher, 54 rows (5 km) south
            var dir = Tile((x, y) => y >= 1852 && y <= 1856 ? 1500 : 500);
            var horizon = new HorizonCalculator(dir).CalculateHorizonLine(new Coords(46.5f, 7.5f), 0);

            Assert.Equal(Enumerable.Range(-180, 360), horizon.Select(p => p.Azimuth));
            Assert.Equal(horizon.Max(p => p.Elevation), horizon[180].Elevation); // azimuth 0: south
            Assert.InRange(horizon[180].Elevation, 10, 12); // atan(1000 / 5000)
            Assert.InRange(horizon[0].Elevation, 0, 1); // north
        }

        [Fact]
        public void FlatGroundOrNoTileThrows()
        {
            var calculator = new HorizonCalculator(Tile((x, y) => 500));
            var flat = Assert.Throws<Exception>(() => calculator.CalculateHorizonLine(new Coords(46.5f, 7.5f), 0));
            Assert.Contains("max. elevation 0°", flat.Message);
            var missing = Assert.Throws<Exception>(() => calculator.CalculateHorizonLine(new Coords(40.5f, 7.5f), 0));
            Assert.StartsWith("Horizon file", missing.Message);
            Assert.Contains("dtm3_N39E006.png not found", missing.Message);
        }

        [Fact]
        public void SaveToFileWritesEveryPointOrTheChanges()
        {
            var horizon = Horizon.FromEnumerable(new[] { new HorizonPoint(-180, 0), new HorizonPoint(-179, 0), new HorizonPoint(-178, 5), new HorizonPoint(-177, 5) });
            var file = Path.Combine(TestData.NewFolder(), "horizon.txt");

            horizon.Clone().SaveToFile(file);
            Assert.Equal(new[] { "-180 0", "-179 0", "-178 5", "-177 5" }, System.IO.File.ReadAllLines(file));
            horizon.SaveToFile(file, noRepeatedAltitude: true);
            Assert.Equal(new[] { "-180 0", "-179 0", "-178 5", "180 5" }, System.IO.File.ReadAllLines(file));
        }
    }
}

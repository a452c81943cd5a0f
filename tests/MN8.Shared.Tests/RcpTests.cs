/*
 * Tests Rcp.GetFutureData on a generated RCP 4.5 folder holding temperature grids. Each grid is
 * uniform, with raw value 10 · period + month. For each of three periods the result holds twelve
 * monthly values decoded as -40 + 0.5 · raw, followed by their mean. A second test covers the
 * ArgumentException cases: an unknown parameter, unsupported scenarios and a missing rcp folder.
 */
using System;
using System.IO;
using MN8.Shared.Helper;
using MN8.Shared.Types;
using Xunit;

namespace MN8.Shared.Tests
{
    public class RcpTests
    {
        // tt under Rcp45: a 10° grid whose raw value is 10 * period + month, decoded as -40 + 0.5 * raw
        private static string MakeRcp()
        {
            // The parameter gets its own sub-folder holding a JSON file and one PNG per period and
            // month, named tt-rcp45_<period>_<MM>.png.
            var rcp = TestData.NewFolder("rcp");
            var tt = Directory.CreateDirectory(Path.Combine(rcp, "tt")).FullName;
            // The negative lat_step makes rows count south from 90°. At 46.5/7.5 this gives row
            // floor((46.5 - 90) / -10) = 4 and column floor(187.5 / 10) = 18.
            TestData.Meta(Path.Combine(tt, "tt.json"), -10, 10, 90, -180, 36, -40, 0.5);
            string[] periods = { "2021-2040", "2046-2065", "2071-2090" };
            for (int period = 0; period < 3; period++)
                for (int month = 1; month <= 12; month++)
                    TestData.Grey8(Path.Combine(tt, $"tt-rcp45_{periods[period]}_{month:00}.png"), 36, 18, (x, y) => 10 * period + month);
            return rcp;
        }

        [Fact]
        public void FutureDataHoldsEachMonthAndTheMean()
        {
            var data = new Rcp(MakeRcp()).GetFutureData("tt", FutureScenarios.Rcp45, 46.5, 7.5);

            // Three rows, one per period, and 13 columns: twelve months plus their mean.
            Assert.Equal(new[] { 3, 13 }, new[] { data.GetLength(0), data.GetLength(1) });
            for (int period = 0; period < 3; period++)
            {
                for (int month = 0; month < 12; month++)
                    Assert.Equal(-40 + 0.5 * (10 * period + month + 1), data[period, month], 4);
                // Months 1 to 12 average 6.5, so period 0's mean is -40 + 0.5 · 6.5 = -36.75.
                Assert.Equal(-40 + 0.5 * (10 * period + 6.5), data[period, 12], 4);
            }
        }

        [Fact]
        public void UnknownParameterScenarioOrFolderThrows()
        {
            var rcp = new Rcp(MakeRcp());
            Assert.Throws<ArgumentException>(() => rcp.GetFutureData("xx", FutureScenarios.Rcp45, 46.5, 7.5));
            Assert.Throws<ArgumentException>(() => rcp.GetFutureData("tt", FutureScenarios.None, 46.5, 7.5));
            Assert.Throws<ArgumentException>(() => rcp.GetFutureData("tt", FutureScenarios.ClimateFitCityRCP45, 46.5, 7.5));
            // The constructor rejects an rcp folder that does not exist.
            Assert.Throws<ArgumentException>(() => new Rcp(Path.Combine(TestData.NewFolder(), "rcp")));
        }
    }
}

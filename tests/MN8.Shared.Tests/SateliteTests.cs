/*
 * Tests satellite data built from twelve monthly RGB rasters in a GSat folder, each with JSON
 * metadata giving a 1° grid and the codec 0.001 · raw. Each month is read back through
 * GetGeoDataForMonth, with and without the factory's cache. Month indexes outside 0 to 11 throw.
 */
using System;
using System.IO;
using MN8.Shared.Helper;
using RdmTools.Lib.Types;
using Xunit;

namespace MN8.Shared.Tests
{
    public class SateliteTests
    {
        /// <summary>
        /// File names use these three-letter names, with index 0 for January.
        /// </summary>
        private static readonly string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };

        // GSat: a 1° grid whose RGB raw value is 1·65536 + month·256 + 200, decoded as 0.001 * raw
        private static string MakeSatelite()
        {
            var dir = TestData.NewFolder();
            var gsat = Directory.CreateDirectory(Path.Combine(dir, "GSat")).FullName;
            for (int month = 0; month < 12; month++)
            {
                TestData.Meta(Path.Combine(gsat, "gh_" + Months[month] + ".json"), -1, 1, 90, -180, 360, 0, 0.001);
                // Gives R 1, G the month and B 200, which Png.Load recombines into R·65536 + G·256
                // + B.
                TestData.Rgb(Path.Combine(gsat, "ghi_" + Months[month] + "_all_iv82_rgb.png"), 360, 180, (x, y) => 65536 + month * 256 + 200);
            }
            return dir;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EachMonthIsDecoded(bool cache)
        {
            var data = SateliteDataFactory.NewSateliteData(MakeSatelite(), cache);
            for (short month = 0; month < 12; month++)
                Assert.Equal(0.001 * (65536 + month * 256 + 200), (double)data.GetGeoDataForMonth(month).GetData(new LatLon(46.5, 7.5)), 6);
            data.Dispose();
        }

        [Fact]
        public void InvalidMonthThrows()
        {
            // The folder is empty, so the month must be checked before any file is read.
            var data = SateliteDataFactory.NewSateliteData(TestData.NewFolder());
            Assert.Throws<ArgumentException>(() => data.GetGeoDataForMonth(12));
            Assert.Throws<ArgumentException>(() => data.GetGeoDataForMonth(-1));
        }
    }
}

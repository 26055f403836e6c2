/*
 * Checks how DataMoudle fills its two static lookups: prvcCityData from app.dat in the working
 * folder, and regionData from Addr_Data/add.txt beside the test binaries. Each test clears the
 * dictionary first, since the statics outlive a test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace NumMagicCube.Tests
{
    public class DataTests : TestFolder
    {
        [Fact]
        public void PrvcCityDataLoadsEveryKeyedLine()
        {
            // The line without a star must be skipped, and the second a line must win, so a ends
            // as 3.
            File.WriteAllLines("app.dat", new[] { "a*1", "b*2", "no star", "a*3", "c*4" });
            DataMoudle.prvcCityData.Clear();

            Assert.True(DataMoudle.initPrvcCityData());
            Assert.Equal(new Dictionary<string, string> { { "a", "3" }, { "b", "2" }, { "c", "4" } }, DataMoudle.prvcCityData);
            // A second load over the already filled dictionary must still return true.
            Assert.True(DataMoudle.initPrvcCityData());
        }

        [Fact]
        public void PrvcCityDataIsFalseWithoutItsFile()
        {
            DataMoudle.prvcCityData.Clear();

            // The working folder is new and empty, so app.dat is absent here.
            Assert.False(DataMoudle.initPrvcCityData());
            Assert.Empty(DataMoudle.prvcCityData);
        }

        [Fact]
        public void RegionNumbersAreGroupedByCode()
        {
            string file = Path.Combine(ExeDir, "Addr_Data", "add.txt");
            string shipped = File.ReadAllText(file);
            try
            {
                // The expected result keeps 1380010 once and drops the blank line, the empty code,
                // 2380021, 138002 and the two-field line.
                File.WriteAllLines(file, new[] { "1$010$1380010", "2$010$1390010", "3$010$1380010", "4$021$1380021", "",
                    "5$$1380099", "6$021$2380021", "7$021$138002", "8$021" });
                DataMoudle.regionData.Clear();

                DataMoudle.initRegionData();

                Assert.Equal(new[] { "010", "021" }, DataMoudle.regionData.Keys.OrderBy(k => k));
                Assert.Equal(new[] { "1380010", "1390010" }, DataMoudle.regionData["010"].OrderBy(n => n));
                Assert.Equal(new[] { "1380021" }, DataMoudle.regionData["021"]);
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }
    }
}

/*
 * Runs initSetting, initPrvcCityData and initRegionData of DataMoudle, in that order, at start.
 */
namespace NumMagicCube
{
    static class Program
    {
        static void Main()
        {
            DataMoudle.initSetting();
            DataMoudle.initPrvcCityData();
            DataMoudle.initRegionData();
        }
    }
}

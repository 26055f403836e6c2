/*
 * Checks initSetting against MagicPhoneNum.INI in the working folder: it writes every setting on a
 * first start, replaces empty or invalid values with defaults, and reads saved values back into
 * the static fields. The first test also runs Main and checks the data loaded from the app.dat and
 * add.txt beside the test binaries.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NumMagicCube.Tests
{
    public class SettingsTests : TestFolder
    {
        [Fact]
        public void StartWritesEverySettingAndLoadsTheData()
        {
            // prvcCityData reads app.dat from the working folder, so the shipped copy is brought
            // in; the expected counts come from that file.
            File.Copy(Path.Combine(ExeDir, "app.dat"), "app.dat");
            DataMoudle.prvcCityData.Clear();
            DataMoudle.regionData.Clear();

            // Main is invoked by reflection as the assembly's entry point, so the same start order
            // runs as in the program.
            typeof(DataMoudle).Assembly.EntryPoint.Invoke(null, null);

            var ini = DataMoudle.getINIFile();
            // Each of these public static fields must equal its INI value, which shows that the
            // first start saved every default.
            foreach (string key in new[] { "pre2", "cmmc", "cutc", "ctc", "Wurl", "Burl" })
                Assert.Equal(typeof(DataMoudle).GetField(key).GetValue(null), ini.IniReadValue(DataMoudle.NumTagSection, key));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), ini.IniReadValue(DataMoudle.settingSection, "outPath"));
            Assert.Equal(DataMoudle.pathChangeChek.ToString(), ini.IniReadValue(DataMoudle.settingSection, "pathChangeChek"));
            Assert.Equal("Beijing", DataMoudle.prvcCityData["010"]);
            Assert.Equal(3, DataMoudle.prvcCityData.Count);
            Assert.Equal(new[] { "010", "020", "021" }, DataMoudle.regionData.Keys.OrderBy(k => k));
            Assert.Equal(new[] { "1380010", "1390010" }, DataMoudle.regionData["010"].OrderBy(n => n));
        }

        [Fact]
        public void LaterStartRepairsEmptyAndInvalidSettings()
        {
            // The static field may still hold 1 from another test, and the expected 0 below
            // depends on this reset.
            DataMoudle.pathChangeChek = 0;
            DataMoudle.initSetting();
            // initSetting above created the file; these writes then spoil three values, and
            // clearing the fields makes the next start read them from disk.
            DataMoudle.writeSetting(DataMoudle.NumTagSection, "cmmc", "");
            DataMoudle.writeSetting(DataMoudle.settingSection, "outPath", "C:\\");
            DataMoudle.writeSetting(DataMoudle.settingSection, "pathChangeChek", "x");
            DataMoudle.cmmc = DataMoudle.outPath = "";

            DataMoudle.initSetting();

            var ini = DataMoudle.getINIFile();
            string cmmc = DataMoudle.defaultCmmc;
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            Assert.Equal(new[] { cmmc, desktop, "0" }, new[] { DataMoudle.cmmc, DataMoudle.outPath, DataMoudle.pathChangeChek.ToString() });
            Assert.Equal(new[] { cmmc, desktop, "0" }, new[] {
                ini.IniReadValue(DataMoudle.NumTagSection, "cmmc"),
                ini.IniReadValue(DataMoudle.settingSection, "outPath"),
                ini.IniReadValue(DataMoudle.settingSection, "pathChangeChek") });
        }

        [Fact]
        public void SavedSettingsAreReadByTheNextStart()
        {
            DataMoudle.initSetting();
            DataMoudle.pre2 = "13;15";
            DataMoudle.cmmc = "134";
            DataMoudle.cutc = "130";
            DataMoudle.ctc = "133";
            DataMoudle.Wurl = "w|/wm/";
            DataMoudle.Burl = "b|/bm/";
            DataMoudle.writeAllNumTag();
            DataMoudle.writeSetting(DataMoudle.settingSection, "outPath", "/tmp/out");
            DataMoudle.writeSetting(DataMoudle.settingSection, "pathChangeChek", "1");
            // With the fields cleared, every asserted value must come back from the file.
            DataMoudle.pre2 = DataMoudle.cmmc = DataMoudle.cutc = DataMoudle.ctc = DataMoudle.Wurl = DataMoudle.Burl = DataMoudle.outPath = "";

            DataMoudle.initSetting();

            Assert.Equal(new[] { "13;15", "134", "130", "133", "w|/wm/", "b|/bm/", "/tmp/out" },
                new[] { DataMoudle.pre2, DataMoudle.cmmc, DataMoudle.cutc, DataMoudle.ctc, DataMoudle.Wurl, DataMoudle.Burl, DataMoudle.outPath });
            Assert.Equal(1, DataMoudle.pathChangeChek);
        }
    }
}

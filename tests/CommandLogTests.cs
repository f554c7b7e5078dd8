/*
 * xUnit tests for the command log of the V3 and V4 command classes. With the SaveCommand setting
 * on, queued packages are written as text files into the CMD folder; with it false or absent,
 * nothing is written. The constructor deletes any earlier CMD folder and writes both settings into
 * the exe configuration, and Dispose removes them again, so each test starts from the same folder
 * and settings. With CommandDataLength at 2, the expectations show two data bytes logged in hex
 * and three-byte data logged with no bytes at all.
 */
using System.Configuration;
using System.IO;
using Common.Params;
using FourthGenProtocolLib;
using Nova.DMLayer.Common.Data;
using Xunit;

namespace ScanBoardAccessor.Tests
{
    /// <summary>
    /// The command log goes into the CMD folder under the program's base directory, driven by
    /// the SaveCommand and CommandDataLength app settings.
    /// </summary>
    public class CommandLogTests : TestCard
    {
        private readonly ProtocolLibV3Command v3 = new ProtocolLibV3Command();
        private readonly ProtocolLibV4Command v4 = new ProtocolLibV4Command();

        public CommandLogTests()
        {
            if (Directory.Exists(ConstPathValue.CMDFilePath))
            {
                Directory.Delete(ConstPathValue.CMDFilePath, true);
            }
            SetAppSetting("SaveCommand", "true");
            SetAppSetting("CommandDataLength", "2");
        }

        public override void Dispose()
        {
            SetAppSetting("SaveCommand", null);
            SetAppSetting("CommandDataLength", null);
            base.Dispose();
        }

        /// <summary>
        /// Removing the key first means Add never meets a duplicate, and a null value leaves the
        /// key absent. Saving and then refreshing the appSettings section lets
        /// ConfigurationManager.AppSettings see the change in this same process.
        /// </summary>
        private static void SetAppSetting(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            if (value != null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        private static string[] ReadLog(string name)
        {
            return File.ReadAllLines(Path.Combine(ConstPathValue.CMDFilePath, name));
        }

        [Fact]
        public void V3SaveCommandWritesTheQueuedBatchIntoTheCommandFolder()
        {
            // With isSaveFile set, the sends only queue packages for the log, which is why
            // Device.Writes must still be empty at the end.
            v3.isSaveFile = true;
            v3.SendChipRegisterData(new byte[] { 0xAB, 0xCD }, 0);
            v3.SendSmartDrawPoint(new byte[] { 1, 2, 3 });
            v3.SaveCommand();
            // A file name replaces the default CommandThree.txt, and this second log must have as
            // many lines as the first.
            v3.SaveCommand("Freq_Three.txt");

            string[] log = ReadLog("CommandThree.txt");
            // log[0] holds the package count, log[1] is not checked, log[2] and log[3] hold one
            // package each, and log[4] closes the batch.
            Assert.Contains("指令总数：2", log[0]);
            // The chip-register data is logged at 1B000000 and the smart draw-point data at
            // 2000189, both as unpadded hex.
            Assert.StartsWith("Addr:1B000000\tData.length:2\t", log[2]);
            Assert.EndsWith("Data:ab cd", log[2]);
            Assert.StartsWith("Addr:2000189\tData.length:3\t", log[3]);
            Assert.EndsWith("Data:", log[3]);
            Assert.EndsWith("指令完结", log[4]);
            Assert.Equal(log.Length, ReadLog("Freq_Three.txt").Length);
            Assert.Empty(Device.Writes);
        }

        [Fact]
        public void V3SaveMergeCommandLogsOneMergedPackage()
        {
            // A null package must not even create the folder.
            v3.SaveMergeCommand(null);
            Assert.False(Directory.Exists(ConstPathValue.CMDFilePath));

            v3.SaveMergeCommand(v3.GetPackage(new byte[] { 7 }, 0), "Merge.txt");
            string[] log = ReadLog("Merge.txt");
            // The merge log has its own header and a MergeData.length field. The single byte 07 is
            // within the two-byte limit, so it is logged.
            Assert.Contains("Merge指令总数：1", log[0]);
            Assert.StartsWith("Addr:0\tMergeData.length:1\t", log[2]);
            Assert.EndsWith("Data:07", log[2]);
        }

        [Fact]
        public void V4SaveCommandWritesTheQueuedBatchIntoTheCommandFolder()
        {
            v4.isSaveFile = true;
            // For V4, the log gives the tag as two hex digits, the length as four digits and the
            // offset as passed in, here 3.
            v4.SendChipRegisterData(new byte[] { 0xAB }, 3);
            v4.SendSmartDrawPoint(new byte[] { 1, 2, 3 });
            v4.SaveCommand();
            v4.SaveCommand("Mode_Four.txt");

            string[] log = ReadLog("CommandFour.txt");
            // The V4 log has no unchecked line: log[1] and log[2] are the packages, log[3] ends
            // the batch, and the renamed file must match it line for line.
            Assert.Equal(new[] { "指令总数：2", "指令完结" }, new[] { log[0], log[3] });
            Assert.StartsWith(string.Format("Tag:{0:X2}\tLength:0001\tOffset:3\t", GlobalDefine.ScanBoardRegisterTable.ConfigICData), log[1]);
            Assert.EndsWith("Data:ab", log[1]);
            Assert.EndsWith("Data:", log[2]);
            Assert.Equal(log, ReadLog("Mode_Four.txt"));
        }

        [Fact]
        public void NothingIsWrittenWithTheSettingOffOrMissing()
        {
            // Packages are put on the queues directly, so only the setting, first false and then
            // missing, keeps the CMD folder from being created.
            v3.binPackAge.Add(v3.GetPackage(new byte[] { 1 }, 0x2000000));
            v4.tlvBinPackage.Add(new PackageRequestV4() { DataFour = new byte[] { 1 } });
            SetAppSetting("SaveCommand", "false");
            v3.SaveCommand();
            v4.SaveCommand();
            SetAppSetting("SaveCommand", null);
            v3.SaveCommand();
            v3.SaveMergeCommand(v3.GetPackage(new byte[] { 1 }, 0));
            v4.SaveCommand();
            Assert.False(Directory.Exists(ConstPathValue.CMDFilePath));
        }
    }
}

/*
 * Exercises the single-purpose senders of ProtocolLibV3Command and ProtocolLibV4Command against
 * the simulated card. V3 writes go to absolute addresses and are read back with Device.Read; V4
 * writes go to tag addresses plus offsets and are read back through V4Reg. Most tests call a V3
 * method, check its bytes, then call the V4 counterpart. Others cover V4 methods that return fixed
 * answers without writing, timing estimates for a 256×256 and a 512×512 card, and refusal to send
 * to an offline device.
 */
using System;
using System.Collections.Generic;
using Nova.DMLayer.Common;
using Nova.DMLayer.Common.Data;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;
using Stubs;
using Xunit;

namespace ScanBoardAccessor.Tests
{
    public class SendPathTests : TestCard
    {
        private readonly ProtocolLibV3Command v3 = new ProtocolLibV3Command();
        private readonly ProtocolLibV4Command v4 = new ProtocolLibV4Command();

        /// <summary>
        /// Reads length bytes at offset within the tag. GlobalDefine tag values are ints, so they
        /// are cast here.
        /// </summary>
        private byte[] V4Reg(int tag, int offset, int length)
        {
            return Device.ReadTag((uint)tag, offset, length);
        }

        [Fact]
        public void Brightness()
        {
            // 50% brightness is written as 0x7F at 0x2000001 (255 × 0.5 = 127.5, kept as 127),
            // plus 0xF0 at 0x20001E6. The card records the percent.
            Assert.Equal(PackageResult.Success, v3.SendNomalBright(50));
            Assert.Equal(new byte[] { 0x7F }, Device.Read(0x2000001, 1));
            Assert.Equal(new byte[] { 0xF0 }, Device.Read(0x20001E6, 1));
            Assert.Equal(50f, Card.VarData.DisplayParam.BrightPercent);

            Assert.Equal(PackageResult.Success, v4.SendNomalBright(100));
            // At 100%, V4 writes the two-byte little-endian value 0x03FF.
            Assert.Equal(new byte[] { 0xFF, 0x03 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.AllPassAdjPara, 0, 2));
        }

        [Fact]
        public void TestFramesGoToThePublicDeviceOrTheListedEquipment()
        {
            SimulatedReceiverCard other = new SimulatedReceiverCard() { Id = 2 };
            List<AbstractEquipment> listed = new List<AbstractEquipment>() { other };

            // Without a list, the frame goes to the selected Device; with a list, it goes to the
            // listed equipment, and Device keeps 0x05. SendNomalTestFrame writes 0 to the same
            // byte.
            v3.SendTestFrame(0x05);
            v3.SendTestFrame(0x07, listed);
            Assert.Equal(new byte[] { 0x05 }, Device.Read(0x2000101, 1));
            Assert.Equal(new byte[] { 0x07 }, other.Read(0x2000101, 1));
            v3.SendNomalTestFrame(listed);
            Assert.Equal(new byte[] { 0x00 }, other.Read(0x2000101, 1));

            v4.SendTestFrame(0x05);
            v4.SendTestFrame(0x09, listed);
            // V4 uses the DbType tag in the same way, for both the selected device and a listed
            // one.
            Assert.Equal(new byte[] { 0x05 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.DbType, 0, 1));
            Assert.Equal(new byte[] { 0x09 }, other.ReadTag(GlobalDefine.ClrAdjRegisterTagAddr.DbType, 0, 1));
            v4.SendNomalTestFrame();
            Assert.Equal(new byte[] { 0x00 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.DbType, 0, 1));
        }

        [Fact]
        public void BlackAndLockFrames()
        {
            // Black lands at 0x2000100 and lock at 0x2000102, leaving the test-frame byte
            // 0x2000101 at 0. Turning black off clears 0x2000100.
            v3.SendBlackTestFrame(true);
            v3.SendLockTestFrame(true);
            Assert.Equal(new byte[] { 0xFF, 0x00, 0xFF }, Device.Read(0x2000100, 3));
            v3.SendBlackTestFrame(false);
            Assert.Equal(new byte[] { 0x00 }, Device.Read(0x2000100, 1));

            v4.SendBlackTestFrame(true);
            v4.SendLockTestFrame(true);
            // V4 maps black to the Priority tag and lock to FaultDetectionSwitch, one byte each.
            Assert.Equal(new byte[] { 0x01 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.Priority, 0, 1));
            Assert.Equal(new byte[] { 0x01 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.FaultDetectionSwitch, 0, 1));
            v4.SendLockTestFrame(false);
            Assert.Equal(new byte[] { 0x00 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.FaultDetectionSwitch, 0, 1));
        }

        [Fact]
        public void Frequency()
        {
            // The frequency is stored divided by 8: 3840 / 8 = 480 = 0x0001E0, written as three
            // little-endian bytes after a 0x05 byte. The final write goes to 0x10000C1.
            Assert.Equal(PackageResult.Success, v3.SendFrequency(3840));
            Assert.Equal(new byte[] { 0x05 }, Device.Read(0x200010C, 1));
            Assert.Equal(new byte[] { 0xE0, 0x01, 0x00 }, Device.Read(0x200010D, 3));
            Assert.Equal(0x10000C1u, Device.Writes[Device.Writes.Count - 1].Address);

            // V4 uses the same encoding at offset 269 of its tag: 10000 / 8 = 1250 = 0x0004E2.
            Assert.Equal(PackageResult.Success, v4.SendFrequency(10000));
            Assert.Equal(new byte[] { 0xE2, 0x04, 0x00 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.SpreadSpectrumFrequency, 269, 3));
        }

        [Fact]
        public void SolidifyWithAndWithoutData()
        {
            // Without data, V3 solidifies by writing 0 to 0x1000011; when data is given, that data
            // is written there instead.
            v3.SolidParam();
            Assert.Equal(new byte[] { 0x00 }, Device.Read(0x1000011, 1));
            v3.SolidParam(data: new byte[] { 0x03 });
            Assert.Equal(new byte[] { 0x03 }, Device.Read(0x1000011, 1));

            // V4 writes four 0xFF bytes by default. When given two bytes, those two appear ahead
            // of the remaining 0xFF bytes.
            v4.SolidParam();
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.ClrAdjParamToSpiFlash, 0, 4));
            v4.SolidParam(data: new byte[] { 0x01, 0x02 });
            Assert.Equal(new byte[] { 0x01, 0x02, 0xFF, 0xFF }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.ClrAdjParamToSpiFlash, 0, 4));
        }

        [Fact]
        public void CustomGamma()
        {
            // V3 keeps each value's low 16 bits: 0x012345 becomes 45 23 (the 0x01 is dropped), and
            // 2 becomes 02 00.
            v3.SendCustomGamma(new int[] { 0x012345, 2 });
            Assert.Equal(new byte[] { 0x45, 0x23, 0x02, 0x00 }, Device.Read(0x5000000, 4));

            // V4 keeps 32 bits, so 0x012345 becomes 45 23 01 00 in all three colour tags. This is
            // followed by the 00 03 config register write.
            v4.SendCustomGamma(new int[] { 0x012345 });
            foreach (int tag in new[] { GlobalDefine.ClrAdjRegisterTagAddr.GammaTableGreen, GlobalDefine.ClrAdjRegisterTagAddr.GammaTableBlue, GlobalDefine.ClrAdjRegisterTagAddr.GammaTableRed })
            {
                Assert.Equal(new byte[] { 0x45, 0x23, 0x01, 0x00 }, V4Reg(tag, 0, 4));
            }
            Assert.Equal(new byte[] { 0x00, 0x03 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.CurrentConfigWriteRegister, 0, 2));
        }

        [Fact]
        public void ChipRegisterDataAndSingleRegisterWrites()
        {
            byte[] data = { 0xAB, 0xCD };
            // V3 chip register data goes to 0x1B000000 plus the offset. Each other setter writes
            // its byte to a fixed register, except SendSmartColorEn, which takes the address from
            // the caller.
            v3.SendChipRegisterData(data, 0x10);
            v3.SendFailEliminationEn(new byte[] { 1 });
            v3.SendSmartDrawPoint(new byte[] { 2 });
            v3.SendFailEliminationCommand(new byte[] { 3 });
            v3.SendSmartColorEn(new byte[] { 4 }, 0x2000300);
            v3.SendRegisterResetCommand(new byte[] { 5 });
            Assert.Equal(data, Device.Read(0x1B000010, 2));
            Assert.Equal(new byte[] { 1 }, Device.Read(0x20001A9, 1));
            Assert.Equal(new byte[] { 2 }, Device.Read(0x2000189, 1));
            Assert.Equal(new byte[] { 3 }, Device.Read(0x100009E, 1));
            Assert.Equal(new byte[] { 4 }, Device.Read(0x2000300, 1));
            Assert.Equal(new byte[] { 5 }, Device.Read(0x1000090, 1));

            // V4 places chip data at offset 0x10 of ConfigICData, FailEliminationEn at offset 425
            // of tag 0xA0, and smart colour at the caller's tag.
            v4.SendChipRegisterData(data, 0x10);
            v4.SendFailEliminationEn(new byte[] { 1 });
            v4.SendSmartDrawPoint(new byte[] { 2 });
            v4.SendSmartColorEn(new byte[] { 4 }, 0x77);
            Assert.Equal(data, V4Reg(GlobalDefine.ScanBoardRegisterTable.ConfigICData, 0x10, 2));
            Assert.Equal(new byte[] { 1 }, V4Reg(0xA0, 425, 1));
            Assert.Equal(new byte[] { 2 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.EngineerScreenOverview, 0, 1));
            Assert.Equal(new byte[] { 4 }, V4Reg(0x77, 0, 1));
            // The elimination and register-reset commands answer UnSendException in V4.
            Assert.Equal(PackageResult.UnSendException, v4.SendFailEliminationCommand(data));
            Assert.Equal(PackageResult.UnSendException, v4.SendRegisterResetCommand(data));
        }

        [Fact]
        public void V3SmartRegisterSetters()
        {
            v3.SetSmartMode(SmartSetMode.Open);
            v3.SetOEPority(ModuleOEPolarityType.HIGH);
            v3.SetKillMode(KillMode.Nothing);
            v3.SetSerialRGBCode(0x11);
            v3.SetConcurrentRGBCode(0x12);
            v3.SetScancbbRGBCode(0x13);
            v3.SetDataGroupInModule(0x14);
            v3.SetDataGroupSequenceInModule(new byte[] { 1, 2, 3, 4 });
            v3.SetRowsCtrlByDataGroupInModule(new byte[] { 9, 8, 7, 6, 5, 4, 3, 2, 1 });
            v3.SetStartPositionOfDataGroupInModule(new byte[] { 6 });
            v3.SeModuleDataDirectionType(ModuleDataDirectionType.BT656);
            v3.SetModulePointTable(new byte[] { 0x42 });
            v3.ReloadScanParamFromSpiFlash();
            v3.SetSmartModeGenerateLineTable();

            // Smart mode Open reads back as 0x02, OE HIGH as 0x01, and KillMode.Nothing as 0xFF at
            // 0x2000100.
            Assert.Equal(new byte[] { 0x02 }, Device.Read(0x2000104, 1));
            Assert.Equal(new byte[] { 0x01 }, Device.Read(0x200000E, 1));
            Assert.Equal(new byte[] { 0xFF }, Device.Read(0x2000100, 1));
            Assert.Equal(new byte[] { 0x11 }, Device.Read(0x20000DF, 1));
            Assert.Equal(new byte[] { 0x12 }, Device.Read(0x200005C, 1));
            Assert.Equal(new byte[] { 0x13 }, Device.Read(0x200087E, 1));
            // The group count 0x14 is followed by the sequence packed two values per byte, low
            // nibble first: 1, 2 → 0x21 and 3, 4 → 0x43.
            Assert.Equal(new byte[] { 0x14, 0x21, 0x43, 0x00, 0x00 }, Device.Read(0x2000010, 5));
            // Only eight row values reach 0x2000047, so the ninth byte reads 0. The start position
            // fills an 8-byte field whose remaining bytes read 0.
            Assert.Equal(new byte[] { 9, 8, 7, 6, 5, 4, 3, 2, 0 }, Device.Read(0x2000047, 9));
            Assert.Equal(new byte[] { 6, 0, 0, 0, 0, 0, 0, 0 }, Device.Read(0x2000083, 8));
            Assert.Equal(new byte[] { 0x00 }, Device.Read(0x2000009, 1));
            Assert.Equal(new byte[] { 0x42 }, Device.Read(0x3000000, 1));
            // The SPI reload and line-table calls are checked only through writes to 0x1000010 and
            // 0x1000013.
            Assert.Contains(Device.Writes, w => w.Address == 0x1000010);
            Assert.Contains(Device.Writes, w => w.Address == 0x1000013);

            int count = Device.Writes.Count;
            // An empty sequence is rejected before any write, so the write count is unchanged.
            Assert.Equal(PackageResult.PackageError, v3.SetDataGroupSequenceInModule(new byte[0]));
            Assert.Equal(count, Device.Writes.Count);
        }

        [Fact]
        public void V4SmartSettersAndModuleProgramAnswerByDesign()
        {
            byte[] data = { 1 };
            PackageResult[] answers =
            {
                v4.SetSmartMode(SmartSetMode.Open), v4.SetOEPority(ModuleOEPolarityType.HIGH), v4.SetKillMode(KillMode.Nothing),
                v4.SetSerialRGBCode(1), v4.SetConcurrentRGBCode(1), v4.SetScancbbRGBCode(1), v4.SetDataGroupInModule(1),
                v4.ReloadScanParamFromSpiFlash(), v4.SetDataGroupSequenceInModule(data), v4.SetRowsCtrlByDataGroupInModule(data),
                v4.SetStartPositionOfDataGroupInModule(data), v4.SeModuleDataDirectionType(ModuleDataDirectionType.BT656),
                v4.SetModulePointTable(data), v4.SetSmartModeGenerateLineTable(), v4.SendParamBeforeDistribute()
            };
            // In V4 these setters answer UnDefined. The smart-parameter send answers
            // UnSendException, and the module-program answer depends on whether the file name is
            // empty. None of them writes to the device.
            Assert.All(answers, a => Assert.Equal(PackageResult.UnDefined, a));
            Assert.Equal(PackageResult.UnSendException, v4.SendScanBordSmartParam(true));
            Assert.Equal(PackageResult.ParameterException, v4.SendModuleProgram(""));
            Assert.Equal(PackageResult.Normal, v4.SendModuleProgram("module.bin"));
            Assert.Empty(Device.Writes);
        }

        [Fact]
        public void V4ScannerXBitEnIsReadModifyWrite()
        {
            v4.SendChipRegisterData(new byte[0], 0);
            // Seeds the XBitFlag tag with six bytes directly through SendData, so the setter has
            // existing data to modify.
            Device.SendData(new FourthGenProtocolLib.PackageRequestV4() { TagAddr = GlobalDefine.ScanBoardRegisterTable.XBitFlag, Offset = -1, DataFour = new byte[] { 6, 1, 0, 9, 1, 14 } }, false, 0);

            Assert.Equal(PackageResult.Success, v4.SetScannerXBitEN(true));
            // Only byte 2 changes (0 → 1); the other five keep their seeded values. The 00 03
            // config register write then follows.
            Assert.Equal(new byte[] { 6, 1, 1, 9, 1, 14 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.XBitFlag, 0, 6));
            Assert.Equal(new byte[] { 0x00, 0x03 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.CurrentConfigWriteRegister, 0, 2));

            Device.IsOnline = false;
            // While offline, the setter answers ParameterException.
            Assert.Equal(PackageResult.ParameterException, v4.SetScannerXBitEN(false));
        }

        [Fact]
        public void V4ReadScanBoardCapabilityParamData()
        {
            v4.SendFailEliminationEn(new byte[] { 0x5A });
            Tuple<bool, byte[]> read = v4.ReadScanBoardCapabilityParamData(Device);
            Assert.True(read.Item1);
            Assert.Equal(512, read.Item2.Length);
            // The byte SendFailEliminationEn wrote at offset 425 of tag 0xA0 shows up at index 425
            // of the 512 bytes read back.
            Assert.Equal(0x5A, read.Item2[425]);

            Device.IsOnline = false;
            // Offline, Item1 of the result is false.
            Assert.False(v4.ReadScanBoardCapabilityParamData(Device).Item1);
        }

        [Fact]
        public void TimingFigures()
        {
            // These figures are for the 256×256 card set up by TestCard. V3 and V4 share the
            // over-times but differ in solid and correct times.
            Assert.Equal(2650, v3.GetSolidTime(Card));
            Assert.Equal(2411, v3.GetCalibrationSolidTime(Card));
            Assert.Equal(11535, v3.GetCalibrationSolidOverTime(Card));
            Assert.Equal(2411, v3.GetCalibrationCorrectTime(Card));
            Assert.Equal(32000, v3.GetCalibrationCorrectOverTime(Card));
            Assert.Equal(4203, v3.GetFactoryAreaTheoryTime(Card));
            Assert.Equal(11451, v3.GetFactoryAreaOverTime(Card));
            Assert.Equal(3056, v3.GetDynamicSolidTime(Card));
            Assert.Equal(11535, v4.GetCalibrationSolidOverTime(Card));
            Assert.Equal(4800, v4.GetCalibrationCorrectTime(Card));
            Assert.Equal(32000, v4.GetCalibrationCorrectOverTime(Card));
            Assert.Equal(15000, v4.GetSolidTime(Card));

            // Quadrupling the pixel count raises the size-dependent figures, for example
            // calibration solid 2411 → 8507 and factory area 4203 → 8775.
            Card.VarData.Width = 512;
            Card.VarData.Height = 512;
            Assert.Equal(8507, v3.GetCalibrationSolidTime(Card));
            Assert.Equal(40143, v3.GetCalibrationSolidOverTime(Card));
            Assert.Equal(8775, v3.GetFactoryAreaTheoryTime(Card));
            Assert.Equal(32907, v3.GetFactoryAreaOverTime(Card));

            // With a null card, V3 falls back to its matching properties. The correct times fall
            // back to fixed values: 10000 and 64000 for V3, 1000 and 64000 for V4.
            Assert.Equal(v3.SolidTime, v3.GetSolidTime(null));
            Assert.Equal(v3.CalibrationSolidTime, v3.GetCalibrationSolidTime(null));
            Assert.Equal(v3.CalibrationSolidOverTime, v3.GetCalibrationSolidOverTime(null));
            Assert.Equal(v3.FactoryAreaTheoryTime, v3.GetFactoryAreaTheoryTime(null));
            Assert.Equal(v3.FactoryAreaOverTime, v3.GetFactoryAreaOverTime(null));
            Assert.Equal(10000, v3.GetCalibrationCorrectTime(null));
            Assert.Equal(64000, v3.GetCalibrationCorrectOverTime(null));
            Assert.Equal(1000, v4.GetCalibrationCorrectTime(null));
            Assert.Equal(64000, v4.GetCalibrationCorrectOverTime(null));
        }

        [Fact]
        public void SendToAnOfflineEquipmentFails()
        {
            // An offline selected device makes both versions answer ConnectionDialog before any
            // write.
            Device.IsOnline = false;
            Assert.Equal(PackageResult.ConnectionDialog, v3.SendTestFrame(0x05));
            Assert.Equal(PackageResult.ConnectionDialog, v4.SendTestFrame(0x05));
            Assert.Empty(Device.Writes);
        }
    }
}

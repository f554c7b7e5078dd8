/*
 * Tests how ProtocolLibV4Command writes one scan-board card's data through the send paths
 * `SendScanBord`, `SetMutiModeData`, `SendFrequencyData` and `SendRecalculate`. Each test runs a
 * send and then checks the recorded device. `V4Reg` reads the final bytes held at a tag and
 * offset. `TagWrites` lists every payload written to one tag, in send order, so repeats and
 * ordering can be asserted. The constructor builds the shared card and chip state that every test
 * starts from. xUnit builds a new instance for each test, so nothing carries over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Params;
using Common.Public.Enums;
using FourthGenProtocolLib;
using Nova.DMLayer.Common;
using ProtocalLibComomon;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Stubs;
using Xunit;
using Nova.DMLayer.Common.Data;

namespace ScanBoardAccessor.Tests
{
    public class V4FullSendTests : FullSendTestCard
    {
        /// <summary>
        /// A new command object comes with each test instance, so state such as `tlvBinPackage` and
        /// `isSaveFile` starts fresh for every test.
        /// </summary>
        private readonly ProtocolLibV4Command v4 = new ProtocolLibV4Command();

        /// <summary>
        /// Online mode makes sends reach `Device.Writes` directly. The NCP test relies on this to
        /// show that batching bypasses the device anyway.
        /// </summary>
        public V4FullSendTests()
        {
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Online;
            Chip.Packages.Add(new PackageRequest() { TagAddr = 0x90, Offset = 4, DataFour = new byte[] { 0x11, 0x22 } });
            // The first test expects this package's byte at offset 0 of tag 0x91, even though its
            // `Offset` is -1.
            Decode.Packages.Add(new PackageRequest() { TagAddr = 0x91, Offset = -1, DataFour = new byte[] { 0x33 } });
            Chip.ChipPlugin.IsSupportFrequency = true;
            Chip.ChipPlugin.VsFreqVersion = FreVerionEnum.VsFreqVersion3;
            // The first test expects byte 5 of the 0xA0 image block to be replaced by this value.
            Chip.AddressPatches[5] = 0x99;
            Card.Scanboard02Info.SendDataDisplay = new byte[] { 0xD1, 0xD2 };
            Card.ConstData.DclkRam = new byte[] { 1, 2 };
            Card.ConstData.LatchRam = new byte[] { 3, 4 };
            Card.ConstData.GclkRam = new byte[] { 5, 6 };
            // With `Blue` set to 1, the low-gray register `TH_19shu_80HzNomal` is expected to read
            // {1, 0}.
            Card.ConstData.ChipRegisterGroups[52].Blue = 1;
            Card.DetectPointConfig.IsOpenDetectPoint = true;
            Card.DetectPointConfig.RegisterData = new byte[] { 0xDD };
            Card.VarData.DisplayParam.BrightPercent = 50;
        }

        /// <summary>
        /// Returns `length` bytes at `offset` within `tag` as the device holds them after all
        /// writes. Only the last value is visible here, not how many writes produced it.
        /// </summary>
        private byte[] V4Reg(int tag, int offset, int length)
        {
            return Device.ReadTag((uint)tag, offset, length);
        }

        /// <summary>
        /// Unlike `V4Reg`, this keeps every write to the tag in order, so multi-step sequences and
        /// exact write counts can be checked.
        /// </summary>
        private List<byte[]> TagWrites(int tag)
        {
            return Device.Writes.Where(w => w.Address == tag).Select(w => w.Data).ToList();
        }

        [Fact]
        public void OnlineSendScanBordWritesEveryBlockBetweenZeroAndRealBrightness()
        {
            // Temperature calibration data is stored zipped. The send is expected to place the
            // unpacked bytes {7, 8, 9} at `TempCalValC1` and set `TempCalAlgSwitch` to {1, 0}.
            Card.TempCalibrationInfo.IsSwitchEnable = true;
            Card.TempCalibrationInfo.Data = Zip(new byte[] { 7, 8, 9 });
            Card.TempCalibrationInfo.ThermaCalEn = 1;
            Card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.ChromaCorrectEn = true;

            Assert.Equal(PackageResult.Normal, v4.SendScanBord());

            // The expected 0xA0 block is the first 16 image bytes with the address patch from the
            // constructor applied at index 5.
            byte[] a0 = Image.Take(16).ToArray();
            a0[5] = 0x99;
            // The send is bracketed by `AllPassAdjPara` writes: two zero bytes go first and {0xFF,
            // 0x01} goes last.
            Assert.Equal(new byte[2], Device.Writes.First().Data);
            Assert.Equal(new byte[] { 0xFF, 0x01 }, Device.Writes.Last().Data);
            Assert.All(new[] { Device.Writes.First(), Device.Writes.Last() }, w => Assert.Equal((uint)GlobalDefine.ClrAdjRegisterTagAddr.AllPassAdjPara, w.Address));
            Assert.Equal(a0, V4Reg(0xA0, 0, 16));
            Assert.Equal(new byte[] { 0xD1, 0xD2 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.Scanboard02Register, 30, 2));
            Assert.Equal(new byte[] { 1, 2 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.FineGainAdjPara, 0, 2));
            Assert.Equal(new byte[] { 5, 6 }, V4Reg(GlobalDefine.ClrAdjRegisterTagAddr.FineGainAdjPara, 0x100, 2));
            Assert.Equal(new byte[] { 3, 4 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.LatchAdress, 0, 2));
            Assert.Equal(new byte[] { 0, 0, 0, 1, 0, 0, 1, 0, 1, 1, 0, 0 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.DetectionAddress, 0, 12));
            Assert.Equal(new byte[] { 0xDD }, V4Reg(GlobalDefine.ScanBoardRegisterTable.DetectionFlag, 0x6FE, 1));
            Assert.Equal(Encoding.UTF8.GetBytes("Cab-1"), V4Reg(GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0, 5));
            Assert.Equal(new byte[] { 5, 0, 0xFF, 0x01, 0xFF, 0xFF, 0xFF }, V4Reg(GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0x1CA, 7));
            // `AllInOne7FFF` receives three one-byte writes, 3, 1, then 0. `V4Reg` would only show
            // the final 0, so `TagWrites` is used.
            Assert.Equal(new[] { new byte[] { 3 }, new byte[] { 1 }, new byte[] { 0 } }, TagWrites(GlobalDefine.ScanBoardRegisterTable.AllInOne7FFF));
            Assert.Equal(new byte[] { 0x11, 0x22 }, V4Reg(0x90, 4, 2));
            Assert.Equal(new byte[] { 0x33 }, V4Reg(0x91, 0, 1));
            // `ScanBoardMask` gets exactly one 16-byte write whose first byte is 0x09 and whose
            // other bytes are zero.
            Assert.Equal(new byte[] { 0x09 }.Concat(new byte[15]), TagWrites(GlobalDefine.ClrAdjRegisterTagAddr.ScanBoardMask).Single());
            Assert.Equal(new byte[] { 3, 0, 0, 128, 0, 0, 0, 128, 0, 64, 0, 3, 0, 0, 0, 0, 0, 128, 0, 64, 0, 3, 1, 0, 0, 64, 0, 128, 0, 64, 0 },
                TagWrites(GlobalDefine.ScanBoardRegisterTable.CalculateRunLines).Single());
            Assert.Equal(new byte[] { 1, 0 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.TH_19shu_80HzNomal, 0, 2));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF }, V4Reg(18, 0, 3));
            Assert.Equal(new byte[] { 0x00, 0xFF, 0x0F, 0x00, 0x07 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.brightnnessgain, 0, 5));
            Assert.Equal(new byte[] { 0x01 }, V4Reg(0x35, 0, 1));
            Assert.Equal(new byte[] { 0x0F, 0, 1 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.SendATAP, 0, 3));
            Assert.Equal(new byte[] { 0x05, 0, 0, 2, 3, 4, 0xFF }, V4Reg(GlobalDefine.ScanBoardRegisterTable.SendATAP, 16, 7));
            Assert.Equal(new byte[] { 1, 0 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.TempCalAlgSwitch, 0, 2));
            Assert.Equal(new byte[] { 7, 8, 9 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.TempCalValC1, 0, 3));
        }

        [Fact]
        public void OfflineConnectionsSendOneTlvPageWithTheSameWritesThenRefreshTheController()
        {
            // Over Ethernet the same send goes behind a simulated controller. The controller must
            // see one cabinet-state operation with value 1, and cabinet 0 must take the gamma from
            // `SendScanBoardParameters`.
            using (SimulatedController controller = SendAgainBehindController(() => v4.SendScanBord(), EquipmentConnectionMode.Ethernet))
            {
                Assert.Equal(new[] { 1 }, controller.CabinetStateOps);
                Assert.Equal(SendScanBoardParameters.Instance.GammaValue, controller.Cabinets[0].Gamma);
            }
        }

        [Fact]
        public void NcpSendsKeepTheBatchEvenOnline()
        {
            // With `isNCP` set, nothing reaches the device even though the mode is online. The
            // packages collect in `tlvBinPackage`, ending with the `ClrAdjParamToSpiFlash` tag,
            // and `isSaveFile` stays false.
            Assert.Equal(PackageResult.Normal, v4.SendScanBord(isNCP: true));

            Assert.Empty(Device.Writes);
            Assert.Equal((uint)GlobalDefine.ClrAdjRegisterTagAddr.ClrAdjParamToSpiFlash, v4.tlvBinPackage.Last().TagAddr);
            Assert.False(v4.isSaveFile);

            // A second NCP call adds its mode blocks, including tag 0xA0, to the same batch and
            // still writes nothing.
            Assert.Equal(PackageResult.Normal, v4.SetMutiModeData(isNCP: true));
            Assert.Contains(v4.tlvBinPackage, p => p.TagAddr == 0xA0);
            Assert.Empty(Device.Writes);
        }

        [Fact]
        public void CbbChipResetsTheScanBoardAroundTheSend()
        {
            // With CBB support on, `ScanBoardReset` gets 0x20 before the send and 0x00 after it,
            // and the chip's `RegisterBadPoint` must end false.
            ConstFunctionList.Instance.IsSupportScanCbb = true;

            v4.SendScanBord();

            Assert.Equal(new[] { new byte[] { 0x20 }, new byte[] { 0x00 } }, TagWrites(GlobalDefine.ScanBoardRegisterTable.ScanBoardReset));
            Assert.False(Chip.RegisterBadPoint);
        }

        [Fact]
        public void ModeSwitchSendsTheModeBlocksOnly()
        {
            // The mode switch writes the second 16 image bytes at offset 16 of tag 0xA0, plus 6
            // detection bytes, cabinet info and the chip package. It ends with the brightness
            // write and never touches fine gain or run lines.
            Assert.Equal(PackageResult.Normal, v4.SetMutiModeData());

            Assert.Equal(Image.Skip(16).Take(16), V4Reg(0xA0, 16, 16));
            Assert.Equal(new byte[] { 0, 0, 0, 1, 0, 0 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.DetectionAddress, 0, 6));
            Assert.Equal(Encoding.UTF8.GetBytes("Cab-1"), V4Reg(GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0, 5));
            Assert.Equal(new byte[] { 0x11, 0x22 }, V4Reg(0x90, 4, 2));
            Assert.Equal(new byte[] { 0xFF, 0x01 }, Device.Writes.Last().Data);
            Assert.Empty(TagWrites(GlobalDefine.ClrAdjRegisterTagAddr.FineGainAdjPara));
            Assert.Empty(TagWrites(GlobalDefine.ScanBoardRegisterTable.CalculateRunLines));
        }

        [Fact]
        public void FrequencySwitchSendsTheChipStepsOrFallsBackToTheModeSwitch()
        {
            // With frequency support, the send writes the three `AllInOne7FFF` steps, the chip
            // package and the low-gray register, but nothing to tag 0xA0.
            Assert.Equal(PackageResult.Normal, v4.SendFrequencyData());
            Assert.Equal(3, TagWrites(GlobalDefine.ScanBoardRegisterTable.AllInOne7FFF).Count);
            Assert.Equal(new byte[] { 0x11, 0x22 }, V4Reg(0x90, 4, 2));
            Assert.Equal(new byte[] { 1, 0 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.TH_19shu_80HzNomal, 0, 2));
            Assert.Empty(TagWrites(0xA0));

            // Without frequency support, the call falls back to the mode switch. Since the 7FFF
            // count stays at 3, that fallback adds no writes to that tag.
            Chip.ChipPlugin.IsSupportFrequency = false;
            Assert.Equal(PackageResult.Normal, v4.SendFrequencyData());
            Assert.Equal(Image.Skip(16).Take(16), V4Reg(0xA0, 16, 16));
            Assert.Equal(3, TagWrites(GlobalDefine.ScanBoardRegisterTable.AllInOne7FFF).Count);
        }

        [Theory]
        [InlineData(ModuleChipType.ICN2038S, 52)]
        [InlineData(ModuleChipType.ICND2038C, 56)]
        public void RecalculateReadsTheChipsLowGrayRegisterGroup(ModuleChipType chipType, int group)
        {
            // ICN2038S reads group 52 and ICND2038C reads group 56. Group 52 is zeroed first so
            // that only the chip's own group can supply the value.
            Card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType = (int)chipType;
            Card.ConstData.ChipRegisterGroups[52].Blue = 0;
            Card.ConstData.ChipRegisterGroups[group].Blue = 0x100;
            // With `Blue` at 0x100, the first low-gray write is expected to be {0, 0}. After
            // `Blue` changes to 1, `writes[2]` must be {1, 0}, and the refresh-rate register ends
            // at 0.
            v4.SendRecalculate();
            Card.ConstData.ChipRegisterGroups[group].Blue = 1;
            v4.SendRecalculate();

            Assert.Equal(new byte[] { 0 }, V4Reg(GlobalDefine.ScanBoardRegisterTable.ConfigurationRefreshRateParameter, 0, 1));
            List<byte[]> writes = TagWrites(GlobalDefine.ScanBoardRegisterTable.TH_19shu_80HzNomal);
            Assert.Equal(new byte[] { 0, 0 }, writes[0]);
            Assert.Equal(new byte[] { 1, 0 }, writes[2]);
        }

        [Fact]
        public void RecalculateForAnotherChipOnlyRefreshesTheRate()
        {
            // For a generic chip, recalculation must produce exactly one device write, and it goes
            // to `ConfigurationRefreshRateParameter`.
            Card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType = (int)ModuleChipType.Chip_Common;

            v4.SendRecalculate();

            Assert.Equal((uint)GlobalDefine.ScanBoardRegisterTable.ConfigurationRefreshRateParameter, Assert.Single(Device.Writes).Address);
        }
    }
}

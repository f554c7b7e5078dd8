/*
 * Checks the V3 full sends (SendScanBord, SetMutiModeData, SendFrequencyData,
 * SendScanBordSmartParam and SendParamBeforeDistribute) on a card prepared by FullSendTestCard.
 * Each test sets card, chip or switch state and runs one send. It then compares device memory with
 * the card's image bytes, the decode RAM table or chip blocks, or inspects Chip for the states and
 * flags the send set. Further tests cover the ECO controller path, NCP batching into binPackAge,
 * and stopping when the device is offline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ChipCommon.Enums;
using ChipCommon.Interfaces;
using Common.ImageQuality.CommonData;
using Common.Params;
using Common.Public.Enums;
using Newtonsoft.Json;
using Nova.PDLayer.Plugins.ChipCommon;
using PDLayer.Bin;
using ProtocalLibComomon;
using SI.ControllerMode;
using Stubs;
using Xunit;

namespace ScanBoardAccessor.Tests
{
    public class V3FullSendTests : FullSendTestCard
    {
        private readonly ProtocolLibV3Command v3 = new ProtocolLibV3Command();

        /// <summary>
        /// Image offsets match register offsets from 0x2000000, so ImageBytes(0x10, 0xF0) is what
        /// should appear at 0x2000010.
        /// </summary>
        private byte[] ImageBytes(int offset, int length)
        {
            return Image.Skip(offset).Take(length).ToArray();
        }

        /// <summary>
        /// Takes the last write to the address, so a later write to the same register in the same
        /// test wins.
        /// </summary>
        private byte[] LastWrite(uint address)
        {
            return Device.Writes.Last(w => w.Address == address).Data;
        }

        [Fact]
        public void SendScanBordWritesTheCardsDataPackageByPackage()
        {
            var property = Card.ConstData.CabinetConstructionInfo.PropertySet;
            property.FourthCorrectParameter.CorrectionThreshold.Enable = true;
            property.FourthCorrectParameter.CorrectionThreshold.TotalGrayScaleCofeR = 1f;
            property.FunctionFlagPropertySet.IsGalnoTix = true;
            property.FunctionFlagPropertySet.SwitchState = 2;
            property.FunctionFlagPropertySet.StartFan = 40;
            Chip.Blocks.Add(new Block() { RegisterAddr = 0x3001000, Data = new byte[] { 0x11, 0x22 } });
            // The four bytes pass through Zip on the card, and the original four bytes are
            // expected back at 0x2C000000.
            Card.TemperatureCalibrationInfoNew.Data = Zip(new byte[] { 1, 2, 3, 4 });
            Card.VarData.DisplayParam.BrightPercent = 50;

            Assert.Equal(PackageResult.Success, v3.SendScanBord());

            // Group bytes 0x10 to 0xFF come straight from the image, and the decode RAM table goes
            // to two addresses.
            Assert.Equal(ImageBytes(0x10, 0xF0), Device.Read(0x2000010, 0xF0));
            Assert.Equal(Decode.DecodeRamTable, Device.Read(0x21000000, 2));
            Assert.Equal(Decode.DecodeRamTable, Device.Read(0x12000000, 2));
            Assert.Equal(new byte[] { 4, 0xAA }, Device.Read(0xE000000, 2));
            Assert.Equal(new byte[] { 0x11, 0x22 }, Device.Read(0x3001000, 2));
            Assert.Equal(new byte[] { 0x00, 0x08, 0, 0 }, Device.Read(0x2000501, 4));
            Assert.Equal(new byte[] { 0x08 }, LastWrite(0x200018F));
            Assert.Equal(new byte[] { 80 }, LastWrite(0x200019E));
            Assert.Equal(new byte[] { 0x0F, 0x00, 0x01 }, Device.Read(0x3005000, 3));
            Assert.Equal(new byte[] { 0x05, 0, 0, 2, 3, 4, 0xFF }, Device.Read(0x3005010, 7));
            Assert.Equal(new byte[] { 2, 0, 3 }, Device.Read(0x24000000, 3));
            Assert.Equal(Encoding.UTF8.GetBytes("Cab-1"), Device.Read(0x6000200, 5));
            Assert.Equal(new byte[] { 5, 0, 0xFF, 0x01, 0xFF }, Device.Read(0x60003CA, 5));
            Assert.Equal(new byte[] { 0x85 }, Device.Read(0x60003DD, 1));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, Device.Read(0x2C000000, 4));
            // Brightness 50 gives the same 0x7F and 0xF0 bytes as SendNomalBright(50). The chip
            // receives only the FreqBefore state.
            Assert.Equal(new byte[] { 0x7F }, Device.Read(0x2000001, 1));
            Assert.Equal(new byte[] { 0xF0 }, Device.Read(0x20001E6, 1));
            Assert.Equal(new byte[] { 0x01 }, Device.Read(0x10000C6, 1));
            Assert.Equal(new[] { TransferState.FreqBefore }, Chip.States);

            ConstFunctionList.Instance.IsSupportNew22bit = true;
            // An extra image-quality entry for another mode name must not make the New22bit send
            // fail.
            Card.ChipListImageQuality.Add("{\"ModeName\":\"Other\",\"ModelCommonParam\":{\"GrayCoefficient\":2}}");
            Assert.Equal(PackageResult.Success, v3.SendScanBord());
        }

        [Fact]
        public void HighBitDepthTablesOfTheFullSendMatchSendGamma()
        {
            ConstFunctionList.Instance.IsSupportHighBitDepth = true;
            Card.ChipListImageQuality.Add("{\"ModeName\":\"Normal\",\"ModelCommonParam\":{\"GrayCoefficient\":2,\"GrayNumber\":3}}");
            v3.SendScanBord();
            byte[] fullSend = LastWrite(0x33500000);

            // The full send and SendGamma with the card's own gamma must build the same low-gray
            // table at 0x33500000.
            v3.SendGamma(Card.VarData.DisplayParam.Gamma.RGammaInfo.Value, true);
            Assert.Equal(fullSend, LastWrite(0x33500000));
        }

        [Fact]
        public void ColourGamutMatrixIsIdentityForOneGamutAndKeepsTheWhitePoint()
        {
            ColorGamut target = new ColorGamut() { RedX = 0.64, RedY = 0.33, GreenX = 0.30, GreenY = 0.60, BlueX = 0.15, BlueY = 0.06, WhiteX = 0.3127, WhiteY = 0.3290 };
            ColorGamut led = new ColorGamut() { RedX = 0.70, RedY = 0.29, GreenX = 0.17, GreenY = 0.73, BlueX = 0.13, BlueY = 0.05, WhiteX = 0.3127, WhiteY = 0.3290 };
            // The first send uses the target gamut as its own LED gamut; the second uses a
            // different LED gamut with the same white point.
            foreach (ColorGamut source in new[] { target, led })
            {
                Card.ChipListImageQuality = new List<string>() { JsonConvert.SerializeObject(new { ModeName = "Normal", ColorGamutInfo = new ColorGamutInfo() { TargetColorGamnut = target, LEDColorGamnut = source } }) };
                v3.SendScanBord();
            }

            // The first writes hold the identity matrix. The diagonal is 4 << 8 = 1024, and every
            // other coefficient is 0.
            byte[] low = Device.Writes.First(w => w.Address == 0x2000130).Data;
            byte[] high = Device.Writes.First(w => w.Address == 0x200017D).Data;
            Assert.Equal(new byte[10], low);
            Assert.Equal(new byte[] { 4, 0, 0, 0, 4, 0, 0, 0, 4 }, high);

            low = LastWrite(0x2000130);
            high = LastWrite(0x200017D);
            for (int row = 0; row < 3; row++)
            {
                // Coefficient i is (short)(low[i + 1] | high[i] << 8), with the low bytes offset
                // by one. Rows summing to about 1024 keep white unchanged, and a diagonal below
                // 1024 rules out the identity.
                int[] coef = Enumerable.Range(row * 3, 3).Select(i => (int)(short)(low[i + 1] | (high[i] << 8))).ToArray();
                Assert.InRange(coef.Sum(), 1022, 1026);
                Assert.True(coef[row] < 1024);
            }
        }

        [Fact]
        public void FixValueReplacesTheFrequencyFieldOfTheThermalTable()
        {
            v3.SendScanBord();
            // By default, the thermal table's frequency field holds 120 as two little-endian
            // bytes.
            Assert.Equal(new byte[] { 120, 0 }, Device.Read(0x45000201, 2));

            // SendFixVlaue takes effect on the next full send. 300.7 is cut to 300 = 0x012C, not
            // rounded.
            v3.SendFixVlaue(300.7f);
            v3.SendScanBord();
            Assert.Equal(new byte[] { 0x2C, 0x01 }, Device.Read(0x45000201, 2));
        }

        [Fact]
        public void EcoSendsOneBinPageWithTheSameWritesThenRefreshesTheController()
        {
            Chip.Blocks.Add(new Block() { RegisterAddr = 0x3001000, Data = new byte[] { 0x11, 0x22 } });
            using (SimulatedController controller = SendAgainBehindController(() => v3.SendScanBord(), EquipmentConnectionMode.ECO))
            {
                // The controller records one receiver-card update list, {2}, and its cabinet takes
                // the send's gamma value.
                Assert.Equal(new ulong[] { 2 }, Assert.Single(controller.ReceiverCardUpdates));
                Assert.Equal(SendScanBoardParameters.Instance.GammaValue, controller.Cabinets[0].Gamma);

                // With IsCustomGamma, the cabinet gamma already held by the controller (2.2) is
                // left as it is.
                Card.VarData.DisplayParam.Gamma.IsCustomGamma = true;
                controller.Cabinets[0].Gamma = 2.2f;
                Assert.Equal(PackageResult.Success, v3.SendScanBord());
                Assert.Equal(2.2f, controller.Cabinets[0].Gamma);
            }
        }

        [Fact]
        public void NcpSendsKeepTheBatchForTheCommandFile()
        {
            // With isNCP, nothing is written to the device. Packages collect in binPackAge, ending
            // with 0x10000C6 as a direct send does, and isSaveFile stays false.
            Assert.Equal(PackageResult.Success, v3.SendScanBord(isNCP: true));

            Assert.Empty(Device.Writes);
            Assert.Contains(v3.binPackAge, p => p.ScanboardAddr == 0x24000000);
            Assert.Equal(0x10000C6u, v3.binPackAge.Last().ScanboardAddr);
            Assert.False(v3.isSaveFile);

            // SetMutiModeData adds its packages to the same list, again without device writes.
            Assert.Equal(PackageResult.Success, v3.SetMutiModeData(isNCP: true));
            Assert.Contains(v3.binPackAge, p => p.ScanboardAddr == 0xE000000);
            Assert.Empty(Device.Writes);
        }

        [Fact]
        public void OfflineCardStopsTheSends()
        {
            // Each send answers ConnectionDialog while offline; the single recorded write is the
            // test frame sent while online.
            Device.IsOnline = false;

            Assert.Equal(PackageResult.ConnectionDialog, v3.SendScanBord());
            Device.IsOnline = true;
            Assert.Equal(PackageResult.Success, v3.SendTestFrame(7));
            Assert.Equal(new byte[] { 7 }, Device.Read(0x2000101, 1));
            Device.IsOnline = false;
            Assert.Equal(PackageResult.ConnectionDialog, v3.SetMutiModeData());
            Assert.Equal(PackageResult.ConnectionDialog, v3.SendFrequencyData());
            Assert.Equal(PackageResult.ConnectionDialog, v3.SendScanBordSmartParam(true));
            Assert.Single(Device.Writes);
        }

        [Fact]
        public void ModeSwitchSendsGroupDataAndRamWithTheXbitOverrideOnACopy()
        {
            // The X-bit override puts 18 at 0x2000025 and sets 0x200019C to the image's low three
            // bits plus 0x60.
            ON_OFF_State.Instance.IsXbitEN = true;

            Assert.Equal(PackageResult.Success, v3.SetMutiModeData());

            Assert.Equal(new byte[] { 18 }, Device.Read(0x2000025, 1));
            Assert.Equal(new byte[] { (byte)(Image[412] & 7 | 0x60) }, Device.Read(0x200019C, 1));
            Assert.Equal(ImageBytes(0x40, 0x80), Device.Read(0x2000040, 0x80));
            Assert.Equal(new byte[] { 4, 0xAA }, Device.Read(0xE000000, 2));
            Assert.Equal(Decode.DecodeRamTable, Device.Read(0x23000000, 2));
            // Image byte 37 (0x25) in the card's group data is still the original, so the override
            // was applied to a copy.
            Assert.Equal(Image[37], Card.ConstData.GroupDataList[0].Data[37]);
        }

        [Fact]
        public void FrequencySwitchOnAnOldVersionChipSendsTheRefreshRateData()
        {
            // On an old-version chip, the refresh-rate data goes to 0x3000800 and the block at
            // 0x3001000 is sent, while the block at 0x22000000 is skipped. The chip receives
            // FreqBefore twice.
            Card.ConstData.AutoAdjustRefreshRateData = new byte[] { 0x3C, 0x00, 0x78 };
            Chip.Blocks.Add(new Block() { RegisterAddr = 0x22000000, Data = new byte[] { 0x33 } });
            Chip.Blocks.Add(new Block() { RegisterAddr = 0x3001000, Data = new byte[] { 0x11 } });

            Assert.Equal(PackageResult.Success, v3.SendFrequencyData());

            Assert.Equal(new byte[] { 0x3C, 0x00, 0x78 }, Device.Read(0x3000800, 3));
            Assert.Equal(new byte[] { 0x11 }, Device.Read(0x3001000, 1));
            Assert.DoesNotContain(Device.Writes, w => w.Address == 0x22000000);
            Assert.Equal(new byte[] { 0x00 }, Device.Read(0x2000082, 1));
            Assert.Equal(new byte[] { 0x50 }, Device.Read(0x20001F9, 1));
            Assert.Equal(new byte[] { 0, 0 }, Device.Read(0x2000101, 2));
            Assert.Equal(new byte[1], Device.Read(0x2000139, 1));
            Assert.Equal(new byte[] { 0, 0, 0, 1, 0, 0, 1, 0, 1, 1, 0, 0 }, Device.Read(0x1B000000, 12));
            Assert.Equal(new[] { TransferState.FreqBefore, TransferState.FreqBefore }, Chip.States);

            // With high bit depth, the byte at 0x2000102, which SendLockTestFrame also sets, goes
            // to 0xFF and then back to 0x00, and the low-gray table is written once.
            ConstFunctionList.Instance.IsSupportHighBitDepth = true;
            int count = Device.Writes.Count;
            Assert.Equal(PackageResult.Success, v3.SendFrequencyData());
            Assert.Equal(new byte[][] { new byte[] { 0xFF }, new byte[] { 0x00 } }, Device.Writes.Skip(count).Where(w => w.Address == 0x2000102).Select(w => w.Data));
            Assert.Single(Device.Writes.Skip(count), w => w.Address == 0x33500000);
        }

        [Fact]
        public void FrequencySwitchOnAMultiChipSendsOeAndRamTables()
        {
            // MultiChipFreq_3 adds the OE table at 0x6000000, two RAM tables and the display data,
            // and leaves RegisterBadPoint false.
            Chip.ChipPlugin.VsFreqVersion = FreVerionEnum.MultiChipFreq_3;
            Card.ConstData.OETable = new byte[] { 0x0E, 0x01 };
            Card.Scanboard02Info.SendDataDisplay = new byte[] { 0xD1, 0xD2 };

            Assert.Equal(PackageResult.Success, v3.SendFrequencyData());

            Assert.Equal(new byte[] { 0x0E, 0x01 }, Device.Read(0x6000000, 2));
            Assert.Equal(new byte[] { 2, 0xAA }, Device.Read(0x1000000, 2));
            Assert.Equal(new byte[] { 5, 0xAA }, Device.Read(0xF000000, 2));
            Assert.Equal(new byte[] { 0xD1, 0xD2 }, Device.Read(0x2000800, 2));
            Assert.Equal(new byte[] { 0x05 }, Device.Read(0x2000082, 1));
            Assert.False(Chip.RegisterBadPoint);
        }

        [Fact]
        public void SmartParamSendPatchesTheDisplayDataAndSendsTheRam()
        {
            // With scan CBB support, the chip's address patch replaces display byte 0 (1 → 0x99)
            // before the write. RAM and group data follow, and 0x1000012 is not written.
            ConstFunctionList.Instance.IsSupportScanCbb = true;
            Chip.AddressPatches[0] = 0x99;
            Card.Scanboard02Info.SendDataDisplay = new byte[] { 1, 2, 3 };

            Assert.Equal(PackageResult.Success, v3.SendScanBordSmartParam(true));

            Assert.True(Chip.RegisterBadPoint);
            Assert.Equal(new byte[] { 0x99, 2, 3 }, Device.Read(0x2000800, 3));
            Assert.Equal(Decode.DecodeRamTable, Device.Read(0x22000000, 2));
            Assert.Equal(new byte[] { 4, 0xAA }, Device.Read(0xE000000, 2));
            Assert.Equal(ImageBytes(0x10, 0x10), Device.Read(0x2000010, 0x10));
            Assert.DoesNotContain(Device.Writes, w => w.Address == 0x1000012);

            // A chip plug-in without the CBB interface leaves the display data unpatched.
            Card.ChipList[0] = new ChipWithoutCbb();
            Card.Scanboard02Info.SendDataDisplay = new byte[] { 4, 5, 6 };
            Assert.Equal(PackageResult.Success, v3.SendScanBordSmartParam(true));
            Assert.Equal(new byte[] { 4, 5, 6 }, Device.Read(0x2000800, 3));
        }

        /// <summary>
        /// A chip plug-in without the CBB interface
        /// </summary>
        private class ChipWithoutCbb : IChipCommon
        {
            public List<object> CodeChipList { get; } = new List<object>();

            public int SelectIndex => 0;

            public ChipPluginInfo ChipPlugin { get; } = new ChipPluginInfo();

            public List<FrequencyDefault> FrequencyDefaults { get; } = new List<FrequencyDefault>();

            public double VsFreqVersion => 0;

            /// <summary>
            /// Does nothing, so this plug-in records no transfer states.
            /// </summary>
            public void InitParam(TransferState state)
            {
            }
        }

        [Fact]
        public void SmartParamSendWithoutSmartSettingWaitsInsteadOfSendingRam()
        {
            // Without smart setting, no RAM goes out; 0x1000012 is written instead, and
            // RegisterBadPoint stays null.
            Assert.Equal(PackageResult.Success, v3.SendScanBordSmartParam(false));

            Assert.DoesNotContain(Device.Writes, w => w.Address == 0xE000000 || w.Address == 0x21000000);
            Assert.Contains(Device.Writes, w => w.Address == 0x1000012);
            Assert.Null(Chip.RegisterBadPoint);
        }

        [Fact]
        public void ParamBeforeDistributeNeedsASmartSettingChip()
        {
            // The default chip is refused with PackageError and nothing is written. A
            // SimulatedSmartChipPlugin, by contrast, has its DistributeBlocks written.
            Assert.Equal(PackageResult.PackageError, v3.SendParamBeforeDistribute());
            Assert.Empty(Device.Writes);

            Card.ChipList[0] = new SimulatedSmartChipPlugin() { DistributeBlocks = { new Block() { RegisterAddr = 0x2000104, Data = new byte[] { 0x02 } } } };
            Assert.Equal(PackageResult.Success, v3.SendParamBeforeDistribute());
            Assert.Equal(new byte[] { 0x02 }, Device.Read(0x2000104, 1));
        }
    }
}

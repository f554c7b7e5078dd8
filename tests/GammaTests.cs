/*
 * Drives the V3 and V4 gamma senders against the simulated receiver card and decodes what lands in
 * device memory. Each test sets global feature switches, card capability fields or a selected
 * mode, then calls SendGamma or Set18BitGammaTable. It reads the tables back through Entries,
 * which rebuilds little-endian integers, or through XBitTable, which joins the split 16-bit
 * halves. The switches live in shared singletons, so Dispose puts each one back before the base
 * class clears the selected device list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ImageQuality.IC;
using Common.Params;
using Nova.DMLayer.Object;
using ProtocalLibComomon;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using TBSGamma;
using Xunit;
using Nova.DMLayer.Common.Data;

namespace ScanBoardAccessor.Tests
{
    public class GammaTests : TestCard
    {
        private readonly ProtocolLibV3Command v3 = new ProtocolLibV3Command();
        private readonly ProtocolLibV4Command v4 = new ProtocolLibV4Command();

        public override void Dispose()
        {
            // Each test in this class may turn on one of these switches. If one were left set, the
            // next test's SendGamma would take a different path.
            ConstFunctionList.Instance.IsSupportHighBitDepth = false;
            ConstFunctionList.Instance.IsSupport18BitV2 = false;
            ConstFunctionList.Instance.IsSupportNew22bit = false;
            ON_OFF_State.Instance.IsXbitEN = false;
            ON_OFF_State.Instance.Bit18Switch = false;
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Ethernet;
            // The static NewGammaParam fields are shared state too, and are put back to these
            // values after every test.
            NewGammaParam.gamma_comp = 0;
            NewGammaParam.data_path_bit_depth = 18;
            NewGammaParam.lowgray_set = 2;
            base.Dispose();
        }

        /// <summary>
        /// One selected mode carrying its image-quality settings, as the card stores them.
        /// </summary>
        private void SelectMode(int bitDepth, int grayCoefficient, int grayNumber)
        {
            // Card.Modes and the JSON must name the same mode. For example, SelectMode(16, 2, 3)
            // stores
            // {"ModeName":"M1","CollectHz":60,"ImageQualityConfig":{"SelectBitDepth":16},"ModelCommonParam":{"GrayCoefficient":2,"GrayNumber":3}}.
            Card.Modes = new List<string>() { "M1" };
            Card.ChipListImageQuality = new List<string>()
            {
                "{\"ModeName\":\"M1\",\"CollectHz\":60,\"ImageQualityConfig\":{\"SelectBitDepth\":" + bitDepth + "}," +
                "\"ModelCommonParam\":{\"GrayCoefficient\":" + grayCoefficient + ",\"GrayNumber\":" + grayNumber + "}}"
            };
        }

        /// <summary>
        /// Little-endian entries of size bytes each.
        /// </summary>
        private static uint[] Entries(byte[] data, int size)
        {
            // Expects data.Length to be a multiple of size, since the array holds data.Length /
            // size entries.
            uint[] entries = new uint[data.Length / size];
            for (int i = 0; i < data.Length; i++)
            {
                // Byte i goes into entry i / size at bit 8 * (i % size). With size 2, the bytes
                // 0x45, 0x23 become 0x2345.
                entries[i / size] |= (uint)data[i] << (8 * (i % size));
            }
            return entries;
        }

        /// <summary>
        /// The X-bit O (low 16 bits) and P (high 16 bits) tables joined back into 32-bit entries.
        /// </summary>
        private uint[] XBitTable()
        {
            // O and P each hold 256 16-bit entries (512 bytes), and P starts 0x800 above O.
            uint[] o = Entries(Device.Read(0x2A000000, 512), 2);
            uint[] p = Entries(Device.Read(0x2A000800, 512), 2);
            // The same tables are also expected at +0x200 and +0x400, so every copy must equal the
            // first before it is decoded.
            foreach (uint offset in new uint[] { 0x200, 0x400 })
            {
                Assert.Equal(Device.Read(0x2A000000, 512), Device.Read(0x2A000000 + offset, 512));
                Assert.Equal(Device.Read(0x2A000800, 512), Device.Read(0x2A000800 + offset, 512));
            }
            // Shift binds tighter than |, so each entry is low | (p << 16). For example, O =
            // 0xFFC0 and P = 0x003F give 0x3FFFC0.
            return o.Select((low, i) => low | p[i] << 16).ToArray();
        }

        [Fact]
        public void V3PlainTableFollowsTheGammaCurve()
        {
            Assert.Equal(PackageResult.Success, v3.SendGamma(2.0, true));

            // The plain V3 table is 256 16-bit entries at 0x5000000. With gamma 2.0, entry 64 is
            // (64/255)^2 × 65535 ≈ 0.0630 × 65535 ≈ 4128.
            uint[] table = Entries(Device.Read(0x5000000, 512), 2);
            Assert.Equal(0u, table[0]);
            Assert.Equal(0xFFFFu, table[255]);
            Assert.Equal(4128u, table[64]);
            for (int i = 1; i < 256; i++)
            {
                Assert.True(table[i] >= table[i - 1]);
            }
            Assert.True(table[128] > table[64]);
            // The 0x14 byte at 0x2000000 must be the last write, coming after the table. The card
            // also keeps the sent gamma and the same table in its blue entry.
            Assert.Equal(new byte[] { 0x14 }, Device.Read(0x2000000, 1));
            Assert.Equal(0x2000000u, Device.Writes.Last().Address);
            Assert.Equal(2.0f, Card.VarData.DisplayParam.Gamma.RGammaInfo.Value);
            Assert.Equal(table, Card.VarData.DisplayParam.Gamma.BGammaInfo.GammaTable);
        }

        [Fact]
        public void GrayDepthHighValidAndLuminanceRatioShapeTheTable()
        {
            // With a 14-bit gray depth and MaxGamma 0x3FFF, the top entry is 0x3FFF shifted left
            // by two, 0xFFFC. IsHighValid also clears the two low bits of every entry.
            Card.ConstData.CapabilityParam.GrayDepth = 14;
            Card.ConstData.CapabilityParam.MaxGamma = 0x3FFF;
            Card.ConstData.CapabilityParam.IsHighValid = true;
            v3.SendGamma(2.2, true);
            uint[] high = Entries(Device.Read(0x5000000, 512), 2);
            Assert.Equal(0xFFFCu, high[255]);
            Assert.All(high, x => Assert.Equal(0u, x & 3));

            // Without IsHighValid the top still reads 0xFFFC, but at least one entry has nonzero
            // low bits.
            Card.ConstData.CapabilityParam.IsHighValid = false;
            v3.SendGamma(2.2, true);
            uint[] full = Entries(Device.Read(0x5000000, 512), 2);
            Assert.Equal(0xFFFCu, full[255]);
            Assert.Contains(full, x => (x & 3) != 0);

            // GammaLumRatio scales the top entry: 65535 × 0.75 = 49151.25, stored as 49151.
            Card.ConstData.CapabilityParam.GrayDepth = 16;
            Card.ConstData.CapabilityParam.MaxGamma = 0xFFFF;
            Card.VarData.DisplayParam.GammaLumRatio = 0.75f;
            v3.SendGamma(2.2, true);
            Assert.Equal(49151u, Entries(Device.Read(0x5000000, 512), 2)[255]);
        }

        [Fact]
        public void V3EighteenBitV2PathWidensTheGrayDepthByTwoBits()
        {
            // Both switches together select the 18-bit V2 path. The test expects 14 + 2 = 16 at
            // 0x2000025.
            ON_OFF_State.Instance.Bit18Switch = true;
            ConstFunctionList.Instance.IsSupport18BitV2 = true;
            Card.ConstData.CapabilityParam.GrayDepth = 14;
            Card.ConstData.CapabilityParam.MaxGamma = 0x3FFF;

            Assert.Equal(PackageResult.Success, v3.SendGamma(2.8, true));

            Assert.Equal(new byte[] { 16 }, Device.Read(0x2000025, 1));
            uint[] table = Entries(Device.Read(0x5000000, 512), 2);
            // Entry 128 follows (128/255)^2.8 ≈ 0.1452 of full scale, about 9513. The top stays
            // 0xFFFC, as in the 14-bit case.
            Assert.Equal(new uint[] { 0, 0xFFFC, 9513 }, new[] { table[0], table[255], table[128] });
            // The same 512-byte table is written three times, 0x200 bytes apart.
            Assert.Equal(Device.Read(0x5000000, 512), Device.Read(0x5000200, 512));
            Assert.Equal(Device.Read(0x5000000, 512), Device.Read(0x5000400, 512));
            Assert.Equal(new byte[] { 0x1C }, Device.Read(0x2000000, 1));
        }

        [Fact]
        public void V3XBitPathSends22BitTablesAsOAndPHalves()
        {
            ON_OFF_State.Instance.IsXbitEN = true;
            // Only the mode list is set here, without the image-quality JSON that SelectMode adds.
            Card.Modes = new List<string>() { "M1" };

            Assert.Equal(PackageResult.Success, v3.SendGamma(2.8, true));

            uint[] table = XBitTable();
            // The top entry 0x3FFFC0 splits into O = 0xFFC0 and P = 0x003F. Entry 255 sits at byte
            // 0x1FE of each table, which is why the little-endian reads are at 0x2A0001FE and
            // 0x2A0009FE.
            Assert.Equal(0x3FFFC0u, table[255]);
            Assert.Equal(new byte[] { 0xC0, 0xFF }, Device.Read(0x2A0001FE, 2));
            Assert.Equal(new byte[] { 0x3F, 0x00 }, Device.Read(0x2A0009FE, 2));
            Assert.Equal(table, Card.VarData.DisplayParam.Gamma.GGammaInfo.GammaTable);
            Assert.Equal(new byte[] { 0x1C }, Device.Read(0x2000000, 1));
        }

        [Fact]
        public void V3XBitPlusTableUsesTheRequestedGammaAndTheModeLowGraySettings()
        {
            ON_OFF_State.Instance.IsXbitEN = true;
            ConstFunctionList.Instance.IsSupportNew22bit = true;
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.ECO;
            SelectMode(16, 2, 3);
            // The card holds 2.2 but 2.8 is requested. Entry 128 = 9514 follows the 2.8 curve, and
            // afterwards the stored value is 2.8.
            Card.VarData.DisplayParam.Gamma.RGammaInfo.Value = 2.2f;

            Assert.Equal(PackageResult.Success, v3.SendGamma(2.8, true));

            uint[] table = XBitTable();
            Assert.Equal(9514u, table[128]);
            Assert.Equal(0xFFFFu, table[255]);
            // A plain 2.8 curve gives 0 for the first entries, since (4/255)^2.8 × 65535 ≈ 0.6.
            // The rising low end 0, 1, 2, 3, 3 therefore comes from the mode's low-gray settings.
            Assert.Equal(new uint[] { 0, 1, 2, 3, 3 }, table.Take(5));
            Assert.Equal(new byte[] { 0x1C }, Device.Read(0x2000000, 1));
            Assert.Equal(2.8f, Card.VarData.DisplayParam.Gamma.RGammaInfo.Value);
        }

        [Fact]
        public void V3HighBitDepthSendsFifteen24BitTables()
        {
            ConstFunctionList.Instance.IsSupportHighBitDepth = true;
            // SelectMode(18, 2, 3) selects an 18-bit mode with GrayCoefficient 2 and GrayNumber 3.
            SelectMode(18, 2, 3);

            Assert.Equal(PackageResult.Success, v3.SendGamma(2.8, true));

            // The 8-bit tables have 256 32-bit entries (1024 bytes), and the 10-bit ones have 1024
            // entries (4096 bytes).
            uint[] lowGray8 = Entries(Device.Read(0x33500000, 1024), 4);
            uint[] full8 = Entries(Device.Read(0x33000000, 1024), 4);
            uint[] full10 = Entries(Device.Read(0x33100000, 4096), 4);
            uint[] slope10 = Entries(Device.Read(0x33200000, 4096), 4);
            // Full-scale entries read 0xFFFF0000. Low-gray entries carry their value shifted left
            // by 8: 0, 0x100, 0x200, 0x300, and 7131 << 8 at the top.
            Assert.Equal(0xFFFF0000u, full8[255]);
            Assert.Equal(0xFFFF0000u, full10[1023]);
            Assert.Equal(7131u << 8, lowGray8[255]);
            Assert.Equal(new uint[] { 0, 1 << 8, 2 << 8, 3 << 8 }, lowGray8.Take(4));
            // The first slope entry is the difference between the first two 10-bit full entries.
            Assert.Equal(full10[1] - full10[0], slope10[0]);
            Assert.Equal(Entries(Device.Read(0x33600000, 4096), 4)[1023], lowGray8[255]);
            // Each 8-bit table repeats 0x800 bytes higher and each 10-bit table 0x2000 bytes
            // higher. In total, fifteen writes land in the 0x33xxxxxx range.
            foreach (uint address in new uint[] { 0x33500000, 0x33000000 })
            {
                Assert.Equal(Device.Read(address, 1024), Device.Read(address + 0x800, 1024));
            }
            foreach (uint address in new uint[] { 0x33600000, 0x33100000, 0x33200000 })
            {
                Assert.Equal(Device.Read(address, 4096), Device.Read(address + 0x2000, 4096));
            }
            Assert.Equal(15, Device.Writes.Count(w => w.Address >> 24 == 0x33));
        }

        [Fact]
        public void GammaErrorAnswers()
        {
            // With the second argument false, both versions refuse before writing anything and
            // leave the card's 2.8 gamma untouched.
            Assert.Equal(PackageResult.UnsupportInCabinetSetGammaZero, v3.SendGamma(2.2, false));
            Assert.Equal(PackageResult.UnsupportInCabinetSetGammaZero, v4.SendGamma(2.2, false));
            Assert.Empty(Device.Writes);
            Assert.Equal(2.8f, Card.VarData.DisplayParam.Gamma.RGammaInfo.Value);

            // With no card in CommonConstValue, the two versions give different answers, and
            // neither writes. The next test's TestCard constructor sets the card again.
            CommonConstValue.Instance.ReceiverCardInstance = null;
            Assert.Equal(PackageResult.PackageError, v3.SendGamma(2.2, true));
            Assert.Equal(PackageResult.ParameterException, v4.SendGamma(2.2, true));
            Assert.Empty(Device.Writes);
        }

        [Fact]
        public void V4SendsNineTablesThenConfigAndFreqGamma()
        {
            Assert.Equal(PackageResult.Success, v4.SendGamma(2.35, true));

            // The three colour tags hold 256 32-bit entries topping at 0x3FFFC. The scan-board red
            // tables hold 512 and 1024 entries topping at 0xFFFF.
            foreach (int tag in new[] { GlobalDefine.ClrAdjRegisterTagAddr.GammaTableGreen, GlobalDefine.ClrAdjRegisterTagAddr.GammaTableBlue, GlobalDefine.ClrAdjRegisterTagAddr.GammaTableRed })
            {
                Assert.Equal(0x3FFFCu, Entries(Device.ReadTag((uint)tag, 0, 1024), 4)[255]);
            }
            Assert.Equal(0xFFFFu, Entries(Device.ReadTag(GlobalDefine.ScanBoardRegisterTable.GammaTableRed, 0, 2048), 4)[511]);
            Assert.Equal(0xFFFFu, Entries(Device.ReadTag(GlobalDefine.ScanBoardRegisterTable.GammaTableRedHigh, 0, 4096), 4)[1023]);
            // The write sizes show three tables each of 1024, 2048 and 4096 bytes, in that order.
            // These are followed by the 2-byte config register value 00 03 and then the 1-byte
            // Freq_Gamma value.
            Assert.Equal(new[] { 1024, 1024, 1024, 2048, 2048, 2048, 4096, 4096, 4096, 2, 1 }, Device.Writes.Select(w => w.Data.Length));
            Assert.Equal(new byte[] { 0x00, 0x03 }, Device.ReadTag(GlobalDefine.ScanBoardRegisterTable.CurrentConfigWriteRegister, 0, 2));
            Assert.Equal(new byte[] { 0x57 }, Device.ReadTag(GlobalDefine.ScanBoardRegisterTable.Freq_Gamma, 0, 1));
        }

        [Fact]
        public void V4SendsTheCardsCustomGammaInsteadOfTheComputedOne()
        {
            // With IsCustomGamma, the card's red table {1, 0x100} is sent instead of a computed
            // curve. Each entry is shifted left by two (1 → 4, 0x100 → 0x400) and written as a
            // 4-byte little-endian word.
            Card.VarData.DisplayParam.Gamma.IsCustomGamma = true;
            Card.VarData.DisplayParam.Gamma.RGammaInfo.GammaTable = new uint[] { 1, 0x100 };

            v4.SendGamma(2.2, true);

            Assert.Equal(new byte[] { 4, 0, 0, 0, 0, 4, 0, 0 }, Device.ReadTag(GlobalDefine.ClrAdjRegisterTagAddr.GammaTableBlue, 0, 8));
            // The first group shrinks to 2 × 4 = 8 bytes, while the following group keeps its 2048
            // bytes.
            Assert.Equal(8, Device.Writes[1].Data.Length);
            Assert.Equal(2048, Device.Writes[3].Data.Length);
        }

        [Fact]
        public void EighteenBitTablesGoToTheirSlots()
        {
            byte[] low = { 1, 2, 3, 4 }, high = { 5, 6, 7, 8 };
            // Tuple items that are null or empty produce no write, so only four of the six items
            // reach memory.
            Assert.Equal(PackageResult.Success, v3.Set18BitGammaTable(Tuple.Create(low, (byte[])null, low, high, high, new byte[0])));
            Assert.Equal(new uint[] { 0x2A000000, 0x2A000400, 0x2A000800, 0x2A000A00 }, Device.Writes.Select(w => w.Address));
            Assert.Equal(high, Device.Read(0x2A000A00, 4));
            // A null tuple fails with PackageError.
            Assert.Equal(PackageResult.PackageError, v3.Set18BitGammaTable(null));

            Device.Writes.Clear();
            // V4 interleaves low and high data in two-byte pairs. Low {1,2,3,4} and high {5,6,7,8}
            // give 1,2,5,6,3,4,7,8 at VarietyFreqAllpassL.
            v4.Set18BitGammaTable(Tuple.Create(low, low, low, high, high, high));
            Assert.Equal(new byte[] { 1, 2, 5, 6, 3, 4, 7, 8 }, Device.ReadTag(GlobalDefine.ScanBoardRegisterTable.VarietyFreqAllpassL, 0, 8));
            // A null item in V4 fails with ParameterException.
            Assert.Equal(PackageResult.ParameterException, v4.Set18BitGammaTable(Tuple.Create(low, low, low, high, high, (byte[])null)));
        }
    }
}

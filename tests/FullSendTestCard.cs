using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Common.Params;
using Nova.DMLayer.Common;
using Nova.DMLayer.Object.ModuleFlash;
using Nova.DMLayer.Object.ScanBoard;
using ProtocalLibComomon;
using ScanBoardAccessor.CommonMode;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Stubs;
using Xunit;

namespace ScanBoardAccessor.Tests
{
    /// <summary>
    /// A card configured as the display-configuration program leaves it before a full send:
    /// a chip plug-in with a decode chip, a 512-byte group image, RAM tables, chip register
    /// groups, modules on two data groups and flash records. Dispose resets the global flags.
    /// </summary>
    public abstract class FullSendTestCard : TestCard
    {
        protected readonly SimulatedChipPlugin Chip;
        /// <summary>
        /// The decode chip gives back these two bytes whatever RAM table it is handed, so data that
        /// went through decoding can be recognised by them.
        /// </summary>
        protected readonly SimulatedDecodeChip Decode = new SimulatedDecodeChip() { DecodeRamTable = new byte[] { 0xDE, 0xC0 } };
        protected readonly byte[] Image = new byte[512];

        /// <summary>
        /// RAM table number and address, the addresses the V3 frequency switch uses for 2, 4, 5
        /// </summary>
        protected static readonly Dictionary<int, uint> RamAddresses = new Dictionary<int, uint>()
        {
            { 2, 0x1000000 }, { 3, 0x21000000 }, { 4, 0xE000000 }, { 5, 0xF000000 }, { 9, 0x22000000 }, { 15, 0x23000000 }, { 21, 0x12000000 }
        };

        protected FullSendTestCard(SimulatedChipPlugin chip = null)
        {
            Chip = chip ?? new SimulatedChipPlugin();
            // The decode chip goes into the plug-in's code-chip list and the plug-in into the
            // card's chip list, alongside one mode named Normal.
            Chip.CodeChipList.Add(Decode);
            Card.ChipList.Add(Chip);
            Card.Modes.Add("Normal");
            for (int i = 0; i < Image.Length; i++)
            {
                // Each byte is i*7 cut to a byte, for example 0, 7, 14, and at i = 37, 259 becomes
                // 3. Neighbouring bytes differ, so shifted or misplaced bytes show up in the
                // written data.
                Image[i] = (byte)(i * 7);
            }
            Card.ConstData.GroupDataList[0].Data = Image;
            foreach (KeyValuePair<int, uint> ram in RamAddresses)
            {
                // Each table's data is its number followed by 0xAA, for example table 9 holds 09
                // AA, so every write shows which table it came from.
                Card.ConstData.RamTables.Add(new RamTable() { Number = ram.Key, Address = ram.Value, Data = new byte[] { (byte)ram.Key, 0xAA } });
            }
            for (int i = 0; i < 60; i++)
            {
                // Sixty register groups: group i has Red i, Green 0x100+i and Blue 0, so group 5
                // is 5, 0x105, 0.
                Card.ConstData.ChipRegisterGroups.Add(new ChipRegisterGroup() { Red = i, Green = 0x100 + i, Blue = 0 });
            }
            // Three 128 by 64 ICN2038S modules: two on data group 3 stacked at y 0 and y 64, and
            // one on data group 0 at x 128.
            Card.ConstData.CabinetConstructionInfo.ModuleInfos = new List<ModuleInfo>()
            {
                new ModuleInfo() { DriverChipType = (int)ModuleChipType.ICN2038S, DataGroup = 3, Width = 128, Height = 64 },
                new ModuleInfo() { DriverChipType = (int)ModuleChipType.ICN2038S, DataGroup = 0, X = 128, Width = 128, Height = 64 },
                new ModuleInfo() { DriverChipType = (int)ModuleChipType.ICN2038S, DataGroup = 3, Y = 64, Width = 128, Height = 64 }
            };
            Card.ConstData.ModuleFlashInfo.TopOInfoValidL = 0x0F;
            // Two flash records: one with bus index 0xFF on data group 0, and one on bus 0 with
            // flash present, covering data groups 3 and 4.
            Card.ConstData.ModuleFlashInfo.FlashMessages = new List<FlashMessageInfo>()
            {
                new FlashMessageInfo() { FlashX = 1, BusIndex = 0xFF, NumOnThisBus = 1, AllDataGroups = new List<int>() { 0 } },
                new FlashMessageInfo() { FlashX = 0, BusIndex = 0, FlashExist = true, NumOnThisBus = 2, AllDataGroups = new List<int>() { 3, 4 } }
            };
            Card.NcpSpace.CabinetText = "Cab-1";
        }

        /// <summary>
        /// One zip entry holding the given bytes
        /// </summary>
        protected static byte[] Zip(byte[] content)
        {
            // The archive is opened with leaveOpen true and disposed before ToArray. This writes
            // the zip's central directory into the stream first; reading the stream inside that
            // using would give an incomplete archive.
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                using (Stream entry = archive.CreateEntry("table.bin").Open())
                {
                    entry.Write(content, 0, content.Length);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Sends once to the selected card, then again to a card behind a controller stand-in on
        /// the given connection, and checks that both cards received the same writes in order.
        /// The caller disposes the returned controller.
        /// </summary>
        protected SimulatedController SendAgainBehindController(Func<PackageResult> send, EquipmentConnectionMode mode)
        {
            // The first send goes to Device in whatever connection mode is already set, and its
            // writes are recorded as text for comparison.
            send();
            List<string> first = FormatWrites(Device);
            SimulatedController controller = new SimulatedController(new ulong[] { 2 }, 2.2f, 1920, 1080);
            SimulatedReceiverCard device = new SimulatedReceiverCard() { Id = 2, IpAddress = controller.Address };
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>() { device };
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = mode;
            // Only the second send's result is checked. After it, both cards must hold the same
            // address, offset and data, in the same order.
            Assert.Equal(PackageResult.Success, send());
            Assert.Equal(first, FormatWrites(device));
            return controller;
        }

        private static List<string> FormatWrites(SimulatedReceiverCard device)
        {
            // Each write becomes its address in hex, its offset and its data as a hex string. For
            // example, address 0x1000000 at offset 0 with bytes 02 AA gives 1000000+0:02AA.
            return device.Writes.Select(w => string.Format("{0:X}+{1}:{2}", w.Address, w.Offset, Convert.ToHexString(w.Data))).ToList();
        }

        public override void Dispose()
        {
            ConstFunctionList.Instance.IsSupportScanCbb = false;
            ConstFunctionList.Instance.IsSupportScanP615 = false;
            ConstFunctionList.Instance.IsSupportHighBitDepth = false;
            ConstFunctionList.Instance.IsSupportNew22bit = false;
            ON_OFF_State.Instance.IsXbitEN = false;
            ConstValue.IsFirstSendBigTable = true;
            ConstValue.TempCalibrationData = null;
            ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList.Clear();
            ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList.Clear();
            // Restores Unspecified here, whereas ControllerTests restores Ethernet.
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Unspecified;
            base.Dispose();
        }
    }
}

/*
 * Builds scan-board parameter packages for the shared receiver card and either sends each one at
 * once or gathers them into a single binary bundle. Every write goes through GetPackage, which
 * wraps bytes with a tag, offset and timing values, and then through SendPackage. SendPackage
 * checks the shared isSaveFile flag and, when it is set ("bundle mode"), appends to tlvBinPackage
 * instead of sending. SendScanBord, SetMutiModeData and SendFrequencyData set that flag from the
 * connection mode (and isNCP), clear the list and run a fixed order of register writes. They then
 * log the list with SaveCommand and, in bundle mode, pack it with BinOperate, send it and reset
 * the flag. All data comes from the card singleton, so its selected chip mode and display
 * parameters must be in place before any call.
 */
using System;
using System.Threading;
using System.Linq;
using SI.ControllerMode.Equipment;
using Commom.Helper;
using Nova.DMLayer.Common;
using Nova.DMLayer.Object.ScanBoard;
using Nova.SILayer.HardwareWrapper;
using Nova.SILayer.InternalObject;
using ScanBoardAccessor.Opration;
using ChipCommon.Interfaces;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Common.ImageQuality.CommonData;
using Common.Log;
using Common.SmartSetting.CommonData;
using Common.Params;
using Common.Public.Enums;
using Nova.DMLayer.Object.DisplayParam;
using Nova.DMLayer.Object.ChipManager;
using Nova.DMLayer.Object.TemperatureCalibration;
using Nova.SampleFrameWork.Utilities;
using ProtocalLibComomon;
using Newtonsoft.Json;
using FourthGenProtocolLib;
using Singleton;
using Nova.DMLayer.Common.Data;
using SI.ControllerNetworkLayer;
using ControllerLib;
using Nova.SampleFrameWork.Common;
using System.Text;

namespace ScanBoardAccessor
{
    public partial class ProtocolLibV4Command : IParamCommand
    {
        /// <summary>
        /// Offset given to most short register writes here, such as brightness, test-frame bytes
        /// and the 0x00,0x03 write to CurrentConfigWriteRegister.
        /// </summary>
        private const int offsetConst = -1;
        /// <summary>
        /// Offset 0, used for table and block writes such as gamma tables, DCLK RAM, the 0xA0 block
        /// and the packed bin bundle.
        /// </summary>
        private const int withoffsetConst = 0;
        /// <summary>
        /// Carries every direct send and bin bundle from this class; reads go through
        /// SendScanBoardParameters.Instance.Accessor instead.
        /// </summary>
        public DataAccessor dataAccessor = new DataAccessor();
        /// <summary>
        /// Packages queued while isSaveFile is true. Cleared when each full-configuration method
        /// starts, filled by SendPackage, dumped by SaveCommand and packed by
        /// BinOperate.GetTlvBinPage. Nothing clears it after sending, so it holds the last run
        /// until the next one starts.
        /// </summary>
        public List<PackageRequestV4> tlvBinPackage = new List<PackageRequestV4>();
        /// <summary>
        /// Reads the card singleton on every access, so each method sees whatever card is current
        /// at call time. It can be null; SendGamma, Set22BBitStatus and SendMonitor test for that,
        /// while most other methods dereference it directly.
        /// </summary>
        public ReceiverCard card { get { return Nova.DMLayer.Object.CommonConstValue.Instance.ReceiverCardInstance; } }
        /// <summary>
        /// Mode switch read by SendPackage: true queues packages, false sends them. The
        /// full-configuration methods set it on entry and leave it false on every return that is
        /// not caused by an exception.
        /// </summary>
        public bool isSaveFile = false;
        /// <summary>
        /// Read from the SaveCommand app setting on each access; a missing key or a value
        /// Boolean.Parse rejects lands in the catch and gives false, so logging is on only when the
        /// setting parses as true, for example "true" or "True".
        /// </summary>
        public bool IsSaveCMD
        {
            get
            {
                try
                {
                    return Boolean.Parse(ConfigurationManager.AppSettings["SaveCommand"].ToString());
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Folder for the command logs written by SaveCommand.
        /// </summary>
        public string CommandFile
        {
            get
            {
                return ConstPathValue.CMDFilePath;
            }
        }
        /// <summary>
        /// Longest data, in bytes, that SaveCommand prints as hex; read from the CommandDataLength
        /// setting on each access, and 256 when the key is missing or not an integer.
        /// </summary>
        public int CommandDataLength
        {
            get
            {
                try
                {
                    return int.Parse(ConfigurationManager.AppSettings["CommandDataLength"].ToString());
                }
                catch (Exception)
                {
                    return 256;
                }
            }
        }

        /// <summary>
        /// Records the percentage on the card, so a later SendRealBright sends the same level, then
        /// writes the scaled value to the public device with a 2000 ms client timeout.
        /// </summary>
        public PackageResult SendNomalBright(float brightPercent, bool isSendData = true)
        {
            SetCardBrightness(brightPercent);

            // Scales 0–100 to 0–1023 and drops the fraction through the uint cast: 50% gives
            // 511.5, kept as 511 and sent low byte first as 0xFF, 0x01. Only the low 16 bits are
            // packed, so levels above 100% lose anything past bit 15.
            float brightness = (uint)((brightPercent) * 1023 / 100d);

            return SendPackage(
                this.GetPackage(new byte[] { (byte)((uint)brightness & 0xff), (byte)(((uint)brightness >> 8) & 0xff) }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.AllPassAdjPara, offsetConst), true, null, false, 2000);
        }

        /// <summary>
        /// Without a card it returns ParameterException; with inCabinet false nothing is sent and
        /// UnsupportInCabinetSetGammaZero comes back. Otherwise the value is stored on the card and
        /// SendGammaInfo writes all nine gamma tables plus the gamma byte, each with a 2000 ms
        /// client timeout.
        /// </summary>
        public PackageResult SendGamma(double gamma, bool inCabinet)
        {
            if (card == null)
            {
                return PackageResult.ParameterException;
            }

            if (inCabinet)
            {
                SetCardGammaValue(gamma);

                return SendGammaInfo(gamma, true, null, false, 2000);
            }
            else
            {
                return PackageResult.UnsupportInCabinetSetGammaZero;
            }
        }

        /// <summary>
        /// Writes caller bytes to any caller tag with offsetConst and a short 20 ms client timeout;
        /// neither data nor tag is checked here.
        /// </summary>
        public PackageResult SendSmartColorEn(byte[] data, uint tag)
        {
            return SendPackage(
                this.GetPackage(data, tag, offsetConst), true, null, false, 20);
        }

        /// <summary>
        /// Writes the byte to DbType for the public device; SendNomalTestFrame writes 0 to the same
        /// register.
        /// </summary>
        public PackageResult SendTestFrame(byte testValue)
        {
            return SendPackage(
                this.GetPackage(new byte[] { testValue }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.DbType, offsetConst), true, null, false, 2000);
        }

        /// <summary>
        /// Sends caller data to EngineerScreenOverview with a 2000 ms client timeout.
        /// </summary>
        public PackageResult SendSmartDrawPoint(byte[] data)
        {
            return SendPackage(
               this.GetPackage(data, (uint)GlobalDefine.ClrAdjRegisterTagAddr.EngineerScreenOverview, offsetConst), true, null, false, 2000);
        }

        /// <summary>
        /// Same write with isPublicD false, so the target comes from listEquip or isBroad. A call
        /// with one byte binds to the overload above, because C# prefers the candidate that needs
        /// no default arguments; this one is chosen only when a second argument is given.
        /// </summary>
        public PackageResult SendTestFrame(byte testValue, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(
                this.GetPackage(new byte[] { testValue }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.DbType, offsetConst), false, listEquip, isBroad, 2000);
        }

        /// <summary>
        /// Writes 0 to DbType; a call with no arguments binds here rather than to the overload
        /// below, whose parameters are all optional.
        /// </summary>
        public PackageResult SendNomalTestFrame()
        {
            return SendPackage(
                this.GetPackage(new byte[] { 0 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.DbType, offsetConst), true, null, false, 2000);
        }

        public PackageResult SendNomalTestFrame(List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(
                this.GetPackage(new byte[] { 0 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.DbType, offsetConst), false, listEquip, isBroad, 2000);
        }

        /// <summary>
        /// Writes 0x01 for true and 0x00 for false to the Priority register; the branches differ
        /// only in that byte.
        /// </summary>
        public PackageResult SendBlackTestFrame(bool isBlack)
        {
            if (isBlack)
            {
                return SendPackage(
                this.GetPackage(new byte[] { 0x01 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.Priority, offsetConst), true, null, false, 2000);
            }
            else
            {
                return SendPackage(
                this.GetPackage(new byte[] { 0x00 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.Priority, offsetConst), true, null, false, 2000);
            }
        }

        /// <summary>
        /// Same pattern on FaultDetectionSwitch: 0x01 when isLock, 0x00 otherwise.
        /// </summary>
        public PackageResult SendLockTestFrame(bool isLock)
        {
            if (isLock)
            {
                return SendPackage(
                this.GetPackage(new byte[] { 0x01 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.FaultDetectionSwitch, offsetConst), true, null, false, 2000);
            }
            else
            {
                return SendPackage(
                this.GetPackage(new byte[] { 0x00 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.FaultDetectionSwitch, offsetConst), true, null, false, 2000);
            }
        }

        /// <summary>
        /// Sends nothing and reports UnDefined.
        /// </summary>
        public PackageResult SetScancbbRGBCode(byte data)
        {
            return PackageResult.UnDefined;
        }
        /// <summary>
        /// Writes the frequency divided by 8 as a three-byte little-endian value to
        /// SpreadSpectrumFrequency at offset 269.
        /// </summary>
        public PackageResult SendFrequency(int frequency)
        {
            byte[] freBytes = new byte[3];

            // Math.Round with no mode rounds halves to even: 1000 gives 125 (sent as 0x7D, 0x00,
            // 0x00), 100 gives 12.5 and becomes 12, and 108 gives 13.5 and becomes 14. Only three
            // bytes are kept, so results at or above 2^24 lose their top byte.
            int targetFrequency = (int)Math.Round(frequency / 8d, 0);

            // BitConverter follows machine byte order; on the little-endian machines .NET usually
            // runs on, index 0 is the lowest byte.
            byte[] freqByte = BitConverter.GetBytes(targetFrequency);

            freBytes[0] = freqByte[0];
            freBytes[1] = freqByte[1];
            freBytes[2] = freqByte[2];

            if (freBytes != null && freBytes.Length > 0)
                return this.SendPackage(this.GetPackage(freBytes, (uint)GlobalDefine.ClrAdjRegisterTagAddr.SpreadSpectrumFrequency, 269), true, null, false, 2000);
            else
                return PackageResult.ParameterException;
        }

        /// <summary>
        /// Writes the full scan-board configuration in a fixed order. Online without isNCP, each
        /// package goes out as soon as it is built; otherwise packages queue in tlvBinPackage. With
        /// isNCP they are only logged, stay in the list and Normal is returned. In bundle mode they
        /// are packed into one package at tag 0 and sent, followed by a cabinet state update and,
        /// unless a custom gamma is set, a controller gamma update.
        /// </summary>
        public PackageResult SendScanBord(bool isNCP = false, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            //在线修改 下TAG无法存储为文件 否则上位机会因为TAG地址不一致无法导入
            if(SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == SI.ControllerMode.EquipmentConnectionMode.Online  && !isNCP)
            {
                isSaveFile = false;
            }
            else
            {
            isSaveFile = true;
            }

            // Drops packages from any earlier run so the bundle and the log hold only this one.
            tlvBinPackage.Clear();
            // In direct mode this keeps the SendZeroBright result, the only stored send result,
            // and the method returns it; results of the other writes are discarded.
            ProtocalLibComomon.PackageResult result = PackageResult.Normal;
            // Capabilities come from the next-step chip type, not from card.ChipList; prop drives
            // the CBB/P615 reset and bad-point steps, and a null prop skips them.
            ChipBaseProp prop = ChipManager.Instance.GetChipBaseProp(SmartSettingConstValue.Instance.NextStepParamInstance.ChipType);

            // For CBB or P615 chips enabled in ConstFunctionList, writes 0x20 to ScanBoardReset
            // with a 50 ms sleep before any parameter; a write of 0 to the same register near the
            // end pairs with it.
            if (prop != null && ((prop.SupportCbb && ConstFunctionList.Instance.IsSupportScanCbb) || (prop.SupportP615 && ConstFunctionList.Instance.IsSupportScanP615)))
                SendPackage(this.GetPackage(new byte[] { 0x20 }, (int)GlobalDefine.ScanBoardRegisterTable.ScanBoardReset, 50), isPublicD, listEquip, isBroad, 30000);

            // Both blocks are derived from the cabinet construction info before brightness is
            // zeroed; they are written later, after the frequency steps, to ScanBoardMask and
            // CalculateRunLines at offset 0.
            byte[] canShowData = Helper.GetAppend16Data(ReceiverCardOperate.Instance.GetIrCabinetGroupDataOutputInfo(card.ConstData.CabinetConstructionInfo));
            byte[] calculationData = RunLineDataCalculateOperate.Instance.CalculateRunLines(card.ConstData.CabinetConstructionInfo);

            // Brightness goes to 0 on AllPassAdjPara before the tables change; SendRealBright
            // writes the card's level back near the end.
            result = SendZeroBright(isPublicD, listEquip, isBroad);

            // The selected chip is read through three interfaces, and each cast is null when the
            // chip lacks that interface. SetFreq1 and SetFreq2 check their chips for null, but
            // chipcbb is used unchecked, so a CBB/P615 prop needs a chip implementing
            // ICommonCbbInterface.
            var chip2 = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            var chip = card.ChipList[card.SelectChipModelIndex] as IChipCommon;
            var chipcbb = card.ChipList[card.SelectChipModelIndex] as ICommonCbbInterface;

            if (prop != null && ((prop.SupportCbb && ConstFunctionList.Instance.IsSupportScanCbb) || (prop.SupportP615 && ConstFunctionList.Instance.IsSupportScanP615)))
                chipcbb.SetRegisterBadPoint(false);

            // The 0xA0 block, possibly patched by the selected chip in GetAddress200Data, goes
            // before the Scanboard02 display data at offset 30.
            SendA0Param(isPublicD, listEquip, isBroad);
            SendPackage(this.GetPackage(card.Scanboard02Info.SendDataDisplay, (uint)GlobalDefine.ScanBoardRegisterTable.Scanboard02Register, 30), isPublicD, listEquip, isBroad, 30000);

            // Any exception from these three steps is swallowed and the sequence carries on; a
            // throw in the DCLK step also skips the latch and GCLK steps.
            try
            {
                SendDclkRam(isPublicD, listEquip, isBroad);
                SendLatchRAM(isPublicD, listEquip, isBroad);
                SendGclkRAM(isPublicD, listEquip, isBroad);
            }
            catch
            {

            }

            // From here: IC data, cabinet module info (SetStep2), gamma tables, HDR select,
            // frequency packages, then the mask, run-line and auto-correct-read writes.
            SendICData(isPublicD, listEquip, isBroad);
            SetStep2(isPublicD, listEquip, isBroad);
            // The card's red gamma value feeds all three colours, since SendGammaInfo writes one
            // table to red, green and blue.
            SendGammaInfo(card.VarData.DisplayParam.Gamma.RGammaInfo.Value, isPublicD, listEquip, isBroad);

            SendHDR(isPublicD, listEquip, isBroad);

            SetFreq1(chip, chip2, isPublicD, listEquip, isBroad);
            SetFreq2(chip, isPublicD, listEquip, isBroad);

            SendPackage(this.GetPackage(canShowData, (uint)GlobalDefine.ClrAdjRegisterTagAddr.ScanBoardMask, withoffsetConst), isPublicD, listEquip, isBroad, 30000);
            SendPackage(this.GetPackage(calculationData, (uint)GlobalDefine.ScanBoardRegisterTable.CalculateRunLines, withoffsetConst), isPublicD, listEquip, isBroad, 30000);
            // Triggers ReadAutoCorrectData with a 20000 ms device timeout and a 100 ms
            // after-timeout.
            SendPackage(this.GetPackage(new byte[] { 0 }, (uint)GlobalDefine.ScanBoardRegisterTable.ReadAutoCorrectData, offsetConst, 0, 20000, 100), isPublicD, listEquip, isBroad, 30000);

            // SendLowGrayCorrect runs twice in a row, so its TH_19shu_80HzNomal write reaches the
            // device twice; SetMutiModeData and SendFrequencyData do the same.
            SendLowGrayCorrect(isPublicD, listEquip, isBroad);
            SendLowGrayCorrect(isPublicD, listEquip, isBroad);

            // SetStep3 writes RGB brightness, gain, a read-data clear and the monitor and
            // correction switches; grayscale, bit reset, coordinate read and flash data follow.
            SetStep3(isPublicD, listEquip, isBroad);

            SendGrayscale(isPublicD, listEquip, isBroad);
            SendBit(isPublicD, listEquip, isBroad);
            SendAutoReadCoex(isPublicD, listEquip, isBroad);
            SendFlash(isPublicD, listEquip, isBroad);

            #region//Version180327
            // Temperature calibration runs only when the card has it switched on and holds
            // compressed data; ZipUtils expands that into named entries.
            TemperatureCalibrationInfo calInfo = card.TempCalibrationInfo;
            Dictionary<string, byte[]> record = null;


            if (calInfo != null && calInfo.IsSwitchEnable && calInfo.Data != null && calInfo.Data.Length > 0)
            {
                record = ZipUtils.DecompressionData(calInfo.Data, null);
            }
            // Only the first value the dictionary yields is sent, as the C1 table at offset 0 with
            // a 300 ms sleep. The enable/blend pair goes before it and the execute byte after it,
            // each with a 3 ms sleep.
            if (record != null && record.Count > 0)
            {
                SendPackage(this.GetPackage(new byte[] { calInfo.ThermaCalEn, calInfo.ThermaCalBlendPara }, (uint)GlobalDefine.ScanBoardRegisterTable.TempCalAlgSwitch, offsetConst, 3), isPublicD, listEquip, isBroad, 30000);
                SendPackage(this.GetPackage(record.Values.ElementAt(0), (uint)GlobalDefine.ScanBoardRegisterTable.TempCalValC1, withoffsetConst, 300), isPublicD, listEquip, isBroad, 30000);
                SendPackage(this.GetPackage(new byte[] { 0x01 }, (uint)GlobalDefine.ScanBoardRegisterTable.ExecuteTempCalValue, offsetConst, 3), isPublicD, listEquip, isBroad, 30000);
            }
            #endregion
            #region 芯片检测点
            // Writes detection-point data at offset 0x6FE with a 3000 ms device timeout; for
            // ICN2038S/ICND2038C modules SendICData may already have written it, so it can reach
            // the device twice.
            if (card.DetectPointConfig != null && card.DetectPointConfig.IsOpenDetectPoint && card.DetectPointConfig.RegisterData != null)
            {
                SendPackage(GetPackage(card.DetectPointConfig.RegisterData, (uint)GlobalDefine.ScanBoardRegisterTable.DetectionFlag, 0x6FE, 0, 3000), isPublicD, listEquip, isBroad, 30000);
            }
            #endregion
            // Restores brightness from the card's BrightPercent, ending the zero-brightness period
            // started above.
            SendRealBright(isPublicD, listEquip, isBroad);

            // NCP only: applies the 22-bit gamma and XBit state, then writes 0xFF×4 to
            // ClrAdjParamToSpiFlash with a 10000 ms timeout and 1000 ms after-timeout, the
            // register SolidParam also writes.
            if (isNCP)
            {
                Set22BBitStatus(true, null, false);
                SendPackage(this.GetPackage(new byte[] { 0xff, 0xff, 0xff, 0xff }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.ClrAdjParamToSpiFlash, offsetConst, 0, 10000, 1000), isPublicD, listEquip, isBroad, 30000);
            }

            // ScanBoardReset returns to 0 for CBB/P615 chips after every parameter write.
            if (prop != null && ((prop.SupportCbb && ConstFunctionList.Instance.IsSupportScanCbb) || (prop.SupportP615 && ConstFunctionList.Instance.IsSupportScanP615)))
                SendPackage(this.GetPackage(new byte[] { 0 }, (int)GlobalDefine.ScanBoardRegisterTable.ScanBoardReset, 50), isPublicD, listEquip, isBroad, 30000);
            // Logs to CommandFour.txt when the SaveCommand setting is on; in direct mode the list
            // is empty, so only the header and closing lines appear.
            SaveCommand();
            #region 发送总包
            // With isNCP the packages are not sent here; tlvBinPackage still holds them after
            // return.
            if (isNCP)
            {
                isSaveFile = false;
                return PackageResult.Normal;
            }
            if (isSaveFile)
            {
                isSaveFile = false;
                // BinOperate packs every queued package into one byte array, sent as a single
                // package at tag 0 and offset 0 through SendBinData.
                byte[] transferData = new BinOperate().GetTlvBinPage(tlvBinPackage);
                result = dataAccessor.SendBinData(GetPackage(transferData, 0, withoffsetConst), isPublicD, listEquip, isBroad);
                // UpdateState swallows its own failures, so it never changes the result returned
                // below.
                UpdateState();

                // Skipped for custom gamma tables; otherwise the controller receives
                // SendScanBoardParameters.Instance.GammaValue.
                if (!Nova.DMLayer.Object.CommonConstValue.Instance.ReceiverCardInstance.VarData.DisplayParam.Gamma.IsCustomGamma)
                {
                    UpdateGamma(SendScanBoardParameters.Instance.GammaValue);
                }

                return result;
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Applies the 22-bit gamma option for the selected mode, then the XBit flag register. A
        /// missing card, an empty image-quality chip list or no config matching card.Modes at the
        /// selected index returns before anything is sent.
        /// </summary>
        private void Set22BBitStatus(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            if (card == null || card.ChipListImageQuality == null || card.ChipListImageQuality.Count == 0)
                return;
            Dictionary<CollectModelParent, ImageEngineCollectInfo> configDic = ImageQuiltyHelper.GetConfigByJson(card);
            // Keys without a ModeName property give null through the ?. chain and never match;
            // FirstOrDefault then yields a default pair whose Value is null, caught below.
            KeyValuePair<CollectModelParent, ImageEngineCollectInfo> info = configDic.FirstOrDefault(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == card.Modes[card.SelectChipModelIndex]);

            if (info.Value == null)
                return;

            var table22Bit = GammaOperate.Get22BitGammaTable(card.ConstData.CapabilityParam.IsHighValid, card.ConstData.CapabilityParam.MaxGamma, (int)card.ConstData.CapabilityParam.GrayDepth, card.VarData.DisplayParam.GammaLumRatio);
            if (info.Value?.ImageQualityConfig?.IsO22bit == true)
            {
                if (table22Bit != null && table22Bit.Length > 0)
                {

                    // Each 32-bit entry is split: item1 gets bits 0–15 and item2 bits 16–31, low
                    // byte first. 0x00031234 puts 0x34, 0x12 in item1 and 0x03, 0x00 in item2;
                    // Set18BitGammaTable joins them again.
                    var item1 = new byte[table22Bit.Length * 2];
                    var item2 = new byte[table22Bit.Length * 2];
                    for (int index = 0; index < table22Bit.Length; index++)
                    {
                        item1[index * 2] = (byte)table22Bit[index];
                        item1[index * 2 + 1] = (byte)(table22Bit[index] >> 8);
                        item2[index * 2] = (byte)(table22Bit[index] >> 16);
                        item2[index * 2 + 1] = (byte)(table22Bit[index] >> 24);
                    }
                    // 0x12 goes to IndependIC at offset 0x25 before the tables, and the 0x00,0x03
                    // CurrentConfigWriteRegister write follows them. These first two calls ignore
                    // isBroad and pass false, and Set18BitGammaTable always uses the public
                    // device.
                    SendPackage(GetPackage(new byte[] { 0X12 }, (int)ScanBoardRegisterTable.IndependIC, 0X25), isPublicD, listEquip, false, 3000);
                    Set18BitGammaTable(new Tuple<byte[], byte[], byte[], byte[], byte[], byte[]>(item1, item1, item1, item2, item2, item2), listEquip, false);
                    SendPackage(GetPackage(new byte[] { 0X00, 0X03 }, (int)ScanBoardRegisterTable.CurrentConfigWriteRegister, offsetConst), isPublicD, listEquip, isBroad);
                }
                else
                {
                    LogHelper.WriteLog(new MsgInfo() { Content = "Send22BBitStatus >> 开启22Bit+的时候，获取的18Bit的Gamma表为null", FileNamePath = PathEnum.Etc, ErrLevel = ErrLevel.Warn });
                }

            }
            // With equipment selected, the XBit register is read from the first one and only its
            // enable byte changed; with none, a full six-byte value is built here.
            if (SelectedEquipmentManager.Instance.SelectedEquipmentList.Count > 0)
            {
                SetScannerXBitEN(ON_OFF_State.Instance.IsXbitEN, null, false);
            }
            else
            {
                // Byte 2 carries the 22-bit flag, the position SetScannerXBitEN rewrites; byte 4
                // is 1 when IsHighValid is set, and byte 5 is the XBit gray depth.
                SendPackage(this.GetPackage(new byte[] { 0x6, 0X1, (byte)(info.Value.ImageQualityConfig.IsO22bit ? 0x1 : 0x0), 0, (byte)(card.ConstData.CapabilityParam.IsHighValid ? 1 : 0), (byte)card.ConstData.CapabilityParam.XbitGrayDepth }, (int)ScanBoardRegisterTable.XBitFlag, offsetConst), isPublicD, listEquip, isBroad);
            }
        }

        /// <summary>
        /// Read-modify-write of the six-byte XBitFlag register: reads it, sets byte 2 to 1 or 0,
        /// writes it back, then writes 0x00,0x03 to CurrentConfigWriteRegister. The read goes
        /// straight to the first selected equipment even in bundle mode, and an empty selection
        /// makes index [0] throw.
        /// </summary>
        public PackageResult SetScannerXBitEN(bool isOpen, List<AbstractEquipment> equipments = null, bool isBroadCast = false)
        {
            var pcvXbit = new PackageRequestV4()
            {
                TagAddr = ScanBoardRegisterTable.XBitFlag,
                Length = 6,
                Offset = offsetConst,
                SleepTime = 0,
                AfterTimeout = 0,
                Timeout = 0
            };
            // The read must return Normal and exactly six bytes, within 30000 ms; otherwise the
            // register is left as it is.
            var pkg = SendScanBoardParameters.Instance.Accessor.ReadData(pcvXbit, false, SelectedEquipmentManager.Instance.SelectedEquipmentList[0], 30000);
            if (pkg.State == PackageResult.Normal && pkg.Data?.Length == pcvXbit.Length)
            {
                var data = pkg.Data;
                data[2] = (byte)(isOpen ? 0x1 : 0x0);
                SendPackage(GetPackage(data, (int)ScanBoardRegisterTable.XBitFlag, offsetConst), true, equipments, isBroadCast, 2000);
                return SendPackage(GetPackage(new byte[] { 0X00, 0X03 }, (int)ScanBoardRegisterTable.CurrentConfigWriteRegister, offsetConst, 0, 50), true, equipments, isBroadCast, 3000);
            }
            else
            {
                // After a failed read the CurrentConfigWriteRegister write still goes out, but
                // ParameterException is reported.
                SendPackage(GetPackage(new byte[] { 0X00, 0X03 }, (int)ScanBoardRegisterTable.CurrentConfigWriteRegister, offsetConst, 0, 50), true, equipments, isBroadCast, 3000);
                return PackageResult.ParameterException;
            }
        }

        /// <summary>
        /// Joins six tables of 16-bit halves into 32-bit gamma tables: Item1–3 hold the low halves
        /// for red, green and blue, Item4–6 the high halves. Any null table returns
        /// ParameterException with nothing sent, and items 2 to 6 must be at least as long as
        /// Item1.
        /// </summary>
        public PackageResult Set18BitGammaTable(Tuple<byte[], byte[], byte[], byte[], byte[], byte[]> gammaTable, List<AbstractEquipment> equipments = null, bool isBroadCast = false)
        {
            if (gammaTable == null || gammaTable.Item1 == null || gammaTable.Item2 == null || gammaTable.Item3 == null || gammaTable.Item4 == null || gammaTable.Item5 == null || gammaTable.Item6 == null)
                return PackageResult.ParameterException;
            byte[] r18, g18, b18;
            // Output is twice the input length because each two-byte low half gains a two-byte
            // high half.
            r18 = new byte[gammaTable.Item1.Length * 2];
            g18 = new byte[gammaTable.Item1.Length * 2];
            b18 = new byte[gammaTable.Item1.Length * 2];
            // Loops over entries, not bytes: a 2048-byte Item1 holds 1024 entries. Entry i takes
            // bytes 2i and 2i+1 of the low and high tables and stores them at 4i..4i+3, so 0x34,
            // 0x12 with 0x03, 0x00 becomes 0x34, 0x12, 0x03, 0x00, the little-endian form of
            // 0x00031234. An odd last byte of Item1 is ignored.
            for (int index = 0; index < gammaTable.Item1.Length / 2; index++)
            {
                r18[index * 4] = gammaTable.Item1[index * 2];
                r18[index * 4 + 1] = gammaTable.Item1[index * 2 + 1];
                r18[index * 4 + 2] = gammaTable.Item4[index * 2];
                r18[index * 4 + 3] = gammaTable.Item4[index * 2 + 1];

                g18[index * 4] = gammaTable.Item2[index * 2];
                g18[index * 4 + 1] = gammaTable.Item2[index * 2 + 1];
                g18[index * 4 + 2] = gammaTable.Item5[index * 2];
                g18[index * 4 + 3] = gammaTable.Item5[index * 2 + 1];

                b18[index * 4] = gammaTable.Item3[index * 2];
                b18[index * 4 + 1] = gammaTable.Item3[index * 2 + 1];
                b18[index * 4 + 2] = gammaTable.Item6[index * 2];
                b18[index * 4 + 3] = gammaTable.Item6[index * 2 + 1];
            }
            // Each colour goes out with a 50 ms sleep, red to VarietyFreqAllpassL, green to
            // VarietyFreqAllpassH and blue to VarietyFreqAllpass, always to the public device.
            SendPackage(GetPackage(r18, (int)ScanBoardRegisterTable.VarietyFreqAllpassL, withoffsetConst, 50), true, equipments, isBroadCast, 3000);
            SendPackage(GetPackage(g18, (int)ScanBoardRegisterTable.VarietyFreqAllpassH, withoffsetConst, 50), true, equipments, isBroadCast, 3000);
            SendPackage(GetPackage(b18, (int)ScanBoardRegisterTable.VarietyFreqAllpass, withoffsetConst, 50), true, equipments, isBroadCast, 3000);
            // Only the closing CurrentConfigWriteRegister result (50 ms timeout, 100 ms
            // after-timeout) is returned; results of the table writes are discarded.
            return SendPackage(GetPackage(new byte[] { 0x00, 0x03 }, (int)ScanBoardRegisterTable.CurrentConfigWriteRegister, offsetConst, 0, 50, 100), true, equipments, isBroadCast, 3000);
        }

        /// <summary>
        /// Reads 512 bytes of tag 0xA0, the tag SendA0Param writes, straight from the given
        /// equipment with a 30000 ms timeout. Success needs a Normal state and exactly 512 bytes;
        /// anything else gives (false, null).
        /// </summary>
        public Tuple<bool, byte[]> ReadScanBoardCapabilityParamData(AbstractEquipment equipment)
        {
            var pcvCapability = new PackageRequestV4()
            {
                TagAddr = 0X0A0,
                Length = 512,
                Offset = withoffsetConst,
                SleepTime = 0,
                AfterTimeout = 0,
                Timeout = 0
            };
            var pkg = SendScanBoardParameters.Instance.Accessor.ReadData(pcvCapability, false, equipment, 30000);
            if (pkg.State == PackageResult.Normal && pkg.Data?.Length == pcvCapability.Length)
            {
                return new Tuple<bool, byte[]>(true, pkg.Data);
            }
            else
                return new Tuple<bool, byte[]>(false, null);
        }

        /// <summary>
        /// Appends a text dump of tlvBinPackage when logging is on. An empty name uses
        /// CommandFour.txt; any other name is combined with CommandFile, so a rooted path replaces
        /// the folder. Files are appended to, never cleared, and any exception is swallowed, which
        /// can leave a partial log.
        /// </summary>
        public void SaveCommand(string filename = "")
        {
            if (IsSaveCMD)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(filename))
                    {
                        filename = Path.Combine(CommandFile, "CommandFour.txt");
                    }
                    else
                    {
                        filename = Path.Combine(CommandFile, filename);
                    }

                    if (!Directory.Exists(CommandFile))
                        Directory.CreateDirectory(CommandFile);

                    if (!File.Exists(filename))
                    {
                        using (File.Create(filename))
                        {

                        }
                    }

                    // A header line with the package count, then one tab-separated line per
                    // package, then a closing line.
                    File.AppendAllText(filename, string.Format("指令总数：{0}\r\n", tlvBinPackage.Count));

                    foreach (var data in tlvBinPackage)
                    {
                        string dataStr = "";
                        // Data longer than CommandDataLength is logged as an empty field while
                        // Length still shows its real size: with the default 256, a 512-byte table
                        // prints Length 0200 and no bytes.
                        if (data.DataFour.Length <= CommandDataLength)
                            dataStr = string.Join(" ", data.DataFour.ToList().Select(r => r.ToString("x2")).ToList());
                        // Tag prints as upper-case hex of at least two digits, Length as four
                        // upper-case hex digits, Offset as lower-case hex, so a negative offset
                        // shows in two's-complement form.
                        File.AppendAllText(filename, string.Format("Tag:{0}\tLength:{1}\tOffset:{2}\t\tSleepTime:{3}\tOverTime:{4}\tAfterOverTime:{5}\tData:{6}\n", data.TagAddr.ToString("x2").ToUpper(), data.DataFour.Length.ToString("x4").ToUpper(), data.Offset.ToString("x"), data.SleepTime, data.Timeout, data.AfterTimeout, dataStr));
                    }

                    File.AppendAllText(filename, "指令完结\r\n");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Writes a per-mode subset of the configuration: A0 block, IC data, cabinet module info,
        /// HDR, frequency packages, low-gray correction, grayscale, bit reset, coordinate read and
        /// SetStep3, without SendGammaInfo, RAM tables, mask or temperature data. Mode handling
        /// matches SendScanBord: direct online without isNCP, bundled otherwise, logged to
        /// Mode_Four.txt.
        /// </summary>
        public PackageResult SetMutiModeData(bool isNCP = false, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            //在线修改 下TAG无法存储为文件 否则上位机会因为TAG地址不一致无法导入
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == SI.ControllerMode.EquipmentConnectionMode.Online && !isNCP)
            {
                isSaveFile = false;
            }
            else
            {
            isSaveFile = true;
            }

            tlvBinPackage.Clear();
            PackageResult result = PackageResult.UnDefined;

            // Outside NCP, brightness is zeroed and the 22-bit and XBit state applied first; NCP
            // skips both and the closing SendRealBright.
            if (!isNCP)
            {
                result = SendZeroBright();

                // In direct mode any result other than 0 stops the run before further writes; in
                // bundle mode SendPackage only returns UnDefined, so the isSaveFile guard skips
                // the test.
                if (!isSaveFile && result != 0) { return result; }
                Set22BBitStatus();
            }

            // Names are swapped relative to SendScanBord: here chip is the ICommunication2 view
            // and chip2 the IChipCommon view, matching SetFreq1's parameter order.
            var chip = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            var chip2 = card.ChipList[card.SelectChipModelIndex] as IChipCommon;

            // Only SendA0Param, SendHDR, SendGrayscale, SendBit and SendAutoReadCoex get this
            // method's target arguments; the other steps use their defaults of public device, no
            // list and no broadcast.
            SendA0Param(isPublicD, listEquip, isBroad);
            SendICData();
            SetStep2();

            SendHDR(isPublicD, listEquip, isBroad);
            SetFreq1(chip2, chip);
            SetFreq2(chip2);

            SendLowGrayCorrect();
            SendLowGrayCorrect();
            SendGrayscale(isPublicD, listEquip, isBroad);
            SendBit(isPublicD, listEquip, isBroad);
            SendAutoReadCoex(isPublicD, listEquip, isBroad);
            SetStep3();
            if (!isNCP)
            {
                SendRealBright();
            }


            SaveCommand("Mode_Four.txt");

            if (isNCP)
            {
            isSaveFile = false;
            return PackageResult.Normal;
            }
            // Same as the SendScanBord bundle branch, but without a controller gamma update.
            if (isSaveFile)
            {
                isSaveFile = false;
                byte[] transferData = new BinOperate().GetTlvBinPage(tlvBinPackage);
                result = dataAccessor.SendBinData(GetPackage(transferData, 0, withoffsetConst), isPublicD, listEquip, isBroad);
                UpdateState();
                return result;
            }
            return result;
        }

        /// <summary>
        /// Resends the frequency-dependent part: for chips whose plugin supports frequency it
        /// writes the frequency packages, gamma tables and low-gray correction; otherwise it falls
        /// back to SetMutiModeData. It has no isNCP and picks bundle mode from the connection mode
        /// alone.
        /// </summary>
        public PackageResult SendFrequencyData(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == SI.ControllerMode.EquipmentConnectionMode.Online)
            {
                isSaveFile = false;
            }
            else
            {
            isSaveFile = true;
            }

            tlvBinPackage.Clear();
            PackageResult result;
            // chip2 must be non-null: its ChipPlugin is read unchecked, so a selected chip without
            // IChipCommon throws here.
            var chip = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            var chip2 = card.ChipList[card.SelectChipModelIndex] as IChipCommon;
            if (chip2.ChipPlugin.IsSupportFrequency)
            {

                SetFreq1(chip2, chip);
                SetFreq2(chip2);

                SendGammaInfo(card.VarData.DisplayParam.Gamma.RGammaInfo.Value, isPublicD, listEquip, isBroad);

                SendLowGrayCorrect(isPublicD, listEquip, isBroad);
                SendLowGrayCorrect(isPublicD, listEquip, isBroad);
            }
            else
            {
                // SetMutiModeData runs its own cycle: it resets isSaveFile, clears and refills
                // tlvBinPackage, sends any bundle and leaves isSaveFile false. This method then
                // logs that list to Freq_Four.txt and returns Normal, discarding SetMutiModeData's
                // result.
                SetMutiModeData();
            }

            SaveCommand("Freq_Four.txt");
            // This bundle branch calls no UpdateState; only the gamma update follows the send.
            if (isSaveFile)
            {
                isSaveFile = false;

                byte[] transferData = new BinOperate().GetTlvBinPage(tlvBinPackage);

                result = dataAccessor.SendBinData(GetPackage(transferData, 0, withoffsetConst), isPublicD, listEquip, isBroad);

                if (!Nova.DMLayer.Object.CommonConstValue.Instance.ReceiverCardInstance.VarData.DisplayParam.Gamma.IsCustomGamma)
                {
                    UpdateGamma(SendScanBoardParameters.Instance.GammaValue);
                }

                return result;
            }

            // In direct mode the individual write results are not kept and Normal is returned.
            return PackageResult.Normal;
        }
        #region 发送总包
        /// <summary>
        /// Writes the cabinet module info under SmartCabinetModuleInfo in five parts.
        /// UpdateCardSoft runs first, then card.NcpSpace is converted separately for each of four
        /// derived blocks, written at offsets 0, 0x1FF, 0x1CA and 0x1CC.
        /// </summary>
        private void SetStep2(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            CovertOperate.UpdateCardSoft(card);

            var cabinetData = CovertOperate.GetCabinetData(CovertOperate.ConvertSpacetoData(card.NcpSpace));
            var commonData = CovertOperate.CommonData(CovertOperate.ConvertSpacetoData(card.NcpSpace));
            var utfData = CovertOperate.UTFData(CovertOperate.ConvertSpacetoData(card.NcpSpace));

            var bLightness = CovertOperate.GetBrightnessInfo(CovertOperate.ConvertSpacetoData(card.NcpSpace));
            SendPackage(this.GetPackage(cabinetData, (uint)GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, withoffsetConst), isPublicD, listEquip, isBroad, 30000);
            SendPackage(this.GetPackage(commonData, (uint)GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0x1ff), isPublicD, listEquip, isBroad, 30000);
            SendPackage(this.GetPackage(utfData, (uint)GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0x1CA), isPublicD, listEquip, isBroad, 30000);
            SendPackage(this.GetPackage(bLightness, (uint)GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0x1CC), isPublicD, listEquip, isBroad, 30000);

            // The overdrive field defaults to two zero bytes, so it is always written; it carries
            // BrightnessCur only when the selected mode has an entry with IsBrightnessOverDive
            // set. BrightnessCur 300 gives 0x2C, 0x01.
            byte[] overDriveData = new byte[2];
            if (card.MutiModeBrightnessOverDive != null && card.MutiModeBrightnessOverDive.BrightnessOverDiveList != null && card.SelectChipModelIndex < card.MutiModeBrightnessOverDive.BrightnessOverDiveList.Count)
            {
                var data = card.MutiModeBrightnessOverDive.BrightnessOverDiveList[card.SelectChipModelIndex].BrightnessOverDive;
                if (data.IsBrightnessOverDive)
                {
                    overDriveData = new byte[] {
                (byte)(data.BrightnessCur&0xFF),
                (byte)((data.BrightnessCur>>8)&0xFF)
            };
                }
            }
            // Positional arguments: 3 ms sleep and a device timeout of 0.
            SendPackage(this.GetPackage(overDriveData, (uint)GlobalDefine.ScanBoardRegisterTable.SmartCabinetModuleInfo, 0x1FD, 3, 0), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// RGB brightness data goes to tag 18, a fixed five-byte value to brightnnessgain, 0 to
        /// ClearReadData, then SendMonitor writes the indicator, no-signal, fan and correction
        /// switches.
        /// </summary>
        private void SetStep3(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            SendPackage(this.GetPackage(ReceiverCardOperate.Instance.RGBBrightnessData(card), 18, offsetConst), isPublicD, listEquip, isBroad, 30000);
            SendPackage(this.GetPackage(new byte[] { 0x00, 0xFF, 0x0f, 0x00, 0x07 }, (uint)ScanBoardRegisterTable.brightnnessgain, offsetConst), isPublicD, listEquip, isBroad, 30000);
            SendPackage(this.GetPackage(new byte[] { 0x00 }, (uint)GlobalDefine.ScanBoardRegisterTable.ClearReadData, offsetConst), isPublicD, listEquip, isBroad, 30000);
            SendMonitor(isPublicD, listEquip, isBroad);
        }
        /// <summary>
        /// Frequency setup for the selected chip: a 0x03 write to AllInOne7FFF when the plugin
        /// supports frequency, then every package the chip supplies, then the decode chip's
        /// packages.
        /// </summary>
        private void SetFreq1(IChipCommon chip2, ICommunication2 chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            if (chip2 != null && chip2.ChipPlugin.IsSupportFrequency)
            {
                        SendPackage(this.GetPackage(new byte[] { 0x03 }, (int)ScanBoardRegisterTable.AllInOne7FFF, offsetConst, timeout: 1000), isPublicD, listEquip, isBroad, 30000);
            }
            if (chip != null)
            {
                var packages = chip.GetPackages<PackageRequest>();
                // packages?.Count is null when the chip returns no list, and an int compared with
                // null is false, so the loop is skipped instead of throwing. Each package is
                // rebuilt with its own tag, offset, sleep, timeout and after-timeout so it still
                // passes through bundle mode.
                for (int index = 0; index < packages?.Count; index++)
                {
                    SendPackage(this.GetPackage(packages[index].DataFour, packages[index].TagAddr, packages[index].Offset, packages[index].SleepTime, packages[index].Timeout, packages[index].AfterTimeout), isPublicD, listEquip, isBroad, 30000);
                }
            }
            SetDecodeParams(chip2, isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// Forwards the packages of the decode chip at chip2.SelectIndex. Only data, tag, offset
        /// and sleep are copied, so timeout and after-timeout become 0. SelectIndex must lie within
        /// CodeChipList, and a code chip without ICommunication2 sends nothing.
        /// </summary>
        private void SetDecodeParams(IChipCommon chip2, bool isPublicD, List<AbstractEquipment> listEquip, bool isBroad)
        {
            if (chip2 != null && chip2.CodeChipList?.Count > 0)
            {
                var chipCode = chip2.CodeChipList[chip2.SelectIndex] as ICommunication2;
                if (chipCode != null)
                {
                    var packages = chipCode.GetPackages<PackageRequest>();
                    for (int index = 0; index < packages?.Count; index++)
                    {
                        SendPackage(this.GetPackage(packages[index].DataFour, packages[index].TagAddr, packages[index].Offset, packages[index].SleepTime), isPublicD, listEquip, isBroad, 30000);
                    }
                }
            }
        }

        /// <summary>
        /// For version-3 frequency chips, matched by either the numeric VsFreqVersion 3.0 or the
        /// plugin enum, writes 0x01 then 0x00 to AllInOne7FFF with 8000 and 5000 ms timeouts and
        /// 100 ms after each; other chips get nothing.
        /// </summary>
        private void SetFreq2(IChipCommon chip2, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            if (chip2 != null && chip2.ChipPlugin.IsSupportFrequency)
            {
                if (chip2.VsFreqVersion == 3.0 || chip2.ChipPlugin.VsFreqVersion == FreVerionEnum.VsFreqVersion3)
                {
                    SendPackage(this.GetPackage(new byte[] { 0X01 }, (int)ScanBoardRegisterTable.AllInOne7FFF, offsetConst, timeout: 8000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
                    SendPackage(this.GetPackage(new byte[] { 0X00 }, (int)ScanBoardRegisterTable.AllInOne7FFF, offsetConst, timeout: 5000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
                }
            }
        }

        /// <summary>
        /// Two zero bytes to AllPassAdjPara, the register SendNomalBright and SendRealBright fill
        /// with the 0–1023 level.
        /// </summary>
        private PackageResult SendZeroBright(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(new byte[2], (int)GlobalDefine.ClrAdjRegisterTagAddr.AllPassAdjPara, offsetConst), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// Recomputes the card's Brightness from BrightPercent before sending: 80% gives 818.4,
        /// stored as 818 and sent as 0x32, 0x03.
        /// </summary>
        private PackageResult SendRealBright(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            card.VarData.DisplayParam.Brightness = (uint)((card.VarData.DisplayParam.BrightPercent) * 1023 / 100d);
            return SendPackage(GetPackage(new byte[] { (byte)((uint)card.VarData.DisplayParam.Brightness & 0xff), (byte)(((uint)card.VarData.DisplayParam.Brightness >> 8) & 0xff) }, (int)GlobalDefine.ClrAdjRegisterTagAddr.AllPassAdjPara, offsetConst), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// One zero byte to SelectTHCC with a 1000 ms device timeout.
        /// </summary>
        private PackageResult SendHDR(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(new byte[1], (int)ScanBoardRegisterTable.SelectTHCC, offsetConst, timeout: 1000), isPublicD, listEquip, isBroad, 30000);
        }
        private PackageResult SendGrayscale(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(new byte[1], (int)ScanBoardRegisterTable.SendGrayScale, offsetConst, 0, 0, 0), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// 0b10000000 sets only the top bit of the first byte sent to ChipRegisterReset; the second
        /// byte is 0.
        /// </summary>
        private PackageResult SendBit(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(new byte[] { 0b10000000, 0x00 }, (uint)GlobalDefine.ClrAdjRegisterTagAddr.ChipRegisterReset, offsetConst), isPublicD, listEquip, isBroad, 30000);
        }
        private PackageResult SendAutoReadCoex(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(new byte[1], (int)ScanBoardRegisterTable.ReadCoordinate, offsetConst, 0, 0, 0), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// Light-plank flash data passes through Helper.GetAppend16Data, as the mask data does in
        /// SendScanBord, before going to SendATAP at offset 0.
        /// </summary>
        private PackageResult SendFlash(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(Helper.GetAppend16Data(ReceiverCardOperate.Instance.GetLightPlankFlashDataFourth(card)), (int)ScanBoardRegisterTable.SendATAP, withoffsetConst, 0), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// The 0xA0 block comes from GetAddress200Data, which may let the selected chip patch it.
        /// </summary>
        private PackageResult SendA0Param(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(GetAddress200Data(card), 0xA0, withoffsetConst), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// DCLK RAM goes to FineGainAdjPara at offset 0; SendGclkRAM writes GCLK RAM to the same
        /// tag at offset 0x100.
        /// </summary>
        private PackageResult SendDclkRam(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(ReceiverCardOperate.Instance.GetDclkRam(card), (uint)GlobalDefine.ClrAdjRegisterTagAddr.FineGainAdjPara, withoffsetConst), isPublicD, listEquip, isBroad, 30000);
        }
        private PackageResult SendLatchRAM(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return SendPackage(GetPackage(ReceiverCardOperate.Instance.GetLatchRAM(card), (int)ScanBoardRegisterTable.LatchAdress, withoffsetConst), isPublicD, listEquip, isBroad, 30000);
        }
        /// <summary>
        /// The DCLK RAM is rebuilt only as a test: when it is null or empty, no GCLK data is sent
        /// and ParameterException is returned.
        /// </summary>
        private PackageResult SendGclkRAM(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            var byteDclkRam = ReceiverCardOperate.Instance.GetDclkRam(card);
            if (byteDclkRam != null && byteDclkRam.Length > 0)
                return SendPackage(GetPackage(ReceiverCardOperate.Instance.GetGclkRAM(card), (uint)GlobalDefine.ClrAdjRegisterTagAddr.FineGainAdjPara, 0x100), isPublicD, listEquip, isBroad, 30000);
            return PackageResult.ParameterException;
        }
        /// <summary>
        /// Always writes IC data to DetectionAddress. For ICN2038S and ICND2038C modules it also
        /// writes the detection register at 0x6FE when detection is on, data is non-empty and
        /// RefNumPerVs×6 is at most 1790: 298 gives 1788 and sends, 299 gives 1794 and skips. Only
        /// the first module is checked; ModuleInfos must be non-empty and, for those chips,
        /// DetectPointConfig non-null.
        /// </summary>
        private PackageResult SendICData(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICN2038S || card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICND2038C)
            {
                if (card.DetectPointConfig.IsOpenDetectPoint && card.DetectPointConfig.RegisterData != null && card.DetectPointConfig.RegisterData.Length > 0 && !((card.ConstData.CapabilityParam.RefNumPerVs * 6) > 1790))
                {
                    SendPackage(GetPackage(ReceiverCardOperate.Instance.GetICData(card), (int)ScanBoardRegisterTable.DetectionAddress, withoffsetConst), isPublicD, listEquip, isBroad);
                    return SendPackage(GetPackage(card.DetectPointConfig.RegisterData, (int)ScanBoardRegisterTable.DetectionFlag, 0x6fe), isPublicD, listEquip, isBroad);
                }
                else
                {
                    return SendPackage(GetPackage(ReceiverCardOperate.Instance.GetICData(card), (int)ScanBoardRegisterTable.DetectionAddress, withoffsetConst), isPublicD, listEquip, isBroad);
                }

            }
            else
            {
                return SendPackage(GetPackage(ReceiverCardOperate.Instance.GetICData(card), (int)ScanBoardRegisterTable.DetectionAddress, withoffsetConst), isPublicD, listEquip, isBroad);

            }
        }

        /// <summary>
        /// A missing card, ConstData, construction info or property set sends nothing, and each
        /// group below is skipped when its own object is null.
        /// </summary>
        private void SendMonitor(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            if (card != null && card.ConstData != null && card.ConstData.CabinetConstructionInfo != null && card.ConstData.CabinetConstructionInfo.PropertySet != null)
            {
                if (card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet != null)
                {
                    // The indicator byte is inverted: IndicatorLightSwitch true sends 0x00, false
                    // sends 0x01.
                    byte temp_data = card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.IndicatorLightSwitch ? (byte)0x00 : (byte)0x01;
                    SendPackage(this.GetPackage(new byte[] { temp_data }, (uint)GlobalDefine.ScanBoardRegisterTable.TestFrameIndicatorSwitch, offsetConst, 0), isPublicD, listEquip, isBroad);
                    // PictureStatus fills the low bits and NoDviPictureStatus starts at bit 2,
                    // using their hash codes as the numbers: 1 and 2 give 1 + (2 << 2) = 9. The
                    // sum is truncated to one byte.
                    temp_data = (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.PictureStatus.GetHashCode() + (card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.NoDviPictureStatus.GetHashCode() << 2));
                    SendPackage(this.GetPackage(new byte[] { temp_data }, (uint)GlobalDefine.ScanBoardRegisterTable.NoSignAPLSwitch, offsetConst, 0), isPublicD, listEquip, isBroad);
                    // StopFan goes to tag 0xA0 at offset 0x49F as two bytes: its value cast to a
                    // byte, then FloatHelper.DecimalToByte of the same value.
                    SendPackage(this.GetPackage(new byte[] { (byte)card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.StopFan, FloatHelper.DecimalToByte(card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.StopFan) }, 0xa0, 0x49f, 0), isPublicD, listEquip, isBroad);
                }


                if (card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter != null
                    && card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold != null)

                {
                    if (card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.Enable)
                    {
                        // Thresholds are 16-bit little-endian values in R, G, B order: R = 0x0120
                        // gives 0x20, 0x01. They are sent only when enabled, but the enable byte
                        // to tag 0xA4 below goes out either way.
                        var thresholdData = new byte[6];
                        thresholdData[0] = (byte)card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.R;
                        thresholdData[1] = (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.R >> 8);
                        thresholdData[2] = (byte)card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.G;
                        thresholdData[3] = (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.G >> 8);
                        thresholdData[4] = (byte)card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.B;
                        thresholdData[5] = (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.B >> 8);
                        SendPackage(GetPackage(thresholdData, (int)ScanBoardRegisterTable.LEDCorrectCtrl, offsetConst), isPublicD, listEquip, isBroad);
                    }

                    var correctSwitch = card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.Enable ? (byte)0x01 : (byte)0x00;

                    SendPackage(GetPackage(new byte[] { correctSwitch }, 0xA4, offsetConst), isPublicD, listEquip, isBroad);

                    byte topCorrectByte = (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.EdgeCorrectionSwitch ? 1 : 0);
                    SendPackage(GetPackage(new byte[] { topCorrectByte }, (uint)ScanBoardRegisterTable.EtopCorrectSwitch, offsetConst), isPublicD, listEquip, isBroad);

                    // Bits of the byte sent to tag 0x35: bit 0 chroma, bit 1 brightness, bit 2 the
                    // global gray-coefficient state, bit 5 gray correction, bit 6 auto-correction
                    // W; bits 3, 4 and 7 stay 0. Chroma, brightness and gray correction on gives 1
                    // + 2 + 32 = 0x23.
                    correctSwitch = (byte)((card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.ChromaCorrectEn ? 1 : 0)
                         + (card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.BrightnessEn ? 2 : 0)
                         + ((ON_OFF_State.Instance.IsGrayCoefficientEN ? 1 : 0) << 2)
                         + ((card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.GrayCorrectEn ? 1 : 0) << 5)
                         + ((card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.AutoCorrectionWEn ? 1 : 0) << 6));
                    SendPackage(GetPackage(new byte[] { correctSwitch }, 0x35, offsetConst), isPublicD, listEquip, isBroad);


                }
            }
        }

        /// <summary>
        /// Builds the six-byte XBitFlag value from the XBit data for the first module's driver
        /// chip, with the card's gray depth last; a chip type without data sends nothing.
        /// </summary>
        private void SendXbit(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            ChipXBitData iCXbit = ChipManager.Instance.GetChipXBitData((ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType);
            if (iCXbit == null)
                return;
            byte grayDepth = (byte)card.ConstData.CapabilityParam.GrayDepth;
            SendPackage(GetPackage(new byte[] { iCXbit.XbitWidth, iCXbit.XBitMode, iCXbit.XBitEn, iCXbit.XbitTwinkleOpti, iCXbit.XBitHighValidEn, grayDepth }, ScanBoardRegisterTable.XBitFlag, offsetConst, timeout: 1000), isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// Asks the device to recalculate refresh-rate parameters (20000 ms timeout, 100 ms after).
        /// For ICN2038S and ICND2038C modules it then sets TH_19shu_80HzNomal from a register
        /// group, and it finally calls SendLowGrayCorrect, so those chips get that register written
        /// twice.
        /// </summary>
        public void SendRecalculate(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)//重新计算参数并下发
        {
            if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICN2038S || card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICND2038C)
            {
                SendPackage(this.GetPackage(new byte[] { 0x00 }, (uint)GlobalDefine.ScanBoardRegisterTable.ConfigurationRefreshRateParameter, offsetConst, timeout: 20000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
                // Group 52 decides for ICN2038S and group 56 for ICND2038C, so ChipRegisterGroups
                // needs at least 53 or 57 entries. Only the low byte of Blue counts: 0x0100 gives
                // 0x00 and sends two zero bytes.
                bool write_TH_19shu_80Hz = (byte)(card.ConstData.ChipRegisterGroups[52].Blue & 0xFF) > 0;
                if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICND2038C)
                {
                    write_TH_19shu_80Hz = (byte)(card.ConstData.ChipRegisterGroups[56].Blue & 0xFF) > 0;
                }


                if (write_TH_19shu_80Hz)
                {
                    SendPackage(GetPackage(new byte[] { 0x01, 0x00 }, (uint)ScanBoardRegisterTable.TH_19shu_80HzNomal, offsetConst, sleepTime: 100), isPublicD, listEquip, isBroad, 30000);
                }
                else
                {
                    SendPackage(GetPackage(new byte[] { 0x00, 0x00 }, (uint)ScanBoardRegisterTable.TH_19shu_80HzNomal, offsetConst, sleepTime: 100), isPublicD, listEquip, isBroad, 30000);
                }

            }
            else
            {
                SendPackage(this.GetPackage(new byte[] { 0x00 }, (uint)GlobalDefine.ScanBoardRegisterTable.ConfigurationRefreshRateParameter, offsetConst, timeout: 20000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
            }

            SendLowGrayCorrect(isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// Writes TH_19shu_80HzNomal for ICN2038S, ICND2038C and driver type 300; other chips get
        /// nothing. ICND2038C always gets 0x01, 0x00; the others get 0x01, 0x00 when the chosen
        /// group's blue low byte is non-zero and two zero bytes otherwise.
        /// </summary>
        private void SendLowGrayCorrect(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            #region
            if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICN2038S || card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICND2038C || card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == 300)
            {
                // Group 52 is read first, then replaced by group 56 for ICND2038C and type 300, so
                // ICN2038S alone uses group 52.
                bool isLowGrayOn = (byte)(card.ConstData.ChipRegisterGroups[52].Blue & 0xFF) > 0;

                if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICND2038C || card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == 300)
                {
                    isLowGrayOn = (byte)(card.ConstData.ChipRegisterGroups[56].Blue & 0xFF) > 0;
                }

                if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType == (byte)GlobalDefine.DriverChipType.ICND2038C)
                {
                    SendPackage(this.GetPackage(new byte[] { 0x01, 0x00 }, (int)ScanBoardRegisterTable.TH_19shu_80HzNomal, offsetConst, timeout: 2000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
                }
                else
                {
                    if (isLowGrayOn)
                    {
                        SendPackage(this.GetPackage(new byte[] { 0x01, 0x00 }, (int)ScanBoardRegisterTable.TH_19shu_80HzNomal, offsetConst, timeout: 2000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
                    }
                    else
                    {
                        SendPackage(this.GetPackage(new byte[2], (int)ScanBoardRegisterTable.TH_19shu_80HzNomal, offsetConst, timeout: 2000, afterTimeout: 100), isPublicD, listEquip, isBroad, 30000);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds and writes every gamma table for one value: a 16-bit or custom table, a 9-bit and
        /// a 10-bit table, each copied to green, blue and red. isXBit moves all targets to the 2v,
        /// 3v and 5v registers. Any exception, a null card included, gives DataNullException.
        /// </summary>
        private PackageResult SendGammaInfo(double gamma, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, int clientTimeout = 30000, bool isXBit = false)
        {
            try
            {
                // Rounds to two decimals first, so 2.356 becomes 2.36 for both the tables and the
                // gamma byte.
                gamma = Math.Round(gamma, 2);
                GammaInfo gammaData = new GammaInfo();
                GammaInfo gamma9Bit = GammaOperate.GetGammaTable(card, gamma, SourceBitDepth.eBitDepth9, isXBit: isXBit);
                GammaInfo gamma10Bit = GammaOperate.GetGammaTable(card, gamma, SourceBitDepth.eBitDepth10, isXBit: isXBit);
                // A custom table is used only when enabled and non-empty, with each entry
                // multiplied by 4, so 1000 becomes 4000; the 9-bit and 10-bit tables still come
                // from the gamma value.
                if (card.VarData.DisplayParam.Gamma.IsCustomGamma
                    && card.VarData.DisplayParam.Gamma.RGammaInfo != null
                    && card.VarData.DisplayParam.Gamma.RGammaInfo.GammaTable != null && card.VarData.DisplayParam.Gamma.RGammaInfo.GammaTable.Length > 0)
                {
                    int length = card.VarData.DisplayParam.Gamma.RGammaInfo.GammaTable.Length;
                    gammaData.GammaTable = new uint[length];
                    for (int i = 0; i < length; i++)
                    {
                        gammaData.GammaTable[i] = (uint)card.VarData.DisplayParam.Gamma.RGammaInfo.GammaTable[i] * 4;
                    }
                }
                else
                    gammaData = GammaOperate.GetGammaTable(card, gamma, SourceBitDepth.eBitDepth16A, isXBit: isXBit);

                // All three tables must exist; otherwise nothing is sent.
                if (gammaData == null || gamma9Bit == null || gamma10Bit == null)
                {
                    return PackageResult.ParameterException;
                }

                //绿色
                SendPackage(this.GetPackage(gammaData.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable2vGreen: GlobalDefine.ClrAdjRegisterTagAddr.GammaTableGreen), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);
                SendPackage(this.GetPackage(gammaData.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable2vBlue: GlobalDefine.ClrAdjRegisterTagAddr.GammaTableBlue), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);
                SendPackage(this.GetPackage(gammaData.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable2vRed: GlobalDefine.ClrAdjRegisterTagAddr.GammaTableRed), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);

                // The 9-bit table goes to the GammaTable registers, or the 3v set with isXBit.
                SendPackage(this.GetPackage(gamma9Bit.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable3vGreen: GlobalDefine.ScanBoardRegisterTable.GammaTableGreen), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);
                SendPackage(this.GetPackage(gamma9Bit.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable3vBlue: GlobalDefine.ScanBoardRegisterTable.GammaTableBlue), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);
                SendPackage(this.GetPackage(gamma9Bit.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable3vRed: GlobalDefine.ScanBoardRegisterTable.GammaTableRed), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);

                // The 10-bit table goes to the High registers, or the 5v set with isXBit.
                SendPackage(this.GetPackage(gamma10Bit.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable5vGreen: GlobalDefine.ScanBoardRegisterTable.GammaTableGreenHigh), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);
                SendPackage(this.GetPackage(gamma10Bit.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable5vBlue: GlobalDefine.ScanBoardRegisterTable.GammaTableBlueHigh), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);
                SendPackage(this.GetPackage(gamma10Bit.ToByte(), (uint)(isXBit?GlobalDefine.ScanBoardRegisterTable.GammaTable5vRed: GlobalDefine.ScanBoardRegisterTable.GammaTableRedHigh), withoffsetConst, 0, 0), isPublicD, listEquip, isBroad, clientTimeout);

                // The 0x00,0x03 CurrentConfigWriteRegister write follows the nine tables (3000 ms
                // timeout, 100 ms after).
                SendPackage(this.GetPackage(new byte[] { 0x00, 0x03 }, (int)ScanBoardRegisterTable.CurrentConfigWriteRegister, offsetConst, 0, 3000, 100), isPublicD, listEquip, isBroad, clientTimeout);

                // In broadcast mode the calling thread blocks for 2 seconds before the gamma byte,
                // even in bundle mode, where nothing has been sent yet.
                if (SelectedEquipmentManager.Instance.IsBroadcast)
                    Thread.Sleep(2000);

                byte[] freq = new byte[1];
                // This byte is gamma×10, truncated, with 0x40 set when the remainder is at least
                // 0.5. For example, 2.35 gives 23 | 0x40 = 0x57, and 2.2 gives 22 = 0x16.
                freq[0] = (byte)(gamma * 10);
                if ((gamma * 10 - (byte)(gamma * 10)) >= 0.5)
                    freq[0] |= 0x40;
                // The result is that of the gamma-byte write; table-write results are discarded.
                return SendPackage(this.GetPackage(freq, (uint)GlobalDefine.ScanBoardRegisterTable.Freq_Gamma, withoffsetConst), isPublicD, listEquip, isBroad, clientTimeout);
            }
            catch
            {
                return PackageResult.DataNullException;
            }
        }

        /// <summary>
        /// Posts cabinet state 1 for the first selected equipment's IP address; an empty selection
        /// or any failure is swallowed and Normal is returned either way.
        /// </summary>
        public PackageResult UpdateState()
        {
            try
            {
                XxControllerCabinetController.Instance.MxPostCabinetStateOp(SelectedEquipmentManager.Instance.SelectedEquipmentList[0].IpAddress, 1);

            }
            catch
            {

            }

            return PackageResult.Normal;
        }

        /// <summary>
        /// Sends the gamma value and type for the Ids of all selected equipment, with the JSON body
        /// and URL both built by the controller singleton; Normal is returned without checking the
        /// send.
        /// </summary>
        public PackageResult UpdateGamma(float gamma = 2.35f, int gammatype = 3)
        {
            List<ulong> idList = new List<ulong>();
            SelectedEquipmentManager.Instance.SelectedEquipmentList.ForEach(c => idList.Add(c.Id));
            Nova.SampleFrameWork.Common.NormalSingleton<ControllerLib.ControlBase>.Instance.SendURLData(Nova.SampleFrameWork.Common.NormalSingleton<ControllerLib.ControlBase>.Instance.GetGammaJsonStr(idList, gamma, gammatype), Nova.SampleFrameWork.Common.NormalSingleton<ControllerLib.ControlBase>.Instance.GetGammaUrl());
            return PackageResult.Normal;
        }

        /// <summary>
        /// 设置卡亮度
        /// </summary>
        /// <param name="brightPercent"></param>
        private void SetCardBrightness(float brightPercent)
        {
            // A null card or display parameter throws inside the try and is ignored, leaving the
            // percentage unstored.
            try
            {
                card.VarData.DisplayParam.BrightPercent = brightPercent;
            }
            catch
            {

            }
        }
        /// <summary>
        /// 设置卡Gamma值
        /// </summary>
        /// <param name="gammaValue"></param>
        private void SetCardGammaValue(double gammaValue)
        {
            // Stored as float, dropping double precision; a missing card or RGammaInfo is ignored.
            try
            {
                card.VarData.DisplayParam.Gamma.RGammaInfo.Value = (float)gammaValue;
            }
            catch
            {

            }

        }
        /// <summary>
        /// 发送包，因Tlv和V4有些差异，重载发送方法
        /// </summary>
        /// <param name="package"></param>
        /// <param name="isPublicDevice"></param>
        /// <param name="listEquipment"></param>
        /// <param name="isBroadcast"></param>
        /// <param name="clientTimeout"></param>
        /// <returns></returns>
        private PackageResult SendPackage(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000)
        {
            // In bundle mode the package is only queued and UnDefined returned, so callers see no
            // device result. Every package sent here comes from GetPackage, so the cast to
            // PackageRequestV4 holds.
            if (isSaveFile)
            {
                tlvBinPackage.Add(package as PackageRequestV4);
                return PackageResult.UnDefined;
            }
            else
                return dataAccessor.SendData(package, isPublicDevice, listEquipment, isBroadcast, clientTimeout: clientTimeout);
        }

        /// <summary>
        /// Parameter order is sleepTime, timeout, afterTimeout, and most calls pass them
        /// positionally: GetPackage(data, tag, offset, 0, 3000, 100) means no sleep, a 3000 ms
        /// device timeout and a 100 ms after-timeout. Type and ScanBoardIndex stay 0 in every call
        /// here.
        /// </summary>
        private PackageRequestV4 GetPackage(byte[] data, uint tag, int offset, int sleepTime = 0, int timeout = 0, int afterTimeout = 0, int type = 0, int scanboardindex = 0)
        {
            return new PackageRequestV4()
            {
                DataFour = data,
                TagAddr = tag,
                Offset = offset,
                Timeout = timeout,
                SleepTime = sleepTime, Type = type, ScanBoardIndex = scanboardindex, AfterTimeout = afterTimeout
            };
        }

        #endregion
        /// <summary>
        /// Only an empty string gives ParameterException; any other name, null included, returns
        /// Normal and nothing is sent.
        /// </summary>
        public PackageResult SendModuleProgram(string fileName)
        {
            if (fileName == "")
                return PackageResult.ParameterException;
            else
            {


                return PackageResult.Normal;
            }
        }

        /// <summary>
        /// Sends nothing and reports UnSendException.
        /// </summary>
        public PackageResult SendScanBordSmartParam(bool isSmart, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return PackageResult.UnSendException;
        }

        /// <summary>
        /// This and each setter down to SendParamBeforeDistribute send nothing and return
        /// UnDefined.
        /// </summary>
        public PackageResult SetSmartMode(SmartSetMode OEPority)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetOEPority(ModuleOEPolarityType OEPority)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetKillMode(KillMode OEPority)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetSerialRGBCode(byte data)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetConcurrentRGBCode(byte data)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetDataGroupInModule(byte dataGroup)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult ReloadScanParamFromSpiFlash()
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetDataGroupSequenceInModule(byte[] dataGroupSequence)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetRowsCtrlByDataGroupInModule(byte[] rowsCtrlByDataGroup)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetStartPositionOfDataGroupInModule(byte[] startPositionOfDataGroup)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SeModuleDataDirectionType(ModuleDataDirectionType dataDirectionType)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetModulePointTable(byte[] data)
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SetSmartModeGenerateLineTable()
        {
            return PackageResult.UnDefined;
        }

        public PackageResult SendParamBeforeDistribute(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            return PackageResult.UnDefined;
        }

        /// <summary>
        /// Writes to ClrAdjParamToSpiFlash with a 1000 ms sleep and a 1000 ms after-timeout. With
        /// no data it sends 0xFF×4 and waits up to GetSolidTime (15000 ms); with caller data the
        /// device timeout is 2000 ms.
        /// </summary>
        public PackageResult SolidParam(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, byte[] data = null)
        {

            int timeout = 0;

            if (data == null)
            {
                timeout = GetSolidTime(card);
                data = new byte[] { 0xff, 0xff, 0xff, 0xff };
            }
            else
                timeout = 2000;


            return this.SendPackage(GetPackage(data, (uint)GlobalDefine.ClrAdjRegisterTagAddr.ClrAdjParamToSpiFlash, offsetConst, 1000, timeout, 1000), isPublicD, listEquip, isBroad, 30000);
        }

        public void SendFixVlaue(float data)
        {
        }


        /// <summary>
        /// Packs each int as four little-endian bytes, 0x00012345 becoming 0x45, 0x23, 0x01, 0x00,
        /// and writes that table to green, blue and red. Unlike SendGammaInfo there is no ×4
        /// scaling and no 9-bit or 10-bit tables, and every write uses SendPackage defaults. A null
        /// array throws.
        /// </summary>
        public PackageResult SendCustomGamma(int[] gammaValue)
        {
            byte[] data = new byte[gammaValue.Length * 4];

            for (var index = 0; index < gammaValue.Length; index++)
            {
                data[4 * index] = (byte)gammaValue[index];
                data[4 * index + 1] = (byte)(gammaValue[index] >> 8);
                data[4 * index + 2] = (byte)(gammaValue[index] >> 16);
                data[4 * index + 3] = (byte)(gammaValue[index] >> 24);
            }

            SendPackage(GetPackage(data, (uint)GlobalDefine.ClrAdjRegisterTagAddr.GammaTableGreen, withoffsetConst));

            SendPackage(GetPackage(data, (uint)GlobalDefine.ClrAdjRegisterTagAddr.GammaTableBlue, withoffsetConst));

            SendPackage(GetPackage(data, (uint)GlobalDefine.ClrAdjRegisterTagAddr.GammaTableRed, withoffsetConst));

            // Only the CurrentConfigWriteRegister result is returned.
            return SendPackage(GetPackage(new byte[] { 0x00, 0x03 }, (int)ScanBoardRegisterTable.CurrentConfigWriteRegister, offsetConst, 0, 3000, 100));
        }

        /// <summary>
        /// The caller's offset is cast to int and used with ConfigICData and a 2000 ms client
        /// timeout.
        /// </summary>
        public PackageResult SendChipRegisterData(byte[] data, uint offset)
        {
            return this.SendPackage(this.GetPackage(data, (uint)GlobalDefine.ScanBoardRegisterTable.ConfigICData, (int)offset), true, null, false, 2000);
        }

        /// <summary>
        /// Writes at offset 425 of tag 0xA0, within the 512 bytes ReadScanBoardCapabilityParamData
        /// reads.
        /// </summary>
        public PackageResult SendFailEliminationEn(byte[] data)
        {
            return this.SendPackage(this.GetPackage(data, 0xa0, 425), true, null, false, 2000);
        }

        /// <summary>
        /// Sends nothing; this and SendRegisterResetCommand report UnSendException.
        /// </summary>
        public PackageResult SendFailEliminationCommand(byte[] data)
        {
            return PackageResult.UnSendException;
        }

        public PackageResult SendRegisterResetCommand(byte[] data)
        {
            return PackageResult.UnSendException;
        }

        /// <summary>
        /// Builds the 0xA0 data and lets a chip patch it in place through ref. A patch is tried
        /// only when the first chip implements IReplace02Address; the selected mode's chip is then
        /// used if its index is in range, and a selected chip lacking the interface leaves the data
        /// unpatched.
        /// </summary>
        private byte[] GetAddress200Data(ReceiverCard scanboard)
        {
            var data = ReceiverCardOperate.Instance.Scanboard02Data(scanboard, iscabinetchl: false);

            if (scanboard.ChipList == null || scanboard.ChipList.Count == 0)
                return data;



            if (scanboard.ChipList[0] is IReplace02Address)
            {
                var replaceChip = scanboard.ChipList[0] as IReplace02Address;

                if (scanboard.SelectChipModelIndex >= 0 && (scanboard.SelectChipModelIndex <= (scanboard.ChipList.Count - 1)))
                {
                    replaceChip = scanboard.ChipList[scanboard.SelectChipModelIndex] as IReplace02Address;
                }

                if (replaceChip != null)
                {
                    replaceChip.IReplace02Address(ref data, false);
                }
            }

            return data;
        }

        /// <summary>
        /// A fixed 15000 ms whatever the card; GetCalibrationSolidTime returns the same.
        /// </summary>
        public int GetSolidTime(ReceiverCard card)
        {
            return 15000;
        }

        public int GetCalibrationSolidTime(ReceiverCard card)
        {
            return 15000;
        }

        /// <summary>
        /// 获取烧录超时时间（3-UP）
        /// 烧录的时长包含：（1 固定时长 ）（2 系数 *整屏点数） 
        /// 用户判断上流程的导入以及烧录时间
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        public int GetCalibrationSolidOverTime(ReceiverCard card)
        {
            // Float arithmetic on four units per pixel: 256×256 gives (262144 + 65535) × 2000 /
            // 65536 ≈ 9999.97 as the base plus 262144 / 256 × 1.5 = 1536, so 11535 after
            // truncation.
            float baseTime = (float)((card.VarData.Width * card.VarData.Height * 4) + 65535) * 2000 / 65536;
            float addTime = (((card.VarData.Width * card.VarData.Height * 4) / 256) * 1.5f);
            int rt = (int)(baseTime + addTime);
            // Clamped to 1000..100000 ms.
            if (rt < 1000)
                rt = 1000;

            if (rt > 100000)
                rt = 100000;
            return rt;
        }

        /// <summary>
        /// Integer division runs before the multiply, so the time steps by 300 ms per 4096 pixels:
        /// 256×256 gives 1048576 / 65536 = 16, so 4800 ms, and screens under 4096 pixels give 0. A
        /// null card gives 1000.
        /// </summary>
        public int GetCalibrationCorrectTime(ReceiverCard card)
        {
            if (card == null)
                return 1000;

            return (int)(card.VarData.Width * card.VarData.Height * 16) / 65536 * 300;
        }

        /// <summary>
        /// Same steps at 2000 ms per 4096 pixels: 256×256 gives 32000 ms; a null card gives 64000.
        /// </summary>
        public int GetCalibrationCorrectOverTime(ReceiverCard card)
        {
            if (card == null)
                return 64000;

            return (int)(card.VarData.Width * card.VarData.Height * 16) / 65536 * 2000;
        }
    }
}

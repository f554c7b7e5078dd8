/*
 * Builds register-write packages for the receiver card held in CommonConstValue. Each package is a
 * PackageRequestV3 with data bytes, an address and timing values. A package is sent at once
 * through the data accessor, or appended to binPackAge while isSaveFile is true. The batch methods
 * SendScanBord, SetMutiModeData, SendFrequencyData and SendScanBordSmartParam clear binPackAge and
 * raise isSaveFile, then queue a long ordered sequence through private helpers and may log the
 * queue to a text file. Each batch is then flushed: in ECO mode as one merged bin package, in
 * other modes package by package between two connection checks, and NCP runs only queue and log.
 * The smaller public setters each write one or two packages, which join the queue instead when a
 * batch is in progress. Gamma tables, temperature-correction tables, flash layouts and solidify
 * timeouts are computed here from the card's configuration before they are packaged.
 */
using Common.ImageQuality.CommonData;
using Common.ImageQuality.IC;
using Common.Log;
using Common.Params;
using Common.Public.Enums;
using Commom.Helper;
using ChipCommon.Attributes;
using ChipCommon.Interfaces;
using Newtonsoft.Json;
using ProtocalLibComomon;
using ProtocalLibComomon.Logic;
using ScanBoardAccessor.CommonMode;
using ScanBoardAccessor.Opration;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using SI.ControllerNetworkLayer;
using ControllerLib;
using Singleton;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.ChipManager;
using Nova.DMLayer.Object.DisplayParam;
using Nova.DMLayer.Object.ModuleFlash;
using Nova.DMLayer.Object.ScanBoard;
using Nova.DMLayer.Object.ScanBoard.Mode;
using Nova.DMLayer.Object.TemperatureCalibration;
using Nova.PDLayer.Plugins.ChipCommon;
using Nova.SampleFrameWork.Common;
using Nova.SampleFrameWork.Utilities;
using Nova.SILayer.HardwareWrapper;
using Nova.SILayer.InternalObject;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TBSGamma;
using ThirdGenProtocolLib;
using ThirdGenProtocolLib.Common;

/// <summary>
/// 程控v3的指令
/// </summary>
namespace ScanBoardAccessor
{
    /// <summary>
    /// Protocol库v3指令
    /// </summary>
    public class ProtocolLibV3Command : IParamCommand
    {
        /// <summary>
        /// 发送数据的函数
        /// </summary>
        public IDataAccessor dataAccessor = SendScanBoardParameters.Instance.Accessor;

        /// <summary>
        /// 打包发送数据，此并非统一发送，而是分组发送
        /// </summary>
        public List<PackageRequestV3> binPackAge = new List<PackageRequestV3>();

        /// <summary>
        /// 是否是保存到文件
        /// </summary>
        public bool isSaveFile = false;

        public byte[] RGBdata = new byte[4];

        /// <summary>
        /// Gamma数据传送延时
        /// </summary>
        private static readonly int conveyingGammaDataTime = 200;

        /// <summary>
        /// Stored by SendFixVlaue and read only by SendDataToTempFor3_0. When it is above zero,
        /// that method writes its integer part into bytes 1 and 2 of the temperature table; at zero
        /// or below the table uses 120 instead.
        /// </summary>
        public float FixValue { get; set; }

        public ReceiverCard card
        {
            // Reads the shared receiver card on every access, so all methods work on whatever
            // instance CommonConstValue holds at call time. It can be null: SendGamma and a few
            // guards check for that, while most batch code dereferences it directly.
            get { return CommonConstValue.Instance.ReceiverCardInstance; }
        }

        /// <summary>
        ///是否存储列数据
        /// </summary>
        public bool IsSaveCMD
        {
            get
            {
                try
                {
                    // A missing SaveCommand key makes ToString throw, and text that
                    // Convert.ToBoolean cannot parse throws as well. Both land in the catch and
                    // turn command logging off, so only true or false (in any letter case) enable
                    // it.
                    return Convert.ToBoolean(ConfigurationManager.AppSettings["SaveCommand"].ToString());
                }
                catch
                {
                    return false;
                }
            }
        }

        public string CommandFile
        {
            get
            {
                // Directory for the command log files written by SaveCommand and SaveMergeCommand,
                // which create it when it is missing.
                return ConstPathValue.CMDFilePath;
            }
        }

        public int CommandDataLength
        {
            get
            {
                try
                {
                    // Byte limit above which SaveCommand and SaveMergeCommand leave a package's
                    // Data field empty instead of writing its hex dump. A missing or non-numeric
                    // setting gives 256.
                    return Convert.ToInt32(ConfigurationManager.AppSettings["CommandDataLength"].ToString());
                }
                catch
                {
                    return 256;
                }
            }
        }

        /// <summary>
        /// 发送数据到接收卡阀值
        /// </summary>
        /// <param name="data">数据</param>
        public void SendFixVlaue(float data)
        {
            // Nothing is sent here. The value only takes effect when a later batch builds the 3.0
            // temperature table through SendDataToTempFor3_0.
            FixValue = data;
        }

        /// <summary>
        /// 发送普通亮度
        /// </summary>
        /// <param name="brightPercent">亮度</param>
        public PackageResult SendNomalBright(float brightPercent, bool isSendData = true)
        {
            // Maps 0–100 percent onto a 12-bit range and truncates through the uint cast; 50
            // percent gives 2047.5, which becomes 2047 (0x7FF).
            float tempBright = (uint)(brightPercent * 4095 / 100d);

            // The 12-bit value is split across two one-byte writes. The upper eight bits go to the
            // first address, and the lower four bits, moved into the high nibble, go to the
            // second. For 2047 that is 0x7F and 0xF0; 100 percent gives 4095, sent as 0xFF and
            // 0xF0.
            List<PackageRequestV3> packRequestList = new List<PackageRequestV3>();
            //亮度分2包处理
            packRequestList.Add(GetPackage(new byte[] { (byte)(((uint)tempBright >> 4) & 0xFF) }, 0x2000001, 0, 0, 0, 0));
            packRequestList.Add(GetPackage(new byte[] { (byte)(((uint)tempBright << 4) & 0xF0) }, 0x20001E6, 0, 0, 0, 0));

            // Both packages are appended to binPackAge whether or not they are sent now. A batch
            // that calls this with isSendData false therefore carries the brightness in its queue.
            binPackAge.AddRange(packRequestList);

            //默认保存发送的亮度值
            SetCardBrightness(brightPercent);

            // The percent was already stored on the card just above, so it changes even when the
            // send below fails or is skipped. With isSendData, the two packages go out at once as
            // one bin package through the shared accessor, whatever isSaveFile says. A missing
            // accessor returns OtherException.
            if (isSendData)
            {
                if (SendScanBoardParameters.Instance.Accessor == null)
                {
                    return PackageResult.OtherException;
                }
                return SendScanBoardParameters.Instance.Accessor.SendBinData(packRequestList.ToBinPackage(), true);
            }
            else
                return PackageResult.Success;
        }

        /// <summary>
        /// 发送伽马值
        /// </summary>
        /// <param name="gammaValue">伽马值</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendGamma(double gammaValue, bool inCabinet)
        {
            // A missing card stops here with PackageError. Otherwise SendGammaInfo does the work
            // with a 2000 ms timeout, and its result is returned as is, including Undefined when
            // the write was only queued.
            if (card == null)
            {
                return PackageResult.PackageError;
            }
            return SendGammaInfo(gammaValue, inCabinet, 2000);
        }

        /// <summary>
        /// 发送测试帧
        /// </summary>
        /// <param name="testValue">测试帧</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendTestFrame(byte testValue)
        {
            // Called with one argument, this overload wins over the one with optional parameters,
            // because C# prefers a candidate that needs no default values. The write therefore
            // always targets the public device.
            return SendPackage(GetPackage(new byte[] { testValue }, 0x2000101, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 发送测试帧
        /// </summary>
        /// <param name="testValue">测试帧</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendTestFrame(byte testValue, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Passes false for the public-device flag, so listEquip and isBroad choose the target
            // when the package is sent directly rather than queued.
            return SendPackage(GetPackage(new byte[] { testValue }, 0x2000101, 0, 0, 0, 0), false, listEquip, isBroad, 2000);
        }

        /// <summary>
        /// 发送正常测试帧
        /// </summary>
        /// <returns>成功，失败</returns> 
        public PackageResult SendNomalTestFrame()
        {
            // Writes 0x00 to the same address as SendTestFrame. Called with no arguments, this
            // overload wins over the one with optional parameters and targets the public device.
            return SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000101, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 发送正常测试帧
        /// </summary>
        /// <returns>成功，失败</returns> 
        public PackageResult SendNomalTestFrame(List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Same 0x00 write, with the caller's equipment list and broadcast flag deciding the
            // target outside a batch.
            return SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000101, 0, 0, 0, 0), false, listEquip, isBroad, 2000);
        }

        /// <summary>
        /// 黑场测试帧
        /// </summary>
        /// <param name="isBlack">否是黑场</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendBlackTestFrame(bool isBlack)
        {
            // Writes 255 when isBlack is set and 0x00 otherwise. SetKillMode writes 0xFF or 0x00
            // to the same address, so each of the two methods overwrites the other's value.
            if (isBlack)
            {
                return SendPackage(GetPackage(new byte[] { 255 }, 0x2000100, 0, 0, 0, 0), true, null, false, 2000);
            }
            else
            {
                return SendPackage(GetPackage(new byte[] { 0x00 }, 0x2000100, 0, 0, 0, 0), true, null, false, 2000);
            }
        }

        /// <summary>
        /// 锁场测试帧
        /// </summary>
        /// <param name="isLock">是否是锁场</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendLockTestFrame(bool isLock)
        {
            // Writes 255 or 0x00 to the address that SendFrequencyData sets to 0xFF before its
            // sequence and back to 0x00 after it.
            if (isLock)
            {
                return SendPackage(GetPackage(new byte[] { 255 }, 0x2000102, 0, 0, 0, 0), true, null, false, 2000);
            }
            else
            {
                return SendPackage(GetPackage(new byte[] { 0x00 }, 0x2000102, 0, 0, 0, 0), true, null, false, 2000);
            }
        }

        /// <summary>
        /// 发送刷新频率
        /// </summary>
        /// <param name="frequency">频率</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendFrequency(int frequency)
        {
            // The frequency is divided by 8 and rounded with Math.Round's default to-even rule.
            // 3840 gives 480 (0x1E0); a midpoint such as 68 gives 8.5, which rounds to 8.
            int hexClk = (int)Math.Round(frequency / 8.0f, 0);
            byte[] clkBytes = BitConverter.GetBytes(hexClk);
            // Only the three low bytes are kept, low byte first on a little-endian machine, so 480
            // is sent as 0xE0, 0x01, 0x00. Values of 2^24 or more lose their top bits.
            byte[] data = new byte[3] { clkBytes[0], clkBytes[1], clkBytes[2] };

            // The result of this first write is not checked. Only the write of the divided
            // frequency decides whether the final command is sent.
            SendPackage(GetPackage(new byte[] { 5 }, 0x200010C, 0, 0, 0, 0), true, null, false, 2000);
            PackageResult result = SendPackage(GetPackage(data, 0x200010D, 0, 0, 0, 0), true, null, false, 2000);
            if (result == PackageResult.Success)
            {
                // A 20 ms pause separates the frequency data from the final command. When the data
                // write fails, that command is skipped and the failing result is returned.
                Thread.Sleep(20);
                return SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000C1, 0, 0, 0, 0), true, null, false, 2000);
            }
            return result;
        }

        /// <summary>
        /// 发送大Buffer包
        /// </summary>
        /// <param name="isNCP">是否是保存到文件</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendScanBord(bool isNCP = false, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Builds the full parameter set for the selected chip mode as one ordered queue and
            // then flushes it; with isNCP it only queues and logs it. This log entry marks the
            // start; the matching end entry is written only after a successful ECO send.
            LogHelper.WriteLog("大发送", "开始时间");
            // From here on, every SendPackage call only appends to binPackAge and drops the target
            // arguments it was given; the target is chosen at flush time. Clearing the list keeps
            // packages from an earlier run out of this one.
            isSaveFile = true;
            binPackAge.Clear();
            //获取chip
            IChipCommon chip = card.ChipList[card.SelectChipModelIndex] as IChipCommon;

            // The selected ChipList entry is cast to several optional interfaces, and each helper
            // below checks its own interface for null. The IChipCommon cast above is required,
            // because chip is dereferenced below without a null check.
            ICommunication2 chip2 = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            //依次获取BP拓展芯片和IC扩展的芯片
            IChipBPExtendCommunication bpChip = card.ChipList[card.SelectChipModelIndex] as IChipBPExtendCommunication;

            //获取屏体芯片的接口cbbinterface
            ICommonCbbInterface icChip = card.ChipList[card.SelectChipModelIndex] as ICommonCbbInterface;

            //统一模组获取扩展后的包
            IGetICSpecialPackages icExtendPackages = card.ChipList[card.SelectChipModelIndex] as IGetICSpecialPackages;

            //根据芯片类型获取模块芯片配置信息
            ChipBaseProp baseprop = ChipManager.Instance.GetChipBaseProp((Nova.DMLayer.Common.ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType);
            // The decode interface stays null when the chip has no code-chip list or its selected
            // entry lacks IDecodeCbbInterface; the decode-table step below is then skipped.
            IDecodeCbbInterface decodeInterface = null;

            // When the code-chip list is not empty, chip.SelectIndex must be a valid index into
            // it.
            if (chip.CodeChipList != null && chip.CodeChipList.Count > 0 && (chip.CodeChipList[chip.SelectIndex] is IDecodeCbbInterface))
            {
                decodeInterface = chip.CodeChipList[chip.SelectIndex] as IDecodeCbbInterface;
            }

            // The bad-point register flag is set before the send data is built below, on a chip
            // plug-in that has the CBB interface.
            if (baseprop != null && ((baseprop.SupportCbb && ConstFunctionList.Instance.IsSupportScanCbb) || (baseprop.SupportP615 && ConstFunctionList.Instance.IsSupportScanP615)))
            {
                icChip?.SetRegisterBadPoint(false);
            }

            //获取发送数据的包
            AllScanBoardObjectSendParam allData = ScanBoardOperate.Instance.GetAllScanDBSendData(card, isNCP, false, true);

            //频率关闭
            if (card.FreqVersion == FreVerionEnum.OldVersion)
            {
                // Only cards with the old frequency version get the FreqBefore init here, before
                // the RAM packages are queued. SendFrequencyData calls it for every version.
                chip.InitParam(ChipCommon.Enums.TransferState.FreqBefore);
            }

            //decode
            if (decodeInterface != null)
            {
                // The decode table is built from RAM table 3, and the same array is stored at
                // indices 3, 9, 15 and 21, so those four slots share one array object afterwards.
                // RamTable must have at least 22 entries on this path.
                var decodeData = decodeInterface.GetDecodeRamTable(allData.RamTable[3]);
                allData.RamTable[3] = decodeData;
                allData.RamTable[9] = decodeData;
                allData.RamTable[15] = decodeData;
                allData.RamTable[21] = decodeData;
            }

            //IC的RAM必须放到IC发送之前
            ScanBoardOperate.Instance.ScanDBSendPackageList(allData, card, false, false, false);

            // The RAM and group packages were queued just above by ScanDBSendPackageList, ahead of
            // every other packet in this batch. With isNCP the three start packets are simply
            // queued. Otherwise they are sent directly below, before the whole queue.
            if (isNCP)
            {
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000C6, 50), isPublicD, listEquip, isBroad);

                //关闭模组的程序（停止刷新）
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000001), isPublicD, listEquip, isBroad);

                //恢复发送正常帧
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x20001E6), isPublicD, listEquip, isBroad);
            }
            else
            {
                // dataAccessor.SendData does not look at isSaveFile. These three writes therefore
                // reach the device immediately, each with a 30 s timeout, while everything else
                // waits in the queue.
                PackageResult ret = dataAccessor.SendData(GetPackage(new byte[1] { 0x00 }, 0x10000C6, 50), isPublicD, listEquip, isBroad, 30000);
                // The three results are combined with a bitwise OR, so the check below passes only
                // when that combined value equals Success.
                ret |= dataAccessor.SendData(GetPackage(new byte[1] { 0x00 }, 0x2000001), isPublicD, listEquip, isBroad, 30000);
                ret |= dataAccessor.SendData(GetPackage(new byte[1] { 0x00 }, 0x20001E6), isPublicD, listEquip, isBroad, 30000);

                if (ret != PackageResult.Success)
                {
                    // On failure the flag is reset before returning, so later single-package calls
                    // send again. binPackAge keeps whatever was queued until the next batch clears
                    // it.
                    isSaveFile = false;
                    return ret;
                }
            }

            // 0x20 goes to the address SendTestFrame writes. The batch writes 0x00 there again
            // after SetStep2, so the two writes bracket most of the queue.
            SendPackage(GetPackage(new byte[] { 0x20 }, 0x2000101), isPublicD, listEquip, isBroad);
            // Uses the default targets while its neighbours pass the caller's. Since the package
            // is only queued, the difference has no effect here.
            SendPackage(GetPackage(card.Scanboard02Info.SendDataDisplay, 0x2000800));//防死机
            SendPackage(GetPackage(new byte[] { 0x00, 0x40 }, 0x20004A2), isPublicD, listEquip, isBroad);
            //主模式失效压黑后，再发送unlock指令使得功能生效，否则从模式在赶场时会丢失ic的flag信息
            Function func = card.Program?.IniInfo?.functions?.FirstOrDefault(w => w.Byte == "0x02000230" && w.Bit == 5);
            // The two-byte unlock is queued only when the program's ini function list has an
            // enabled entry for byte 0x02000230, bit 5.
            if (func != null && func.Enable)
            {
                SendPackage(GetPackage(new byte[] { 0xf0, 0xff }, 0x20004FC), isPublicD, listEquip, isBroad);    //unlock
            }
            // SendCardSoftThreshold reads card.ConstData down to CorrectionThreshold with no null
            // checks, so those objects must exist. The block below checks the same chain level by
            // level.
            SendCardSoftThreshold(card, isPublicD, listEquip, isBroad);

            if ((card != null)
                && (card.ConstData != null)
                && (card.ConstData.CabinetConstructionInfo != null)
                && (card.ConstData.CabinetConstructionInfo.PropertySet != null)
                && (card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet != null))
            {
                if (card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.IsGalnoTix)
                {
                    // SwitchState 0, 1 and 2 queue 0x05, 0x01 and 0x08 to the same address; any
                    // other state queues nothing there.
                    switch (card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.SwitchState)
                    {
                        case 0:
                            SendPackage(GetPackage(new byte[1] { 0x05 }, 0x200018F, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                            break;
                        case 1:
                            SendPackage(GetPackage(new byte[1] { 0x01 }, 0x200018F, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                            break;
                        case 2:
                            SendPackage(GetPackage(new byte[1] { 0x08 }, 0x200018F, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                            break;
                        default:
                            break;
                    }

                    // SpeedLevel is sent as stored. The start and stop fan values below are
                    // doubled and cast to a byte, so 45 becomes 90.
                    SendPackage(GetPackage(new byte[1] { card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.SpeedLevel }, 0x2000105, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[1] { (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.StartFan * 2) }, 0x200019E, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//温度转速开温度对应值
                    SendPackage(GetPackage(new byte[1] { (byte)(card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.StopFan * 2) }, 0x200019F, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//温度转速关温度对应值
                }
                else
                {
                    // Without the GalnoTix flag, StopFan goes out as two bytes: first a plain byte
                    // cast, then the result of DecimalToByte.
                    SendPackage(GetPackage(new byte[2] { (byte)card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.StopFan, card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.StopFan.DecimalToByte() }, 0x200049F, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }
            }
            
            // Transition R, G and B go to this address only when correction thresholds are enabled
            // and transition ranges are switched on. SendCardSoftThreshold has already queued R,
            // G, B and V to a different address.
            if ((card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.CorrectionThreshold?.Enable == true) &&
                FunctionConfigHelper.ControlParam.IsTransitionRangeEnable)
            {
                var temp = card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold;
                SendPackage(GetPackage(new byte[3] { (byte)temp.TransitionR , (byte) temp.TransitionG, (byte) temp.TransitionB }, 0x20004C1), isPublicD, listEquip, isBroad);
            }

            //快门模拟CW
            byte sm = (byte)(card?.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.ShutterFitMode == 1 ? 5 : 0);
            // The shutter value is 5 when ShutterFitMode is 1 and 0 for every other mode, and it
            // is queued in both cases.
            SendPackage(GetPackage(new byte[] {sm }, 0x20004C7), isPublicD, listEquip, isBroad);

            // SetColorGamutInfo passes fixed targets, which only matter outside a batch; here its
            // two packages simply join the queue.
            SetColorGamutInfo();

            // When the record list is null, comparing against its null count is false, so the loop
            // does not run. Each record keeps its own address and its three timing values.
            for (int i = 0; i < ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList?.Count; i++)
            {
                SendPackage(GetPackage(
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].ParamsData,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].ScanBdAddr,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].DelayMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].OverMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].AfterOverMillisecond), isPublicD, listEquip, isBroad);
            }

            if (ConstFunctionList.Instance.IsSupportHighBitDepth)
            {
                // Defaults used when no common parameter matches the current mode: 0.0625 for the
                // low-gray coefficient and 0 for the gray number.
                double lowGrayCalculation = 0.0625;
                int grayNumber = 0;

                // 取模组通用参数
                List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
                ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);

                // ElementAtOrDefault yields null for an out-of-range mode index. The lookup then
                // matches an entry whose name is null, if there is one.
                var value = modelCommonParams.FirstOrDefault(f => f.Item1 == card.Modes.ElementAtOrDefault(card.SelectChipModelIndex));
                if (value != null)
                {
                    lowGrayCalculation = ImageEngineConverter.ConvertLowGraySetToValue(value.Item2.GrayCoefficient);
                    grayNumber = value.Item2.GrayNumber;
                }
                // FormateVonversion turns the gamma table into fifteen packages. They are queued
                // with default targets and go out with the rest of the batch.
                Dictionary<GammaSource, List<Dictionary<bool, int[]>>> gt = GammaCommon.Instance.GetGammaTable(lowGrayCalculation, grayNumber);
                List<PackageRequestV3> gammaPackages = FormateVonversion(gt);
                if (gammaPackages != null)
                {
                    foreach (var item in gammaPackages)
                    {
                        SendPackage(item);
                    }
                }
            }

            // The queue keeps this order: flash layout, NCP space data, frequency-open plus chip
            // packages, BP extension, decode-chip packages, then IC special packages. The decode
            // and IC helpers receive fixed targets, which make no difference while batching.
            SetFlashPackage(isPublicD, listEquip, isBroad);
            SetNcpSpace(isPublicD, listEquip, isBroad);
            SetStep1(chip, chip2, isPublicD, listEquip, isBroad);
            SetStepBPDataGroupExtend(bpChip, isPublicD, listEquip, isBroad);
            SetDecodeParam(chip, true, null, false);
            SetICSpecialPackage(icExtendPackages, true, null, false);

            // The physical group bytes are derived from the cabinet construction info and queued
            // as one package.
            ReceiverCardOperate.Instance.GetRealPhysicalGroup(out List<byte> rgb, card.ConstData.CabinetConstructionInfo);
            SendPackage(GetPackage(rgb.ToArray(), 0x24000000), isPublicD, listEquip, isBroad); // 物理组数

            // SetStep2 toggles the frequency register for the supported versions. The 0x00 write
            // that follows ends the 0x20 written earlier to the same address.
            SetStep2(chip, isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000101), isPublicD, listEquip, isBroad);

            // Big data records are queued on the first send, on an explicit big-table send, or
            // when the point table has changed. Otherwise they are left out of this batch.
            if (Common.Params.ConstValue.IsFirstSendBigTable || (Common.Params.ConstValue.IsSendBigTable || Common.Params.ConstValue.IsPointTableDataChange))   // 查看组包点表时是否发送点表
            {
                for (int i = 0; i < ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList?.Count; i++)
                {
                    SendPackage(GetPackage(
                        ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].ParamsData,
                        ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].ScanBdAddr,
                        ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].DelayMillisecond,
                        ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].OverMillisecond,
                        ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].AfterOverMillisecond), isPublicD, listEquip, isBroad);
                }
            }

            // TempCalibrationInfo is dereferenced here, so it must be set on the card. Bit 1
            // (value 2) is then forced on or off by LowGrayCorrectEn: 0x51 becomes 0x53 with it
            // on, and 0x53 becomes 0x51 with it off.
            byte thermaCalEn = card.TempCalibrationInfo.ThermaCalEn;
            //根据V值重置TC开关
            if (card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.LowGrayCorrectEn == true)
                thermaCalEn = (byte)(2 | thermaCalEn);
            else
                thermaCalEn = (byte)(~2 & thermaCalEn);
            // The old-format temperature table is used only when it has data and a file name.
            // Otherwise both the table and its switch packets are skipped.
            if ((card.TempCalibrationInfo != null) && card.TempCalibrationInfo.Data != null && card.TempCalibrationInfo.Data.Length > 0 && !string.IsNullOrEmpty(card.TempCalibrationInfo.FileName))
            {
                TemperatureCalibrationInfo _tempCalibration = card.TempCalibrationInfo;
                // Only the first decompressed entry is used. The two-byte switch and
                // blend-parameter packet is queued whenever the dictionary is not empty.
                Dictionary<string, byte[]> tempDict = ZipUtils.DecompressionData(_tempCalibration.Data);
                if (tempDict.Count > 0)
                {
                    //TC开关与降温方案参数
                    SendPackage(GetPackage(new byte[2] { thermaCalEn, _tempCalibration.ThermaCalBlendPara }, 0x20001F9, 100), isPublicD, listEquip, isBroad);

                    // The shared ConstValue.TempCalibrationData cache is updated when the table
                    // differs. A later run with the same table then skips the re-send unless a
                    // big-table send is forced.
                    bool isSameTable = Helper.ByteArraysEqual((tempDict.ElementAt(0).Value), Common.Params.ConstValue.TempCalibrationData);
                    if (!isSameTable)
                    {
                        Common.Params.ConstValue.TempCalibrationData = tempDict.ElementAt(0).Value;
                    }
                    if (Common.Params.ConstValue.IsFirstSendBigTable || (Common.Params.ConstValue.IsSendBigTable || !isSameTable)) //不点击发送点表则不发送点表
                    {
                        // The 0x05 and 0x00 writes to 0x1000075 bracket the table. The order is:
                        // clear, write the table, run the checksum step with its 300/1700/1000 ms
                        // timings, the four-byte write, then release.
                        SendPackage(GetPackage(new byte[1] { 0x05 }, 0x1000075, 100), isPublicD, listEquip, isBroad);//清空TC表
                        SendPackage(GetPackage(tempDict.ElementAt(0).Value, 0x2C000000, 100), isPublicD, listEquip, isBroad);//TC数据
                        SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000F0, 300, 1700, 1000, 0), isPublicD, listEquip, isBroad);//大数据校验和等
                        SendPackage(GetPackage(new byte[4] { 5, 1, 0, 0 }, 0x3D000032), isPublicD, listEquip, isBroad);
                        SendPackage(GetPackage(new byte[] { 0x00 }, 0x1000075, 100), isPublicD, listEquip, isBroad);
                    }

                    // These three writes are queued whenever the table decompressed to at least
                    // one entry, whether or not the table itself was re-sent.
                    SendPackage(GetPackage(new byte[1] { 0xc0 }, 0x45000200, 100), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[1] { 0x51 }, 0x600034E, 0), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[1] { 0x00 }, 0x6000353, 0), isPublicD, listEquip, isBroad);
                }
                // isSaveFile is still true at this point, so the test reduces to isNCP. Only NCP
                // output gets this solidify write, with a sleep sized by GetSolidTime and a 3000
                // ms timeout.
                if (isSaveFile && isNCP)
                {
                    int solidTime = GetSolidTime(card);
                    SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000A8, solidTime, 3000, 0, 0), isPublicD, listEquip, isBroad);
                }
            }

            // SendThermal handles the new-format table and runs even after the old-format block
            // above. Both can therefore queue writes to 0x20001F9, 0x600034E, 0x6000353 and
            // 0x45000200, with the later ones last in the queue.
            SendThermal(isPublicD, listEquip, isBroad);

            //发送完所有发送指令后，再发送22位和18位的头部RAM指令
            //22位加Xbit
            Send22bitPlus(chip, isPublicD, listEquip, isBroad);

            // The 22-bit packets were queued just above with ismode false. The image-quality
            // switches queued next may add a later write to 0x200019C, which then follows the
            // bit-width byte queued by Send22bitPlus.
            SetImageQualitySwitch(isNCP);

            // Queues the register reset only for chip types whose base properties support it.
            SetResetCommandOnReset(card, chip2, isPublicD, listEquip, isBroad);

            // The low-gray switch pair is queued for every driver chip type except the one
            // excluded inside that method.
            SendLowGraySwitchWidthApplyCmd(isPublicD, listEquip, isBroad);

            //把亮度值发送出去
            SendNomalBright(card.VarData.DisplayParam.BrightPercent, false);

            // isSaveFile is true on every path that reaches here, so the inner tests are driven by
            // isNCP and the cabinet flags. The brightness packets just above were added straight
            // to binPackAge by SendNomalBright with isSendData false.
            if (isSaveFile)
            {
                if (isNCP)
                {
                    SendPackage(GetPackage(new byte[1] { 0x3 }, 0x1000011, 0, 10000, 300, 0), isPublicD, listEquip, isBroad);
                }

                // The factory-area branch needs NCP output, publish type 1, SolidToFactory and
                // RestoreFactorySetting together. It writes the threshold flag, runs the large
                // SRAM check with a 262144 ms timeout, then solidifies with 170 and with 4, both
                // using the calibration solidify times.
                if (isNCP && card.ConstData.CabinetConstructionInfo.FilePropertySet.PulishType == 1 && card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.SolidToFactory
                    && ConstFunctionList.Instance.RestoreFactorySetting)
                {
                    //阀值需要写到原始区
                    SendPackage(GetPackage(new byte[1] { 0x51 }, 0x60003E2, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[1] { 0x00 }, 0x1000095, 0, 262144/*0x40000*/, 4096/*0x1000*/), isPublicD, listEquip, isBroad);//大sram校验
                    SendPackage(GetPackage(new byte[1] { 170 }, 0x10000A8, GetCalibrationSolidTime(card), GetCalibrationSolidOverTime(card), 1000), isPublicD, listEquip, isBroad);//固化到flash
                    SendPackage(GetPackage(new byte[1] { 4 }, 0x10000A8, GetCalibrationSolidTime(card), GetCalibrationSolidOverTime(card), 1000), isPublicD, listEquip, isBroad);//主模式固化出场区 

                }
                else if (isNCP && card.ConstData.CabinetConstructionInfo.FilePropertySet.PulishType == 0 && ConstFunctionList.Instance.RestoreFactorySetting)
                {
                    // With publish type 0 nothing is sent. The card's SolidToFactory flag is
                    // cleared instead, so later runs skip the factory-area branch until the flag
                    // is set again.
                    card.ConstData.CabinetConstructionInfo.PropertySet.FunctionFlagPropertySet.SolidToFactory = false;
                }

                if (isNCP)
                {
                    // The user-area solidify (0x00) follows on every NCP run, after the factory
                    // branch when that branch ran.
                    SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000A8, GetCalibrationSolidTime(card), GetCalibrationSolidOverTime(card), 1000), isPublicD, listEquip, isBroad);//固化到用户区
                }
            }

            // Two writes to 0x1000011 with timings scaled to the card size: 5 with the
            // factory-area timeout, then 0 with the theoretical time as its sleep.
            if (isNCP)
            {
                //按接收卡个数，动态延时
                SendPackage(GetPackage(new byte[1] { 5 }, 0x1000011, 0, GetFactoryAreaOverTime(card), 200, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(new byte[1] { 0 }, 0x1000011, GetFactoryAreaTheoryTime(card), GetFactoryAreaOverTime(card), 1000, 0), isPublicD, listEquip, isBroad);
            }

            // The closing 0x01 pairs with the 0x00 written to the same address at the start of the
            // run.
            SendPackage(GetPackage(new byte[1] { 0x01 }, 0x10000C6, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            PackageResult result = PackageResult.Undefined;
            // With isNCP nothing is transmitted: the queue is only logged when logging is enabled,
            // the flag is cleared, and Success is returned. binPackAge still holds the packages
            // after the return.
            if (isNCP)
            {
                SaveCommand();
                isSaveFile = false;
                return PackageResult.Success;
            }
            else
            {
                //ECO赶点要批量发送，将数据打包发送
                try
                {
                    // ECO merges the whole queue into one byte array and sends it as a single
                    // package with address 0. Only here do isPublicD, listEquip and isBroad reach
                    // the accessor in this mode.
                    if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.ECO)
                    {
                        byte[] datas = new BinOperate().GetBinPage(binPackAge);

                        isSaveFile = false; //如果不置为false，发送不出去
                        PackageRequestV3 packageRequestV3 = GetPackage(datas, 0);
                        result = dataAccessor.SendBinData(packageRequestV3, isPublicD, listEquip, isBroad);

                        // When logging is on, both the itemised queue and the merged package are
                        // appended to CommandThree.txt.
                        SaveCommand();
                        SaveMergeCommand(packageRequestV3);

                        if (result != PackageResult.Success)
                        {
                            return result;
                        }

                        // After a successful merged send, the controller is asked to refresh the
                        // selected cards. The gamma is then pushed with type 3 unless the card
                        // uses a custom gamma.
                        UpdateState();
                        if (!CommonConstValue.Instance.ReceiverCardInstance.VarData.DisplayParam.Gamma.IsCustomGamma)
                        {
                            UpdateGamma(SendScanBoardParameters.Instance.GammaValue, 3);
                        }

                        LogHelper.WriteLog("大发送", "结束时间");
                    }
                    //串口，在线需要使用ChannelInfo发送，不用用快速方式处理
                    else
                    {
                        //为了防止中间断开导致设置不成功，重新发送数据前再次检测是否连接成功，
                        isSaveFile = false;
                        // Other connection modes send each queued package separately. The target
                        // arguments are used only for the connection checks before and after; each
                        // package is passed to SendData on its own.
                        if (!IsConnected(isPublicD, listEquip, ref result))
                        {
                            return PackageResult.ConnectionDialog;
                        }
                        foreach (var curPackageRequestV3 in binPackAge)
                        {
                            result = dataAccessor.SendData(curPackageRequestV3);
                            // The loop stops at the first failing package and the rest of the
                            // queue is not sent. That failure is returned unless the second
                            // connection check fails.
                            if (result != PackageResult.Success)
                            {
                                break;
                            }
                        }

                        // The queue is logged even after a partial send.
                        SaveCommand();

                        if (!IsConnected(isPublicD, listEquip, ref result))
                        {
                            return PackageResult.ConnectionDialog;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any exception during the flush is logged and reported as OtherException.
                    LogHelper.WriteLog("SendScanBord.senddataError", ex);
                    result = PackageResult.OtherException;
                }
            }

            return result;
        }

        void SetResetCommandOnLowGrayCorrect(ReceiverCard receiverCard, IChipCommon chip, bool isPublicD, List<AbstractEquipment> listEquip, bool isBroad)
        {
            // A null chip sends nothing. The ChipAttribute on the chip's assembly supplies the
            // factory. For MultiChipFreq1_0 cards with either of the two factories checked here,
            // the reset is skipped. Otherwise 0x01 goes to 0x1000090 with a 100 ms sleep and a
            // 2000 ms timeout.
            if (chip == null)
                return;
            var attr = chip.GetType().Assembly.GetCustomAttribute(typeof(ChipAttribute)) as ChipAttribute;

            if (receiverCard.FreqVersion == FreVerionEnum.MultiChipFreq1_0
                && (attr.ChipFactory == ChipCommon.Enums.ChipFactoryEnum.ChengDu ||
                attr.ChipFactory == ChipCommon.Enums.ChipFactoryEnum.WuHanALK))
            {//低灰校正受频率影响，发送配置下去的时候不应该冲AP寄存器
                return;
            }

            SendPackage(GetPackage(new byte[1] { 0x01 }, 0x1000090, 100, 2*1000, 0, 0), isPublicD, listEquip, isBroad);
        }

        void SetColorGamutInfo()
        {
            // Nothing is sent unless both the target and the LED gamut are set and
            // GetICCMatrixCoef returns a non-empty coefficient array.
            var imageQualityInfo = Helper.GetImageQualityList(card);
            if (imageQualityInfo.Value?.ColorGamutInfo?.TargetColorGamnut != null && imageQualityInfo.Value?.ColorGamutInfo?.LEDColorGamnut != null)
            {
                var presult = ColorManagerCoefConvert.GetICCMatrixCoef(imageQualityInfo.Value.ColorGamutInfo);
                if (presult == null || presult.Item1 == null || presult.Item1.Length == 0)
                {
                    return;
                }
                // Each coefficient is split into a low byte and a high byte, kept in separate
                // arrays. The low-byte array has one extra leading slot for a flag. A coefficient
                // of 0x0123 puts 0x23 into data and 0x01 into data1.
                byte[] data = new byte[presult.Item1.Length + 1];
                byte[] data1 = new byte[presult.Item1.Length];

                for (int i = 0; i < presult.Item1.Length; i++)
                {
                    data[i + 1] = (byte)presult.Item1[i];
                    data1[i] = (byte)(presult.Item1[i] >> 8);
                }

                // The flag byte is 0x00 when ColorIndex is 0 and 0x04 otherwise.
                var isColorIndexZero = (ON_OFF_State.Instance.ColorIndex == 0);
                data[0] = (byte)(isColorIndexZero ? 0x00 : 0x04);
                // The low bytes with the flag and the high bytes go to two addresses. The fixed
                // targets and the 2000 ms timeout only apply outside a batch.
                SendPackage(GetPackage(data, 0x2000130), true, null, false, 2000);
                SendPackage(GetPackage(data1, 0x200017D), true, null, false, 2000);

            }
        }

        /// <summary>
        /// 复位软件
        /// </summary>
        /// <param name="receiverCard">模型</param>
        void SetResetCommandOnReset(ReceiverCard receiverCard, ICommunication2 chip, bool isPublicD, List<AbstractEquipment> listEquip, bool isBroad)
        {
            // The chip type comes from the first module's DriverChipType. GetChipBaseProp must
            // return a value, because it is dereferenced directly. When SupportReset is set, 0x01
            // goes to 0x1000090 with a 100 ms sleep and a 60 ms timeout.
            ChipBaseProp chipBaseProp = ChipManager.Instance.GetChipBaseProp((Nova.DMLayer.Common.ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType);
            if (chipBaseProp.SupportReset)
            {
                SendPackage(GetPackage(new byte[1] { 0x01 }, 0x1000090, 100, 60, 0, 0), isPublicD, listEquip, isBroad);
            }
        }

        /// <summary>
        /// 32*256阀值发送
        /// </summary>
        /// <param name="card">模型</param>
        void SendCardSoftThreshold(ReceiverCard card, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // The threshold object is read whether or not correction is enabled, because the
            // dynamic-correction part at the end uses it in both cases.
            CabinetCorrectionThreshold cabinetCorrectionThreshold = card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold;
            if (card.ConstData.CabinetConstructionInfo.PropertySet.FourthCorrectParameter.CorrectionThreshold.Enable)
            {
                // Each coefficient is scaled by 2048 and sent as a 16-bit value, R, G, B then V,
                // low byte first. The high byte comes from the UInt16 cast shifted right by 8, so
                // a coefficient of 1.0 gives 2048 and a high byte of 0x08.
                byte[] dat = new byte[8];
                dat[0] = (byte)(cabinetCorrectionThreshold.TotalGrayScaleCofeR * 2048);
                dat[1] = (byte)(((UInt16)(cabinetCorrectionThreshold.TotalGrayScaleCofeR * 2048)) >> 8);
                dat[2] = (byte)(cabinetCorrectionThreshold.TotalGrayScaleCofeG * 2048);
                dat[3] = (byte)(((UInt16)(cabinetCorrectionThreshold.TotalGrayScaleCofeG * 2048)) >> 8);
                dat[4] = (byte)(cabinetCorrectionThreshold.TotalGrayScaleCofeB * 2048);
                dat[5] = (byte)(((UInt16)(cabinetCorrectionThreshold.TotalGrayScaleCofeB * 2048)) >> 8);
                dat[6] = (byte)(cabinetCorrectionThreshold.TotalGrayScaleCofeV * 2048);
                dat[7] = (byte)(((UInt16)(cabinetCorrectionThreshold.TotalGrayScaleCofeV * 2048)) >> 8);
                SendPackage(GetPackage(dat, 0x2000501), isPublicD, listEquip, isBroad);

                // 0x05 enables the threshold. The transition bytes follow only when soft
                // thresholds are supported; otherwise four zeros go to that address.
                SendPackage(GetPackage(new byte[1] { 0x05 }, 0x20004F4), isPublicD, listEquip, isBroad);
                if (ConstFunctionList.Instance.IsSupportSoftThreshold)
                {
                    SendPackage(GetPackage(new byte[4] { (byte)cabinetCorrectionThreshold.TransitionR, (byte)cabinetCorrectionThreshold.TransitionG, (byte)cabinetCorrectionThreshold.TransitionB, (byte)cabinetCorrectionThreshold.TransitionV }, 0x20004FE), isPublicD, listEquip, isBroad);
                }
                else
                {
                    SendPackage(GetPackage(new byte[4] { 0x00, 0x00, 0x00, 0x00 }, 0x20004FE), isPublicD, listEquip, isBroad);
                }
            }
            else
            {
                // In the disabled case the enable byte goes first, then zero transitions, then
                // eight zero coefficient bytes, the reverse of the enabled branch's order.
                byte[] dat1 = new byte[8];
                dat1[0] = 0x00;
                dat1[1] = 0x00;
                dat1[2] = 0x00;
                dat1[3] = 0x00;
                dat1[4] = 0x00;
                dat1[5] = 0x00;
                dat1[6] = 0x00;
                dat1[7] = 0x00;
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x20004F4), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(new byte[4] { 0x00, 0x00, 0x00, 0x00 }, 0x20004FE), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(dat1, 0x2000501), isPublicD, listEquip, isBroad);
            }

            // Both threshold arrays and the start byte stay zero unless DynamicCorrectionV2 is on.
            // Without it, nothing is sent in this part.
            byte[] downThreshold = new byte[3] { 0, 0, 0 };
            byte[] upThreshold = new byte[3] { 0, 0, 0 };

            byte gammaStartPoint = 0;
            if (Common.Params.ConstFunctionList.Instance.DynamicCorrectionV2)
            {
                // The down and up gamma thresholds are sent as 24-bit values, low byte first; bits
                // above 23 are dropped.
                downThreshold[0] = (byte)(cabinetCorrectionThreshold.CabinetThresholdDownGamma);
                downThreshold[1] = (byte)((cabinetCorrectionThreshold.CabinetThresholdDownGamma) >> 8);
                downThreshold[2] = (byte)((cabinetCorrectionThreshold.CabinetThresholdDownGamma) >> 16);

                upThreshold[0] = (byte)cabinetCorrectionThreshold.CabinetThresholdUpGamma;
                upThreshold[1] = (byte)((cabinetCorrectionThreshold.CabinetThresholdUpGamma) >> 8);
                upThreshold[2] = (byte)((cabinetCorrectionThreshold.CabinetThresholdUpGamma) >> 16);

                // Bit 4 holds the down enable and bit 5 the up enable, plus a constant 3. Both on
                // gives 0x33, down only gives 0x13, and neither gives 0x03.
                gammaStartPoint = (byte)(((cabinetCorrectionThreshold.CabinetThresholdDownEn ? 1 : 0) << 4) + ((cabinetCorrectionThreshold.CabinetThresholdUpEn ? 1 : 0) << 5) + 3);

                SendPackage(GetPackage(downThreshold, 0x2000438, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(upThreshold, 0x200043B, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(new byte[] { gammaStartPoint }, 0x200044C, 50, 0, 0, 0), isPublicD, listEquip, isBroad);//分段阀值以及开关
            }
        }

        /// <summary>
        /// 22bit和+bit发送
        /// </summary>
        /// <param name="ismode">是否是模式切换</param>
        void Send22bitPlus(IChipCommon chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, bool ismode = false)
        {
            //没有图像质量就不发送了
            if (!(card.ChipListImageQuality?.Count > 0) || !ConstFunctionList.Instance.IsSupportNew22bit)
            {
                // Returns before reading any image-quality configuration when the card has no
                // image-quality chips or the new 22-bit feature is off.
                return;
            }
            // ImageList：全部模式参数
            Dictionary<CollectModelParent, ImageEngineCollectInfo> ImageList = ImageQuiltyHelper.GetConfigByJson(card);
            // 过滤，筛选指定模式参数
            var imageTemp = ImageList.Where(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == card.Modes[card.SelectChipModelIndex]);
            // 模组通用参数
            List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
            // 取模组通用参数
            ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);
            // imageTemp is a deferred Where query over the configurations whose runtime ModeName
            // property equals the current mode. Every enumeration below (foreach, Any, First,
            // FirstOrDefault) runs the reflection filter again. Only MultiChipFreq1_0 chips get a
            // per-frequency packet in this loop.
            foreach (var item in imageTemp)
            {
                var pair = item.Key;

                if (pair == null || chip.FrequencyDefaults == null || !chip.FrequencyDefaults.Any())
                {
                    continue;
                }
                if (chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq1_0)
                {
                    // The packet address embeds the index of the frequency default whose fixed
                    // value or range maximum equals the configuration's collect frequency. Index 0
                    // gives 0x37002010 and index 3 gives 0x37032010. The hex parse yields such an
                    // address only for a single-digit index from 0 to 9.
                    int index = chip.FrequencyDefaults.IndexOf(chip.FrequencyDefaults.FirstOrDefault(x => x.FixedValue == pair.CollectHz || x.RangeValueMax == pair.CollectHz));

                    var iemodel = item.Value;
                    // 不为空时发送新的低灰22bit值指令
                    if (iemodel != null && iemodel.ImageQualityConfig != null)
                    {
                        // Five bytes: bit width, bit depth, start-gray flag, then R and G gray
                        // levels packed as low and high nibble (R 2 with G 3 gives 0x32), then B.
                        SendPackage(GetPackage(new byte[]
                        {
                                (byte)iemodel.ImageQualityConfig.SelectBitWide,//22 bit位宽选择
                                (byte)iemodel.ImageQualityConfig.SelectBitDepth,//22 bit位深选择
                                (byte)(iemodel.ImageQualityConfig.IsCheckStartGrayLevel ? 0x01 : 0x00),//22 bit起始灰阶调用
                                (byte)(iemodel.ImageQualityConfig.SelectGrayLevelR + (iemodel.ImageQualityConfig.SelectGrayLevelG << 4)),
                                (byte)iemodel.ImageQualityConfig.SelectGrayLevelB},
                                Convert.ToUInt32(string.Format("370{0}2010", index), 16), 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    }
                }
            }
            //获取模组通用配置,若有配置项则发低灰校正与相位抖动开关
            if (modelCommonParams == null || modelCommonParams.Any() == false || !imageTemp.Any())
            {
                // Stops when there are no common parameters or no configuration matched the
                // current mode.
                return;
            }
            // At least one mode entry matched above, so First has an entry.
            var newTemp = modelCommonParams.FirstOrDefault(x => x.Item1 == imageTemp.First().Key.ModeName);// 过滤，筛选指定模式参数
            // 0x55 means on and 0x00 off for the low-gray correction and phase jitter switches.
            if (newTemp?.Item2 != null)
            {
                SendPackage(GetPackage(new byte[2]
               {
                                    (byte)(newTemp.Item2.IsCheckAirspace ? 0x55 : (byte)0x00),
                                    (byte)(newTemp.Item2.PhaseJitter ? 0x55 : (byte)0x00)
               },
                                   0x20004C3, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//低灰校正与相位抖动开关
                // Sends the bit depth of the first matching configuration.
                SendPackage(GetPackage(new byte[] { (byte)(imageTemp.First().Value.ImageQualityConfig.SelectBitDepth) }, 0x20001D8, 0, 0, 0, 0), isPublicD, listEquip, isBroad);

                // Byte 412 of the scan-board data must exist here. Its low three bits are kept and
                // the bit width goes into the high nibble, so 0x05 with width 6 gives 0x65. The
                // width falls back to 6 when there is no configuration.
                byte[] scanboard02Data = ReceiverCardOperate.Instance.Scanboard02Data(card, false);
                int selectBitWide = 6;
                var iemodel = imageTemp?.FirstOrDefault().Value;
                if (iemodel != null)
                {
                    selectBitWide = iemodel?.ImageQualityConfig?.SelectBitWide ?? 6;
                }
                // Mode-switch runs skip this write.
                if (!ismode)
                {
                    //保留低三位，高位赋值为位宽
                    int resultTemp = scanboard02Data[412] & 7 | (byte)(selectBitWide << 4);
                    SendPackage(GetPackage(new byte[] { (byte)resultTemp }, 0x200019C, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }
            }
        }

        /// <summary>
        /// 发送18Bit Gamma表
        /// </summary>
        /// <param name="clientTimeout"></param>
        /// <param name="isPublicDevice"></param>
        /// <param name="listEquipment"></param>
        /// <param name="isBroadcast"></param>
        /// <param name="gammaTable">R、G、B的偶数以及奇数表</param>
        /// <returns></returns>
        public PackageResult Set18BitGammaTable(Tuple<byte[], byte[], byte[], byte[], byte[], byte[]> gammaTable,
            bool isPublicDevice = true,
            List<AbstractEquipment> listEquipment = null,
            bool isBroadcast = false, int clientTimeout = 30000)
        {
            // Returns PackageError for a null tuple and Success otherwise, whatever the individual
            // sends return. Null or empty arrays are skipped. Every write passes true as the
            // public-device flag and a 2000 ms timeout.
            if (gammaTable == null)
            {
                return PackageResult.PackageError;
            }

            // Items 1–3 and items 4–6 go to two groups of three addresses 0x200 apart; the second
            // group starts at 0x2A000800.
            if (gammaTable.Item1 != null && gammaTable.Item1.Length > 0)
            {
                SendPackage(GetPackage(gammaTable.Item1, 0x2A000000), true, listEquipment, isBroadcast, 2000);
            }
            if (gammaTable.Item2 != null && gammaTable.Item2.Length > 0)
            {
                SendPackage(GetPackage(gammaTable.Item2, 0x2A000200), true, listEquipment, isBroadcast, 2000);
            }
            if (gammaTable.Item3 != null && gammaTable.Item3.Length > 0)
            {
                SendPackage(GetPackage(gammaTable.Item3, 0x2A000400), true, listEquipment, isBroadcast, 2000);
            }
            if (gammaTable.Item4 != null && gammaTable.Item4.Length > 0)
            {
                SendPackage(GetPackage(gammaTable.Item4, 0x2A000800), true, listEquipment, isBroadcast, 2000);
            }
            if (gammaTable.Item5 != null && gammaTable.Item5.Length > 0)
            {
                SendPackage(GetPackage(gammaTable.Item5, 0x2A000A00), true, listEquipment, isBroadcast, 2000);
            }
            if (gammaTable.Item6 != null && gammaTable.Item6.Length > 0)
            {
                SendPackage(GetPackage(gammaTable.Item6, 0x2A000C00), true, listEquipment, isBroadcast, 2000);
            }
            return PackageResult.Success;
        }

        #region "模组程控V3.0专有命令"

        private static bool IsConnected(bool isPublicD, List<AbstractEquipment> listEquip, ref PackageResult res)
        {
            // The public-device check always runs. For a non-public target, a second check against
            // the first entry of listEquip replaces its result. A null list passes null, and an
            // empty list makes the index throw. res is set only on failure and otherwise keeps its
            // value.
            bool isConnected = Nova.SampleFrameWork.Common.NormalSingleton<PollingScannerLogic>.Instance.CheckOneScannerState(0x01, 100, 0, null);
            if (!isPublicD)
            {
                isConnected = Nova.SampleFrameWork.Common.NormalSingleton<PollingScannerLogic>.Instance.CheckOneScannerState(0x01, 100, 0, listEquip?[0]);
            }

            if (!isConnected)
            {
                res = PackageResult.ConnectionDialog;
            }

            return isConnected;
        }

        /// <summary>
        /// 保存命令，用于单步测试
        /// </summary>
        /// <param name="filename">文件</param>
        public void SaveCommand(string filename = "")
        {
            // Nothing is written unless the SaveCommand setting is true. An empty name writes to
            // CommandThree.txt; any other name is placed in the same directory. All I/O errors are
            // swallowed.
            if (IsSaveCMD)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(filename))
                    {
                        filename = Path.Combine(CommandFile, "CommandThree.txt");
                    }
                    else
                    {
                        filename = Path.Combine(CommandFile, filename);
                    }

                    if (!Directory.Exists(CommandFile))
                    {
                        Directory.CreateDirectory(CommandFile);
                    }
                    if (!File.Exists(filename))
                    {
                        using (File.Create(filename))
                        {
                        }
                    }
                    // Each call appends a header with the time and the queue count, then one line
                    // per package. A line holds the address and length in uppercase hex (a
                    // 313-byte package shows length 139), the timings, and the data as two-digit
                    // hex.
                    File.AppendAllText(filename, string.Format("时间：{0}，指令总数：{1}\r\n\r\n", DateTime.Now.ToString(), binPackAge.Count));

                    string sdata = "";

                    foreach (var item in binPackAge)
                    {
                        sdata = "";
                        // Packages longer than CommandDataLength are written with an empty Data
                        // field.
                        if (item.DataThree.Length <= CommandDataLength)
                        {
                            sdata = string.Join(" ", item.DataThree.Select(r => r.ToString("x2")).ToList());
                        }

                        File.AppendAllText(filename, "Addr:" + item.ScanboardAddr.ToString("x").ToUpper() + "\tData.length:" + item.DataThree.Length.ToString("x").ToUpper()
                            + string.Format("\tSleepTime:{0}", item.SleepTime) + string.Format("\tOverTime:{0}", item.Timeout) + string.Format("\tAfterOverTime:{0}", item.AfterTimeout) + string.Format("\tSpendTime:{0}", item.SpendTime)
                            + "\tData:" + sdata + "\n");
                    }
                    File.AppendAllText(filename, "时间：" + DateTime.Now.ToString() + "，指令完结\r\n");
                }
                catch { }
            }
        }

        /// <summary>
        /// 保存合并后的包命令，用于单步测试
        /// </summary>
        /// <param name="package">合并后的数据</param>
        public void SaveMergeCommand(PackageRequestV3 package = null, string filename = "")
        {
            // A null package writes nothing. The header always reports one merged command, and the
            // package line uses the same format as SaveCommand.
            if (package == null)
                return;

            if (IsSaveCMD)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(filename))
                    {
                        filename = Path.Combine(CommandFile, "CommandThree.txt");
                    }
                    else
                    {
                        filename = Path.Combine(CommandFile, filename);
                    }
                    if (!Directory.Exists(CommandFile))
                    {
                        Directory.CreateDirectory(CommandFile);
                    }
                    if (!File.Exists(filename))
                    {
                        using (File.Create(filename))
                        {
                        }
                    }

                    File.AppendAllText(filename, "时间：" + DateTime.Now.ToString() + "，Merge指令总数：1\r\n\r\n");

                    string sdata = "";

                    sdata = "";
                    if (package.DataThree.Length <= CommandDataLength)
                    {
                        sdata = string.Join(" ", package.DataThree.Select(r => r.ToString("x2")).ToList());
                    }

                    File.AppendAllText(filename, "Addr:" + package.ScanboardAddr.ToString("x").ToUpper() + "\tMergeData.length:" + package.DataThree.Length.ToString("x").ToUpper()
                        + string.Format("\tSleepTime:{0}", package.SleepTime) + string.Format("\tOverTime:{0}", package.Timeout) + string.Format("\tAfterOverTime:{0}", package.AfterTimeout) + string.Format("\tSpendTime:{0}", package.SpendTime)
                        + "\tData:" + sdata + "\n");

                    File.AppendAllText(filename, "指令完结\r\n");
                }
                catch { }
            }
        }

        /// <summary>
        /// 发送多模式数据
        /// </summary>
        /// <param name="isNCP">是否NCP</param>
        /// <param name="isPublicD">是否发送位置是广播</param>
        /// <param name="listEquip">发送位置列表（非广播时才能使用该值）</param>
        /// <param name="isBroad">是否广播</param>
        /// <returns>成功，失败</returns>
        public PackageResult SetMutiModeData(bool isNCP = false, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Builds a reduced queue for a mode switch, with no fan, flash, threshold or
            // high-bit-depth gamma packets. The image-quality and 22-bit steps run in mode-switch
            // form. The queue is logged to Mode_Three.txt and flushed like SendScanBord, except
            // that NCP runs return without sending.
            isSaveFile = true;
            binPackAge.Clear();
            //获取chip
            IChipCommon chip = card.ChipList[card.SelectChipModelIndex] as IChipCommon;
            ICommunication2 chip2 = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            //依次获取BP拓展芯片和IC扩展的芯片
            IChipBPExtendCommunication bpChip = card.ChipList[card.SelectChipModelIndex] as IChipBPExtendCommunication;

            //统一模组获取扩展后的包
            IGetICSpecialPackages icExtendPackages = card.ChipList[card.SelectChipModelIndex] as IGetICSpecialPackages;

            IDecodeCbbInterface decodeInterface = null;
            if (chip.CodeChipList != null && chip.CodeChipList.Count > 0 && chip.CodeChipList[chip.SelectIndex] is IDecodeCbbInterface)
            {
                decodeInterface = chip.CodeChipList[chip.SelectIndex] as IDecodeCbbInterface;
            }

            //获取发送数据的包
            AllScanBoardObjectSendParam allData = ScanBoardOperate.Instance.GetAllScanDBSendData(card, isNCP, false, true);

            // The Xbit and 18-bit settings are patched into the first group's data before the
            // package list is built, so the queued group data carries them.
            ReplaceXbitSwitch(allData.GroupDataList[0].Data);

            //decode表
            if (decodeInterface != null)
            {
                // As in SendScanBord, one decode table derived from RAM table 3 is shared by slots
                // 3, 9, 15 and 21.
                var decodeData = decodeInterface.GetDecodeRamTable(allData.RamTable[3]);
                allData.RamTable[3] = decodeData;
                allData.RamTable[9] = decodeData;
                allData.RamTable[15] = decodeData;
                allData.RamTable[21] = decodeData;
            }

            //IC的RAM必须放到IC发送之前
            ScanBoardOperate.Instance.ScanDBSendPackageList(allData, card,false,true,false);

            // Outside NCP output, SendScanBord sends this start packet directly; here it is always
            // queued.
            PackageResult result =  SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000C6, 50), isPublicD, listEquip, isBroad);

            if (!isSaveFile && result != PackageResult.Success)
            {
                return result;
            }

            // The stop and normal-frame writes are queued only outside NCP output, whereas
            // SendScanBord queues them in both cases.
            if (!isNCP)
            {
                //关闭模组的程序（停止刷新）
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000001), isPublicD, listEquip, isBroad);
                //恢复发送正常帧
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x20001E6), isPublicD, listEquip, isBroad);
            }
            // The 0x20 written here is cleared by the 0x00 write to the same address after
            // SetStep2, which has a 50 ms sleep.
            SendPackage(GetPackage(new byte[] { 0x20 }, 0x2000101), isPublicD, listEquip, isBroad);

            SetColorGamutInfo();

            // These records are queued without their after-timeout, which GetPackage then sets to
            // 0.
            for (int i = 0; i < ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList?.Count; i++)
            {
                SendPackage(GetPackage(
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].ParamsData,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].ScanBdAddr,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].DelayMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].OverMillisecond), isPublicD, listEquip, isBroad);
            }

            // These helpers get fixed targets, which have no effect inside the batch.
            SetNcpSpace(true, null, false);

            SetStep1(chip, chip2, true, null, false);
            SetStepBPDataGroupExtend(bpChip, true, null, false);
            SetDecodeParam(chip, true, null, false);
            SetICSpecialPackage(icExtendPackages, true, null, false);

            // Same bit 1 rule as in SendScanBord. Here the switch and the blend parameter go to
            // two one-byte addresses, and only when IsSwitchEnable is set; no table data is sent.
            byte thermaCalEn = card.TempCalibrationInfo.ThermaCalEn;
            //根据V值发送TC开关
            if (card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.LowGrayCorrectEn==true)
                thermaCalEn = (byte)(2 | thermaCalEn);
            else
                thermaCalEn = (byte)(~2 & thermaCalEn);
            if ((card.TempCalibrationInfo != null) 
                && card.TempCalibrationInfo.IsSwitchEnable 
                && (card.TempCalibrationInfo.Data != null)
                && card.TempCalibrationInfo.Data.Length > 0)
            {
                TemperatureCalibrationInfo _tempCalibration = card.TempCalibrationInfo;
                Dictionary<string, byte[]> tempDict = ZipUtils.DecompressionData(_tempCalibration.Data);
                if (tempDict.Count > 0)
                {
                    SendPackage(GetPackage(new byte[1] { thermaCalEn }, 0x20001F9, 100), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[1] { _tempCalibration.ThermaCalBlendPara }, 0x20001FA, 100), isPublicD, listEquip, isBroad);
                }
            }

            SendThermal(isPublicD, listEquip, isBroad);
            //发送完所有发送指令后，再发送22位和18位的头部RAM指令
            Send22bitPlus(chip, true, null, false,true);

            // isMode true makes the image-quality methods skip the O-value, 0x10000A7 and 18-bit
            // writes.
            SetImageQualitySwitch(isNCP, true, null, false, true);

            var baseprop = ChipManager.Instance.GetChipBaseProp((Nova.DMLayer.Common.ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType);
            // This reset write uses a 2000 ms timeout with a 100 ms after-delay, longer than the
            // 60 ms timeout in SetResetCommandOnReset.
            if (baseprop.SupportReset)
            {
                SendPackage(GetPackage(new byte[1] { 0x01 }, 0x1000090, 100, 2*1000, 100, 0), isPublicD, listEquip, isBroad);
            }

            SetStep2(chip, true, null, false);
            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000101, 50), isPublicD, listEquip, isBroad);

            // Brightness is queued only outside NCP output.
            if (!isNCP)
            {
                SendNomalBright(card.VarData.DisplayParam.BrightPercent, false);
            }

            if (isNCP)
            {
                // Same pair of size-scaled writes to 0x1000011 as in SendScanBord.
                SendPackage(GetPackage(new byte[1] { 0x05 }, 0x1000011, 0, GetFactoryAreaOverTime(card), 200, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x1000011, GetFactoryAreaTheoryTime(card), GetFactoryAreaOverTime(card), 1000, 0), isPublicD, listEquip, isBroad);
            }

            SendPackage(GetPackage(new byte[1] { 0x01 }, 0x10000C6, 50), isPublicD, listEquip, isBroad);

            // The queue is logged before sending, so the file shows it even when the send fails.
            SaveCommand("Mode_Three.txt");

            if (isNCP)
            {
                isSaveFile = false;
                return PackageResult.Success;
            }
            else
            {
                //ECO赶点要批量发送，将数据打包发送
                if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.ECO)
                {
                    // ECO sends the merged queue, waits two seconds, then asks the controller to
                    // refresh the cards. The refresh runs whatever the send returned.
                    byte[] datas = new BinOperate().GetBinPage(binPackAge);

                    isSaveFile = false;
                    result = dataAccessor.SendBinData(GetPackage(datas, 0), isPublicD, listEquip, isBroad);

                    Thread.Sleep(2*1000);
                    UpdateState();
                }
                else
                {
                    //为了防止中间断开导致设置不成功，重新发送数据前再次检测是否连接成功，
                    isSaveFile = false;
                    // Other modes send package by package between two connection checks and stop
                    // at the first failure, as SendScanBord does.
                    if (!IsConnected(isPublicD, listEquip, ref result))
                    {
                        return PackageResult.ConnectionDialog;
                    }
                    foreach (var curPackageRequestV3 in binPackAge)
                    {
                        result = dataAccessor.SendData(curPackageRequestV3);
                        if (result != PackageResult.Success)
                        {
                            break;
                        }
                    }

                    if (!IsConnected(isPublicD, listEquip, ref result))
                    {
                        return PackageResult.ConnectionDialog;
                    }
                }
                return result;
            }
        }

        void ReplaceXbitSwitch(byte[] datas)
        {
            // Arrays shorter than 412 bytes are left unchanged. Byte 412 is assembled from a low
            // three-bit field plus the bit width in its high nibble.
            if (datas == null || datas.Length < 412)
            {
                return;
            }
            if (ON_OFF_State.Instance.IsXbitEN)
            {
                // With Xbit on, byte 37 becomes 18. Bytes 370 and 412 follow the current mode's
                // configuration when one exists.
                datas[37] = 18;
                int selectBitWide = 6;  //设置一个初始值，目的防止机种中无低灰图像质量
                // ImageList：全部模式参数
                Dictionary<CollectModelParent, ImageEngineCollectInfo> ImageList = ImageQuiltyHelper.GetConfigByJson(card);
                // 过滤，筛选指定模式参数
                var imageTemp = ImageList.Where(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == card.Modes[card.SelectChipModelIndex]);
                // FirstOrDefault on an empty match yields a default pair whose Value is null.
                // Bytes 370 and 412 then keep their values, apart from the width step below.
                var iemodel = imageTemp?.FirstOrDefault().Value;
                if (iemodel != null)
                {
                    selectBitWide = iemodel?.ImageQualityConfig?.SelectBitWide ?? 6;
                    datas[370] = (byte)(iemodel?.ImageQualityConfig?.IsOGrayscale == true ? 0x03 : 0x00); //Xbit变成正常帧的相位抖动
                    datas[412] = (byte)(iemodel?.ImageQualityConfig?.IsO22bit == true ? 0x05 : 0x00); //Xbit变成正常帧的22bit
                }
                // The low three bits of byte 412 are kept and the width goes into the high nibble.
                // With IsO22bit true and width 6, 0x05 becomes 0x65.
                var result = ((datas[412] & 7) | (byte)(selectBitWide << 4));
                datas[412] = (byte)result;
            }

            //若18BitEN开关开 则屏体输出数据强制切换为22bit
            if (ON_OFF_State.Instance.Bit18Switch && ConstFunctionList.Instance.IsSupport18BitV2)
            {
                // Runs after the Xbit block and overrides it. Byte 37 becomes GrayDepth plus 2,
                // capped at 16 (12 gives 14, 14 or more gives 16). Byte 412 becomes 0x05, which
                // clears any bit width in the high nibble.
                datas[37] = (byte)((card.ConstData.CapabilityParam.GrayDepth + 2) > 16 ? 16 : (card.ConstData.CapabilityParam.GrayDepth + 2));
                datas[412] = 0x05;
            }
        }
    
        /// <summary>
        /// 发送频率
        /// </summary>
        /// <param name="isPublicD">是否发送位置是广播</param>
        /// <param name="listEquip">发送位置列表（非广播时才能使用该值）</param>
        /// <param name="isBroad">是否广播</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendFrequencyData(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Rebuilds the frequency-related parameters between a lock and black-field write at
            // the start and their release at the end. The stopwatch times the queue build and then
            // the ECO send, and both durations are logged.
            Stopwatch stopWatch=new Stopwatch();
            stopWatch.Start();
            isSaveFile = true;
            binPackAge.Clear();
            PackageResult ret = PackageResult.Undefined;
            //获取chip
            IChipCommon chip = card.ChipList[card.SelectChipModelIndex] as IChipCommon;

            ICommunication2 chip2 = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            //依次获取BP拓展芯片和IC扩展的芯片
            IChipBPExtendCommunication bpChip = card.ChipList[card.SelectChipModelIndex] as IChipBPExtendCommunication;

            //统一模组获取扩展后的包
            IGetICSpecialPackages icExtendPackages = card.ChipList[card.SelectChipModelIndex] as IGetICSpecialPackages;

            //获取屏体芯片的cbb接口
            ICommonCbbInterface icChip = card.ChipList[card.SelectChipModelIndex] as ICommonCbbInterface;

            //锁场
            SendPackage(GetPackage(new byte[1] { 0xff }, 0x2000102, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(new byte[1] { 0x20 }, 0x2000101), isPublicD, listEquip, isBroad);//黑场模式压黑

            // For MultiChipFreq_3 and MultiChip_Other_Freq chips with the CBB interface, the
            // bad-point flag is set to false, and the card's display data is queued when present.
            if ((chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq_3 || chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChip_Other_Freq) && icChip != null)
            {
                icChip.SetRegisterBadPoint(false);

                if (card.Scanboard02Info.SendDataDisplay != null)
                {
                    SendPackage(GetPackage(card.Scanboard02Info.SendDataDisplay, 0x2000800, 0, 0, 0, 0), true);//防死机
                }
            }

            //Freq close
            chip.InitParam(ChipCommon.Enums.TransferState.FreqBefore);

            // The FreqBefore init just above runs for every version. MultiChipFreq1_0 queues the
            // chip packages minus the excluded addresses, the BP extension, SetStep2, reset,
            // low-gray switch and gamma. Every other version takes the else branch.
            if (chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq1_0)
            {
                SetStep1WithoutImageEngineboot(chip, chip2, true, null, false);

                SetStepBPDataGroupExtend(bpChip, true, null, false);
                // SendGamma runs with isSaveFile forced true and then restored. Its register write
                // is queued, but on the Xbit path SendGammaInfo sends the 22-bit tables at once
                // with SendBinData, ahead of the flush.
                var tempFlag = isSaveFile;

                SetStep2(chip, true, null, false);
                SetResetCommandOnReset(card, chip2, isPublicD, listEquip, isBroad);
                SendLowGraySwitchWidthApplyCmd(isPublicD, listEquip, isBroad);

                //发送Gamma
                isSaveFile = true;
                SendGamma(ScanBoardAccessor.SendScanBoardParameters.Instance.GammaValue, ScanBoardAccessor.SendScanBoardParameters.Instance.HaveCabinet);
                isSaveFile = tempFlag;
            }
            else
            {
                // Queues group 02 data, gamma, the 1B register groups, reset and the low-gray
                // switch, in that order.
                Send02AdressDataIgnoreAutoAdjustAdress(chip, isPublicD, listEquip, isBroad);

                var tempFlag = isSaveFile;
                isSaveFile = true;
                SendGamma(ScanBoardAccessor.SendScanBoardParameters.Instance.GammaValue, ScanBoardAccessor.SendScanBoardParameters.Instance.HaveCabinet);
                isSaveFile = tempFlag;

                Send1bAdressData(isPublicD, listEquip, isBroad);

                SetResetCommandOnReset(card, chip2, isPublicD, listEquip, isBroad);

                SendLowGraySwitchWidthApplyCmd(isPublicD, listEquip, isBroad);
            }
            // Version-specific extras follow the branch above. OldVersion adds the chip packages,
            // the auto-refresh data and a second FreqBefore init.
            if (chip.ChipPlugin.VsFreqVersion == FreVerionEnum.OldVersion)
            {
                SetStep1WithoutImageEngineboot(chip, chip2, true, null, false);
                SendAutoRefreshData(isPublicD, listEquip, isBroad);
                chip.InitParam(ChipCommon.Enums.TransferState.FreqBefore);
            }
            else if (chip.ChipPlugin.VsFreqVersion == FreVerionEnum.Freq1_0)
            {
                SetStep1WithoutImageEngineboot(chip, chip2, true, null, false);
                SetStepBPDataGroupExtend(bpChip, true, null, false);
            }
            else if ((chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq_3 || chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChip_Other_Freq) && icChip != null)
            {
                //OE
                byte[] oeTable = ScanBoardOperate.Instance.GetOETable(card);

                if (oeTable != null)
                {
                    SendPackage(GetPackage(oeTable, 0x6000000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }

                var ramTables = ScanBoardOperate.Instance.GetRamTable(card);

                if (ramTables.ContainsKey(4))
                {
                    SendPackage(GetPackage(ramTables[4], 0xE000000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }

                if (ramTables.ContainsKey(5))
                {
                    SendPackage(GetPackage(ramTables[5], 0xF000000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }

                //配置参数
                if (ramTables.ContainsKey(2))
                {
                    SendPackage(GetPackage(ramTables[2], 0x1000000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }

                if (chip2 != null)
                {
                    //套餐包
                    List<PDLayer.Bin.Block> listb = chip2.GetPackages<PDLayer.Bin.Block>();

                    for (int i = 0; i < listb?.Count; i++)
                    {
                        SendPackage(GetPackage(listb[i].Data, listb[i].RegisterAddr, listb[i].SleepTime, listb[i].OverTime, listb[i].AfterOverTime, 0), isPublicD, listEquip, isBroad);
                    }
                }
            }
            // IC special packages are queued for every version.
            SetICSpecialPackage(icExtendPackages, true, null, false);

            // These two writes undo the lock and black writes queued at the start.
            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000101, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//关黑场

            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000102, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//取消锁场

            // The queue is logged to Freq_Three.txt before sending.
            SaveCommand("Freq_Three.txt");

            //ECO赶点要批量发送，将数据打包发送
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.ECO)
            {
                // ECO sends one merged package. The build and send durations are logged, and the
                // merged package is logged to Freq_RealSendThree.txt. No card refresh follows
                // here.
                byte[] datas = new BinOperate().GetBinPage(binPackAge);

                isSaveFile = false;
                PackageRequestV3 packageRequestV3 = GetPackage(datas, 0);
                LogHelper.WriteLog(new MsgInfo()
                {
                    Caption = "小发送组包时长",
                    Content = $"{stopWatch.Elapsed.TotalMilliseconds}",
                });
                stopWatch.Restart();
                ret = dataAccessor.SendBinData(packageRequestV3, isPublicD, listEquip, isBroad);

                LogHelper.WriteLog(new MsgInfo()
                {
                    Caption = "小发送实际发送时长",
                    Content = $"{stopWatch.Elapsed.TotalMilliseconds}",
                });
                SaveMergeCommand(packageRequestV3, "Freq_RealSendThree.txt");
                return ret;
            }
            else
            {
                //为了防止中间断开导致设置不成功，重新发送数据前再次检测是否连接成功，
                isSaveFile = false;
                // In other modes a failing package returns its result at once, without logging.
                // After a full send, the queue is logged to Freq_RealSendThree.txt, and Success is
                // returned if the second connection check passes.
                if (!IsConnected(isPublicD, listEquip, ref ret))
                {
                    return PackageResult.ConnectionDialog;
                }
                foreach (var curPackageRequestV3 in binPackAge)
                {
                    ret = dataAccessor.SendData(curPackageRequestV3);
                    if (ret != PackageResult.Success)
                    {
                        isSaveFile = false;
                        return ret;
                    }
                }
                SaveCommand("Freq_RealSendThree.txt");

                if (!IsConnected(isPublicD, listEquip, ref ret))
                {
                    return PackageResult.ConnectionDialog;
                }
                return PackageResult.Success;
            }
        }

        /// <summary>
        /// 低灰校正开关反压黑时发送寄存器
        /// </summary>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        void SendLowGraySwitchWidthApplyCmd(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Skipped for the one driver chip type named in the test. Otherwise LowGrayCorrectEn
            // selects 5 or 0 for two writes, and the second waits up to 2000 ms with a 100 ms
            // after-delay. A missing setting counts as off.
            if (card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType != (int)Nova.DMLayer.Common.ModuleChipType.Chip_MBI5756) // 37Dx-21-008 限定卡
            {
                bool isWork = card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.LowGrayCorrectEn ?? false;
                SendPackage(GetPackage(new byte[1] { (byte)(isWork ? 5 : 0) }, 0x200049E, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(new byte[1] { (byte)(isWork ? 5 : 0) }, 0x10000C7, 0, 2*1000, 100, 0), isPublicD, listEquip, isBroad);
            }
        }

        /// <summary>
        /// 发送1b修正参数
        /// </summary>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        void Send1bAdressData(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // The register groups go out in one package to 0x1B000000 with a 50 ms sleep.
            // SendChipRegisterData writes parts of the same area at an offset.
            SendPackage(GetPackage(ScanBoardOperate.Instance.GetRegGroups(card), 0x1B000000, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// 发送02相关参数忽略AutoAdjustRefreshRate下的地址
        /// </summary>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        void Send02AdressDataIgnoreAutoAdjustAdress(IChipCommon chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Group data is fetched fresh for this call. Only the first group is patched and sent,
            // in three slices.
            List<GroupData> groupdatas = ScanBoardOperate.Instance.GetGroupDataList(card, true, false, true);
            byte Gamma = 0x00;

            // With new-format temperature info, the switch byte is 0x51 or 0x50 from IsSwitch,
            // read from a default instance when the calculation failed. Bit 1 then follows
            // LowGrayCorrectEn, so IsSwitch on with low-gray on gives 0x53.
            if (card.TemperatureCalibrationInfoNew != null)
            {
                var cData = card.TemperatureCalibrationInfoNew;
                if (!card.TemperatureCalibrationInfoNew.CalcSuccess)
                {
                     cData = new TemperatureCalibrationInfoNew();
                }
                var temp = (byte)(cData.IsSwitch ? 0x51 : 0x50);
                //根据V值判断开始
                if (card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.LowGrayCorrectEn == true)
                    temp = (byte)(2 | temp);
                else
                    temp = (byte)(~2 & temp);

                Gamma = temp;
            }
            else
            {
                // Without it, 0x51 or 0x50 is ORed with the old ThermaCalEn after that byte's bit
                // 1 is set or cleared. ThermaCalEn 0, with the switches off and low-gray on, gives
                // 0x52.
                int state = (card.TempCalibrationInfo.IsThermaCalEn || card.TemperatureCalibrationInfoNew?.IsSwitch == true) ? 0x51 : 0x50;
                byte temp = card.TempCalibrationInfo.ThermaCalEn;
                //根据V值判断开始
                if (card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.LowGrayCorrectEn==true)
                    temp = (byte)(2 | temp);
                else
                    temp = (byte)(~2 & temp);
                Gamma = (byte)(state | temp);
            }

            // The selected decode chip's packages are overlaid onto the group data before sending;
            // no other chip's packages are read.
            List<PDLayer.Bin.Block> listpB = new List<PDLayer.Bin.Block>();
            if (chip?.CodeChipList != null && chip.CodeChipList.Count > 0)
            {
                ICommunication2 iCommunication2 = chip.CodeChipList[chip.SelectIndex] as ICommunication2;
                if (iCommunication2 != null)
                {
                    listpB = iCommunication2.GetPackages<PDLayer.Bin.Block>();
                    listpB = listpB ?? new List<PDLayer.Bin.Block>();
                }
            }
            
            if (groupdatas != null && groupdatas.Count > 0)
            {
                GroupData groupdata = groupdatas[0];
                ReplaceFrequencyVersion(chip, groupdata.Data);
                // Bytes 0x101 and 0x102 get the black (0x20) and lock (0xFF) values queued at the
                // start of SendFrequencyData, so the bulk write below keeps them. Byte 0x1F9 gets
                // the switch byte computed above.
                groupdata.Data[0x101] = 0x20;
                groupdata.Data[0x102] = 0xFF;
                groupdata.Data[0x1F9] = Gamma; //Gamma降温开关 

                foreach (var item in listpB)
                {
                    byte[] Buffer = item.Data;
                    //只取低3位
                    int add = (int)item.RegisterAddr & 0xFFF;
                    int len = Buffer != null ? Buffer.Length : 0;

                    // Only packages whose address starts with 0x0200 are copied, at the offset
                    // given by the address's low twelve bits: 0x0200014A lands at 0x14A. Other
                    // addresses are skipped.
                    if (!IsAddrStartWith0200(item.RegisterAddr))
                    {
                        continue;
                    }

                    Array.Copy(Buffer, 0, groupdata.Data, add, len);
                }

                // The Xbit and 18-bit settings are applied after the overlay, so they win over
                // decode-chip values at bytes 37, 370 and 412.
                ReplaceXbitSwitch(groupdata.Data);

                // Three slices are sent: 0x000–0x138 (313 bytes), 0x14A–0x1AA (97) and 0x1CA–0x1FF
                // (54). Bytes 0x139–0x149 and 0x1AB–0x1C9 are not written, and the group data must
                // be at least 512 bytes long.
                byte[] Data = new byte[313];
                byte[] Data1 = new byte[97];
                byte[] Data2 = new byte[54];
                Array.Copy(groupdata.Data, 0, Data, 0, Data.Length);
                Array.Copy(groupdata.Data, 0x14A, Data1, 0, Data1.Length);
                Array.Copy(groupdata.Data, 0x1CA, Data2, 0, Data2.Length);
                SendPackage(GetPackage(Data, 0x2000000, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(Data1, 0x200014A, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
                SendPackage(GetPackage(Data2, 0x20001CA, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
                // With Xbit on, 0x65 goes to 0x10000A7 with a 3000 ms timeout and a 200 ms
                // after-delay.
                if (ON_OFF_State.Instance.IsXbitEN)
                {
                    SendPackage(GetPackage(new byte[1] { 0x65 }, 0x10000A7, 0, 3000, 200, 0), isPublicD, listEquip, isBroad);
                }
            }
        }

        /// <summary>
        /// 替换数据中的FreqVersion
        /// </summary>
        /// <param name="chip">IC</param>
        /// <param name="datas">被替换的数据</param>
        void ReplaceFrequencyVersion(IChipCommon chip, byte[] datas)
        {
            if (chip == null && datas == null && datas.Length < 131)
            {
                return;
            }

            // Maps the plug-in's frequency version to the code stored at byte 130. Versions
            // outside the map, such as MultiChip_Other_Freq, leave that byte unchanged.
            Dictionary<FreVerionEnum, byte> versionCodes = new Dictionary<FreVerionEnum, byte>() {
                        { FreVerionEnum.OldVersion, 0x00 },
                        { FreVerionEnum.Freq1_0, 0x01 },
                        { FreVerionEnum.MultiChipFreq1_0, 0x03 },
                        { FreVerionEnum.MultiChipFreq_3, 0x05 } };

            if (versionCodes.ContainsKey(chip.ChipPlugin.VsFreqVersion))
            {
                datas[130] = versionCodes[chip.ChipPlugin.VsFreqVersion];
            }
        }

        /// <summary>
        /// addr是否以0200开头
        /// </summary>
        /// <param name="addr">地址</param>
        /// <returns>以0200开头返回true</returns>
        private bool IsAddrStartWith0200(long addr)
        {
            // Compares bits 16–31 of the address: 0x0200014A gives 0x0200 and passes, while
            // 0x1B000000 gives 0x1B00 and fails.
            return (((addr >> 16) & 0xFFFF) == 0x0200);
        }

        /// <summary>
        /// Gamma数据发送
        /// </summary>
        /// <param name="gammaValue">Gamma值</param>
        /// <param name="inCabinet">是否在箱体中</param>
        /// <param name="clientTimeout">超时时间</param>
        /// <returns>发送结果</returns>
        private PackageResult SendGammaInfo(double gammaValue, bool inCabinet, int clientTimeout = 30000)
        {
            try
            {
                // Outside a cabinet nothing is sent and the card's gamma stays unchanged.
                if (!inCabinet)
                {
                    return PackageResult.UnsupportInCabinetSetGammaZero;
                }
                //添加高灰度功能的处理
                if (ConstFunctionList.Instance.IsSupportHighBitDepth)
                {
                    // The high bit-depth path uses the same defaults and mode lookup as
                    // SendScanBord. It returns before the gamma register write and before the
                    // card's gamma value is updated.
                    double calculationMethod = 0.0625;

                    int grayNumber = 0;

                    // 取模组通用参数
                    List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
                    ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);

                    var value = modelCommonParams.FirstOrDefault(f => f.Item1 == card.Modes.ElementAtOrDefault(card.SelectChipModelIndex));
                    if (value != null)
                    {
                        calculationMethod = ImageEngineConverter.ConvertLowGraySetToValue(value.Item2.GrayCoefficient);
                        grayNumber = value.Item2.GrayNumber;
                    }
                    Dictionary<GammaSource, List<Dictionary<bool, int[]>>> gt = GammaCommon.Instance.GetGammaTable(calculationMethod, grayNumber);
                    List<PackageRequestV3> gammaPackages = FormateVonversion(gt);
                    if (gammaPackages == null)
                    {
                        return PackageResult.UnsupportInCabinetSetGammaZero;
                    }

                    // Outside a batch, the high bit-depth tables go out at once as one bin
                    // package. Inside a batch, they are only appended to binPackAge and go out
                    // with the rest of the batch at its flush.
                    if (!isSaveFile)
                    {
                        return dataAccessor.SendBinData(gammaPackages.ToBinPackage(), true);
                    }
                    else
                    {
                        foreach (var item in gammaPackages)
                        {
                            binPackAge.Add(item);
                        }
                        return PackageResult.Undefined;
                    }
                }

                // Rounded to two decimals, so the tables and the register byte both use a value
                // such as 2.35 rather than 2.3499.
                gammaValue = Math.Round(gammaValue, 2);

                if (ON_OFF_State.Instance.IsXbitEN == false)
                {
                    // With Xbit off and 18BitV2 support, the 18-bit V2 tables are sent and their
                    // result is not checked. Otherwise the standard table goes to 0x5000000 with
                    // the caller's timeout.
                    if (ON_OFF_State.Instance.Bit18Switch &&  ConstFunctionList.Instance.IsSupport18BitV2)
                    {
                        //使用18BitV2相关的配置
                        Set18BitV2GammaTable(card, true, null, false, clientTimeout);
                    }
                    else
                    {
                        // One GammaInfo object is stored as the R, G and B info, so those three
                        // properties share it.
                        GammaInfo dataInfo = GammaOperate.GetGammaTable(card, gammaValue, default(SourceBitDepth), ON_OFF_State.Instance.IsXbitEN, card.VarData.DisplayParam.GammaLumRatio);
                        if (card?.VarData?.DisplayParam?.Gamma != null)
                        {
                            card.VarData.DisplayParam.Gamma.RGammaInfo = dataInfo;
                            card.VarData.DisplayParam.Gamma.GGammaInfo = dataInfo;
                            card.VarData.DisplayParam.Gamma.BGammaInfo = dataInfo;
                        }
                        SendPackage(GetPackage(dataInfo.TwoToByte(2), 0x5000000), true, null, false, clientTimeout);
                    }
                }
                else
                {
                    // useCalcLow needs ECO or unspecified connection, new 22-bit support, a
                    // configuration for the current mode and a matching common parameter. Without
                    // it, the static NewGammaParam gets 0, 0 and bit depth 18. SetNcpSpace,
                    // SetImageQuality21 and SetImageQuality20 write the same static fields, so
                    // whichever runs last leaves its values.
                    bool useCalcLow = (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.ECO
                        || SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.Unspecified)
                        && Common.Params.ConstFunctionList.Instance.IsSupportNew22bit;
                    var imageList = ImageQuiltyHelper.GetConfigByJson(card);
                    var currentModeName = card.Modes[card.SelectChipModelIndex];
                    // ImageList：全部模式参数
                    var imageTemp = imageList.FirstOrDefault(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == currentModeName);
                    // 模组通用参数
                    List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
                    ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);
                    var imageInfo = imageTemp.Value;
                    var modelCommonInfo = modelCommonParams.FirstOrDefault(x => x.Item1 == imageTemp.Key.ModeName);
                    useCalcLow = useCalcLow && imageInfo?.ImageQualityConfig != null && modelCommonInfo!=null;
                    NewGammaParam.lowgray_set = useCalcLow ? modelCommonInfo.Item2.GrayCoefficient : 0;
                    NewGammaParam.gamma_comp = useCalcLow ? modelCommonInfo.Item2.GrayNumber : 0;
                    NewGammaParam.data_path_bit_depth = useCalcLow ? imageInfo.ImageQualityConfig.SelectBitDepth : 18;

                    uint[] info = null;
                    if (ConstFunctionList.Instance.IsSupportNew22bit)
                    {
                        // The 22-bit plus table takes the rounded gamma value; the plain 22-bit
                        // table does not use it.
                        info = GammaOperate.Get22BitPlusGammaTable(this.card.ConstData.CapabilityParam.IsHighValid, this.card.ConstData.CapabilityParam.MaxGamma, (int)card.ConstData.CapabilityParam.GrayDepth, (float)gammaValue, this.card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType, this.card.VarData.DisplayParam.GammaLumRatio);
                    }
                    else
                    {
                        info = GammaOperate.Get22BitGammaTable(this.card.ConstData.CapabilityParam.IsHighValid, this.card.ConstData.CapabilityParam.MaxGamma, (int)card.ConstData.CapabilityParam.GrayDepth, this.card.VarData.DisplayParam.GammaLumRatio);
                    }
                    
                    if (info != null && info.Length != 0)
                    {
                        if (card?.VarData?.DisplayParam?.Gamma != null)
                        {
                            // R, G and B each get a new GammaInfo, but all three share the one
                            // table array.
                            card.VarData.DisplayParam.Gamma.RGammaInfo = new GammaInfo() { Value = (float)gammaValue, GammaTable = info };
                            card.VarData.DisplayParam.Gamma.GGammaInfo = new GammaInfo() { Value = (float)gammaValue, GammaTable = info };
                            card.VarData.DisplayParam.Gamma.BGammaInfo = new GammaInfo() { Value = (float)gammaValue, GammaTable = info };
                        }
                        // Each 32-bit entry is split into its low and high 16 bits, both
                        // little-endian. 0x00123456 gives 0x56, 0x34 in the O array and 0x12, 0x00
                        // in the P array.
                        byte[] gammaX22O = new byte[info.Length * 2];
                        byte[] gammaX22P = new byte[info.Length * 2];

                        for (int i = 0; i < info.Length; i++)
                        {
                            gammaX22O[i * 2] = (byte)info[i];
                            gammaX22O[i * 2 + 1] = (byte)(((info[i]) >> 8));

                            gammaX22P[i * 2] = (byte)((info[i]) >> 16);
                            gammaX22P[i * 2 + 1] = (byte)((info[i]) >> 24);
                        }

                        // O fills the first three table slots and P the last three, the same
                        // layout that Set18BitGammaTable writes.
                        Tuple<byte[], byte[], byte[], byte[], byte[], byte[]> gammaX22 = new Tuple<byte[], byte[], byte[], byte[], byte[], byte[]>(gammaX22O, gammaX22O, gammaX22O, gammaX22P, gammaX22P, gammaX22P);

                        List<PackageRequestV3> gammaPackages = new List<PackageRequestV3>();

                        if (gammaX22.Item1 != null && gammaX22.Item1.Length > 0)
                        {
                            gammaPackages.Add(GetPackage(gammaX22.Item1, 0x2A000000));
                        }
                        if (gammaX22.Item2 != null && gammaX22.Item2.Length > 0)
                        {
                            gammaPackages.Add(GetPackage(gammaX22.Item2, 0x2A000200));
                        }
                        if (gammaX22.Item3 != null && gammaX22.Item3.Length > 0)
                        {
                            gammaPackages.Add(GetPackage(gammaX22.Item3, 0x2A000400));
                        }
                        if (gammaX22.Item4 != null && gammaX22.Item4.Length > 0)
                        {
                            gammaPackages.Add(GetPackage(gammaX22.Item4, 0x2A000800));
                        }
                        if (gammaX22.Item5 != null && gammaX22.Item5.Length > 0)
                        {
                            gammaPackages.Add(GetPackage(gammaX22.Item5, 0x2A000A00));
                        }
                        if (gammaX22.Item6 != null && gammaX22.Item6.Length > 0)
                        {
                            gammaPackages.Add(GetPackage(gammaX22.Item6, 0x2A000C00));
                        }
                        //发送
                        PackageResult binResult = SendScanBoardParameters.Instance.Accessor.SendBinData(gammaPackages.ToBinPackage(), true);
                        if (binResult != PackageResult.Success)
                        {
                            return binResult;
                        }
                    }
                    else
                    {
                        return PackageResult.UnsupportInCabinetSetGammaZero;
                    }
                }
                // Stores the gamma on the card's R info only; G and B keep what was assigned with
                // the table above.
                SetCardGammaValue(gammaValue);

                byte[] data = new byte[1];
                // The gamma register stores gamma * 10 truncated to a byte. Bit 6 is set when the
                // truncated remainder is at least 0.5. For example, 2.35 gives 23.5, which
                // becomes 23 (0x17) with bit 6 set, so 0x57 is sent.
                data[0] = (byte)(gammaValue * 10);
                if (gammaValue * 10 - (byte)(gammaValue * 10) >= 0.5) //修整档位四舍五入的问题
                    data[0] = (byte)(data[0] | 0x40);

                return SendPackage(GetPackage(data, 0x2000000), true, null, false, clientTimeout);
            }
            catch
            {
                // Any exception becomes PackageResult.Exception, with nothing logged.
                return PackageResult.Exception;
            }
        }

        /// <summary>
        /// 发送场频参数
        /// </summary>
        /// <param name="isPublicD"></param>
        /// <param name="listEquip"></param>
        /// <param name="isBroad"></param>
        void SendAutoRefreshData(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Empty or missing auto-refresh data is logged, and nothing is queued.
            byte[] stateDatas = ScanBoardOperate.Instance.GetAutoAdjustRefreshRateData(card);

            if (stateDatas == null || stateDatas.Length == 0)
            {
                LogHelper.WriteLog(new MsgInfo()
                {
                    Caption = "SendAutoRefreshData",
                    Content = "获取的场频1.0参数为空",
                });
                return;
            }

            SendPackage(GetPackage(stateDatas, 0x3000800), isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// 格式转换，将返回的表转换成数组的格式
        /// </summary>
        /// <param name="gammaTable">Gamma表</param>
        /// <returns>Gamma表数据</returns>
        public List<PackageRequestV3> FormateVonversion(Dictionary<GammaSource, List<Dictionary<bool, int[]>>> gammaTable)
        {
            // Every source uses four bytes per point, and each table is shifted left by 8 so that
            // its 24 significant bits sit in the top three bytes.
            int signSource = 0;
            List<byte[]> byteValue = new List<byte[]>();
            List<PackageRequestV3> requestList = new List<PackageRequestV3>();
            if (gammaTable == null)
            {
                return null;
            }
            foreach (var item in gammaTable)
            {
                signSource = 4;
                int[] gammaTableValue = new int[0];
                foreach (var item2 in item.Value)
                {
                    // The key looked up is true when the dictionary holds it and false otherwise,
                    // so a table stored under true takes precedence.
                    item2.TryGetValue(item2.ContainsKey(true), out gammaTableValue);

                    byteValue.Add(GammaT(gammaTableValue, signSource, 0, 24));
                }
            }

            // Tables are flattened in enumeration order and the first five are used. Tables 0 and
            // 1 each go to three addresses 0x400 apart; tables 2, 3 and 4 go to three addresses
            // 0x1000 apart. All writes have a 5 ms sleep, and fewer than five tables makes the
            // indexing throw.
            byte[][] loopCombin = byteValue.ToArray();

            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[0],
                ScanboardAddr = 0x33500000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[0],
                ScanboardAddr = 0x33500400,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[0],
                ScanboardAddr = 0x33500800,
                SleepTime = 5,
            });

            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[1],
                ScanboardAddr = 0x33000000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[1],
                ScanboardAddr = 0x33000400,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[1],
                ScanboardAddr = 0x33000800,
                SleepTime = 5,
            });

            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[2],
                ScanboardAddr = 0x33600000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[2],
                ScanboardAddr = 0x33601000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[2],
                ScanboardAddr = 0x33602000,
                SleepTime = 5,
            });

            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[3],
                ScanboardAddr = 0x33100000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[3],
                ScanboardAddr = 0x33101000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[3],
                ScanboardAddr = 0x33102000,
                SleepTime = 5,
            });

            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[4],
                ScanboardAddr = 0x33200000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[4],
                ScanboardAddr = 0x33201000,
                SleepTime = 5,
            });
            requestList.Add(new PackageRequestV3()
            {
                DataThree = loopCombin[4],
                ScanboardAddr = 0x33202000,
                SleepTime = 5,
            });

            return requestList;

        }

        /// <summary>
        /// 数组格式转换
        /// </summary>
        /// <param name="arr">数组表Gamma</param>
        /// <param name="len">每个点的字节数</param>
        /// <param name="sign">标记</param>
        /// <param name="bitDepth">位深</param>
        /// <returns>转换后Gamma点</returns>
        public byte[] GammaT(int[] arr, int len, int sign = 0, int bitDepth = 0)
        {

            // 每个点len个字节，所以长度 = 点个数 * len
            byte[] res = new byte[arr.Length * len];
            // Each value is shifted left by 32 minus bitDepth (no shift when bitDepth is 0), then
            // shifted right by 16 with sign extension when sign is 1, then written low byte first
            // over len bytes. With bitDepth 24 and len 4, 0x123456 becomes 0x12345600 and is
            // written as 0x00, 0x56, 0x34, 0x12.
            int temp = 0;
            foreach (var value in arr)
            {
                int tempValue = value;
                int bitShiftNum = bitDepth == 0 ? 0 : 32 - bitDepth;

                tempValue <<= bitShiftNum;
                //有符号右移
                tempValue >>= ((sign == 1) ? 16 : 0);
                // With sign 1 the arithmetic shift copies the top bit: 0x800000 becomes 0x80000000
                // after the left shift and 0xFFFF8000 after the right shift.
                for (int i = 0; i < len; i++)
                {
                    res[temp++] = (byte)tempValue;
                    tempValue >>= 8;
                }
            }
            return res;
        }

        /// <summary>
        /// 发送新的NCPSpace指令
        /// </summary>
        private void SetNcpSpace(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // UpdateCardSoft runs on the card first. The card's 22-bit fields are then set before
            // conversion, so they appear in the new 22-bit slice sent below.
            CovertOperate.UpdateCardSoft(card);
            if (ConstFunctionList.Instance.IsSupportNew22bit)
            {
                // 模组通用参数
                List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
                ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);

                // ImageList：全部模式参数
                Dictionary<CollectModelParent, ImageEngineCollectInfo> ImageList = ImageQuiltyHelper.GetConfigByJson(card);

                // 过滤，筛选指定模式参数
                var imageTemp = ImageList.FirstOrDefault(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == card.Modes[card.SelectChipModelIndex]);

                ImageEngineCollectInfo imageTempValue = imageTemp.Value;

                // The NcpSpace fields and the static NewGammaParam values change only when both
                // the mode configuration and its common parameter exist; otherwise they keep their
                // earlier values.
                if (imageTempValue != null && modelCommonParams != null && modelCommonParams.Any())
                {
                    var newTemp = modelCommonParams.FirstOrDefault(x => x.Item1 == imageTemp.Key.ModeName);// 过滤，筛选指定模式参数
                    if (newTemp != null)
                    {
                        //22bit 指令新版
                        NewGammaParam.gamma_comp = newTemp.Item2.GrayNumber;
                        NewGammaParam.data_path_bit_depth = imageTempValue.ImageQualityConfig.SelectBitDepth;
                        NewGammaParam.lowgray_set = newTemp.Item2.GrayCoefficient;
                        card.NcpSpace.Open22bitGrayCoefficient = (ushort)NewGammaParam.lowgray_set;
                        card.NcpSpace.Open22bitGrayNumber = (ushort)NewGammaParam.gamma_comp;
                    }
                }
            }
            else
            {
                // Without new 22-bit support, fixed values are used and data_path_bit_depth is
                // left as it was.
                NewGammaParam.gamma_comp = 0;
                NewGammaParam.lowgray_set = 2;
            }
            // The converted space is cut into five slices, each queued to its own address.
            var data = CovertOperate.ConvertSpacetoData(card.NcpSpace);
            var cabinetData = CovertOperate.GetCabinetData(data);
            var commonData = CovertOperate.CommonData(data);
            var utfData = CovertOperate.UTFData(data);
            var brightnessInfo = CovertOperate.GetBrightnessInfo(data);
            var new22bitInfo = CovertOperate.Get22bitNewInfo(data);

            SendPackage(GetPackage(cabinetData, 0x6000200, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(commonData, 0x60003FF, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(utfData, 0x60003CA, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(brightnessInfo, 0x60003CC, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(new22bitInfo, 0x60003D1, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            //多模明暗线修正寄存器
            byte[] overDriveData = new byte[2] { 0, 0 };//默认为0
            // The overdrive value is two bytes, low first, from the entry at the selected mode
            // index when that entry is enabled: 0x0123 gives 0x23, 0x01. A missing list, an
            // out-of-range index or a disabled entry gives two zeros.
            if (card.MutiModeBrightnessOverDive != null)
            {
                if (card.MutiModeBrightnessOverDive.BrightnessOverDiveList != null)
                {
                    if (card.SelectChipModelIndex < card.MutiModeBrightnessOverDive.BrightnessOverDiveList.Count)
                    {
                        var overDrive= card.MutiModeBrightnessOverDive.BrightnessOverDiveList[card.SelectChipModelIndex].BrightnessOverDive;
                        if (overDrive.IsBrightnessOverDive)
                            overDriveData = new byte[] { (byte)(overDrive.BrightnessCur & 0xFF), (byte)((overDrive.BrightnessCur >> 8) & 0xFF) };
                    }
                }
            }
            SendPackage(GetPackage(overDriveData, 0x60003FD, 0, 0, 0, 0), isPublicD, listEquip, isBroad);

            var chipBaseProp = ChipManager.Instance.GetChipBaseProp((Nova.DMLayer.Common.ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType);
            // 0x85 when the chip's base properties enable low-gray correction, 0x80 otherwise.
            // GetChipBaseProp must return a value here.
            var newDatas = new byte[] { (byte)(chipBaseProp.IsLowGrayCorrection ? 0x85 : 0x80) };   //0x85用于低灰校正
            SendPackage(GetPackage(newDatas, 0x60003DD, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// 发送Flash指令
        /// </summary>
        private void SetFlashPackage(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Nothing is queued without flash messages.
            if (card.ConstData.ModuleFlashInfo.FlashMessages == null)
            {
                return;
            }
            // Records follow FlashX order, then FlashY. The 16-byte header holds the two valid
            // bytes and, in byte 2, the count of messages whose BusIndex is not 0xFF. Three
            // messages give a 64-byte package.
            List<FlashMessageInfo> colLine = card.ConstData.ModuleFlashInfo.FlashMessages.AsEnumerable().OrderBy(r => r.FlashX).ThenBy(r => r.FlashY).ToList();
            int length = colLine.Count * 16 + 16;
            int busCount = 0;
            byte[] datas = new byte[length];

            datas[0] = (byte)(card.ConstData.ModuleFlashInfo.TopOInfoValidL);
            datas[1] = (byte)(card.ConstData.ModuleFlashInfo.TopOInfoValidH);
            foreach (var item in card.ConstData.ModuleFlashInfo.FlashMessages)
            {
                if (item.BusIndex != 0xFF)
                {
                    busCount++;
                }
            }
            datas[2] = (byte)(busCount);

            for (int i = 0; i < colLine.Count; i++)
            {
                // Each 16-byte record has the existence flag at offset 0, the bus count at 3, and
                // up to twelve data groups from offset 4, with unused group slots set to 0xFF.
                // Five groups leave seven 0xFF bytes. Offsets 1 and 2 stay zero.
                datas[16 * (i + 1) + 0] = (byte)(colLine[i].FlashExist == true ? 0x05 : 0x00);
                datas[16 * (i + 1) + 3] = (byte)colLine[i].NumOnThisBus;
                for (int j = 0; j < colLine[i].AllDataGroups.Count; j++)
                {
                    datas[16 * (i + 1) + 4 + j] = (byte)colLine[i].AllDataGroups[j];
                }
                for (int k = 0; k < 12 - colLine[i].AllDataGroups.Count; k++)
                {
                    datas[16 * (i + 1) + 4 + colLine[i].AllDataGroups.Count + k] = 0xff;
                }
            }

            //发送指令
            SendPackage(GetPackage(datas, 0x3005000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
        }

        /// <summary>
        /// 发送温度校正数据
        /// </summary>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        private void SendThermal(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Only new-format temperature info is handled here; without it nothing is queued.
            if (card.TemperatureCalibrationInfoNew != null)
            {
                TemperatureCalibrationInfoNew _tempCalibration = card.TemperatureCalibrationInfoNew;
                Dictionary<string, byte[]> tempDict = ZipUtils.DecompressionData(_tempCalibration.Data);
                // An empty decompression counts as a different table. The clear and release writes
                // are then still queued, with no table between them.
                bool isSameTable = tempDict.Count > 0 && Helper.ByteArraysEqual((tempDict.ElementAt(0).Value), Common.Params.ConstValue.TempCalibrationData);
                if ((tempDict.Count > 0) && !isSameTable)
                {
                    Common.Params.ConstValue.TempCalibrationData = tempDict.ElementAt(0).Value;
                }
                if (Common.Params.ConstValue.IsFirstSendBigTable || (Common.Params.ConstValue.IsSendBigTable ||!isSameTable))  //不点击发送点表则不发送点表
                {
                    SendPackage(GetPackage(new byte[1] { 0x05 }, 0x1000075, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//清空TC表
                    if (tempDict.Count > 0)
                    {
                        SendPackage(GetPackage(tempDict.ElementAt(0).Value, 0x2C000000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//TC数据
                        SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000F0, 300, 1700, 1000, 0), isPublicD, listEquip, isBroad);//大数据校验和等
                    }
                    SendPackage(GetPackage(new byte[1] { 0x00 }, 0x1000075, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                }

                // After a failed calculation, a default instance supplies all the values below,
                // while CalcSuccess is still read from the card's object.
                if (!card.TemperatureCalibrationInfoNew.CalcSuccess)
                {
                    _tempCalibration = new TemperatureCalibrationInfoNew();
                }
                // When either cabinet-correction flag is set, SendDataToTemp builds an 86-byte
                // table; otherwise the 81-byte 3.0 layout is used. IsClear is true when the
                // calculation failed.
                byte[] tempdata = (_tempCalibration.correctionParm.IsCabinetCorrect||_tempCalibration.correctionParm.IsCabinetCorrect3_1FromFile) ? SendDataToTemp(_tempCalibration, !card.TemperatureCalibrationInfoNew.CalcSuccess) : SendDataToTempFor3_0(_tempCalibration, !card.TemperatureCalibrationInfoNew.CalcSuccess);
                var temp = (byte)(_tempCalibration.IsSwitch ? 0x51 : 0x50);
                //根据V值判断开始
                if (card?.ConstData?.CabinetConstructionInfo?.PropertySet?.FourthCorrectParameter?.LowGrayCorrectEn==true)
                    temp = (byte)(2 | temp);
                else
                    temp = (byte)(~2 & temp);
                //根据V值判断结束
                byte[] heatBalance = new byte[512];
                // Only up to 256 entries are accepted. A longer array is logged, and heatBalance
                // stays as 512 zero bytes, which are still sent.
                if (_tempCalibration.correctionParm.InDivisionLutRdData.Length > 256)
                {
                    LogHelper.WriteLog(new MsgInfo()
                    {
                        Caption = "文件内容错误",
                        Content = "校正传入的温度预测数据长度大于0x200",
                        ErrLevel = ErrLevel.Error
                    });
                }
                else
                {
                    // Each entry is masked to 16 bits, and the output holds two bytes per entry in
                    // the machine's byte order, low first on little-endian. Entries 0x1234 and
                    // 0x0056 give 0x34, 0x12, 0x56, 0x00.
                    ushort[] datawidthTemp = new ushort[512];
                    for (int i = 0; i < _tempCalibration.correctionParm.InDivisionLutRdData.Length; i++)
                    {
                        datawidthTemp[i] = (ushort)(_tempCalibration.correctionParm.InDivisionLutRdData[i] & 0xFFFF);
                    }
                    heatBalance = new byte[_tempCalibration.correctionParm.InDivisionLutRdData.Length * 2];
                    //拷贝过去
                    Buffer.BlockCopy(datawidthTemp, 0, heatBalance, 0, heatBalance.Length);
                }

                SendPackage(GetPackage(tempdata, 0x45000200, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//温度校正数据
                SendPackage(GetPackage(heatBalance, 0x45000000, 0, 0, 0, 0), isPublicD, listEquip, isBroad);//温度校正数据
                // A successful calculation queues the blend mode, enables 0x600034E, and writes
                // the switch byte with the blend parameter. The parameter is sent only when
                // IsPullRod is set and is 0 otherwise.
                if (card.TemperatureCalibrationInfoNew.CalcSuccess)
                {
                    SendPackage(GetPackage(new byte[1] { (byte)_tempCalibration.BlendMode }, 0x6000353, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[1] { 0x05 }, 0x600034E, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    SendPackage(GetPackage(new byte[2] { temp, _tempCalibration.IsPullRod ? _tempCalibration.ThermaCalBlendPara : (byte)0x00 }, 0x20001F9, 100, 0, 0, 0), isPublicD, listEquip, isBroad);
                }
                else
                {
                    // Without a new calculation, the old table takes over when it has data and a
                    // file name. 0x600034E is enabled, and 0xc0 is queued to 0x45000200 after the
                    // temperature data queued to that address just above.
                    if (card.TempCalibrationInfo.Data != null && card.TempCalibrationInfo.Data.Length > 0 && !string.IsNullOrEmpty(card.TempCalibrationInfo?.FileName))
                    {//老点表生效
                        SendPackage(GetPackage(new byte[1] { 0x05 }, 0x600034E, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                        SendPackage(GetPackage(new byte[1] { 0xc0 }, 0x45000200, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    }
                    else//新校正没计算出来，关掉所有校正开关
                    {
                        // Neither table is usable, so both switches are cleared and the switch
                        // byte is 0x50.
                        SendPackage(GetPackage(new byte[1] { 0x00 }, 0x600034E, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                        SendPackage(GetPackage(new byte[1] { 0x00 }, 0x6000353, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                        SendPackage(GetPackage(new byte[2] { 0x50, 0x00 }, 0x20001F9, 100, 0, 0, 0), isPublicD, listEquip, isBroad);
                    }
                }
            }
        }

        /// <summary>
        /// 计算TC表数据并返回TC表byte[]
        /// </summary>
        /// <param name="tempCaliInfo">TC表信息 New格式</param>
        /// <param name="IsClear">是否清除数据</param>
        /// <returns>TC表byte[]数据</returns>
        private byte[] SendDataToTemp(TemperatureCalibrationInfoNew tempCaliInfo, bool IsClear = false)
        {
            // Byte 0 is 0xc8 when clearing or for BlendMode 0, 0x8A for mode 2 and 0x88 for mode
            // 1; any other mode leaves it 0.
            ReceiverCard curCard = CommonConstValue.Instance.ReceiverCardInstance;
            byte[] datas = new byte[86];
            if (IsClear)
            {
                datas[0] = 0xc8;
            }
            else
            {
                if (tempCaliInfo.BlendMode == 0)
                {
                    datas[0] = 0xc8;
                }
                if (tempCaliInfo.BlendMode == 2)//5:两段融合
                {
                    datas[0] = 0x8A;
                }
                if (tempCaliInfo.BlendMode == 1)//3:折线降温
                {
                    datas[0] = 0x88;
                }
            }

            // Bytes 1–2 use the first chip in ChipList, not the selected one. For OldVersion they
            // hold twice its first fixed frequency, low byte first, so 60 gives 120, 0x00. Other
            // versions always send 120.
            if (((IChipCommon)curCard.ChipList[0]).ChipPlugin.VsFreqVersion == FreVerionEnum.OldVersion)
            {
                float tmpRefPara = (((IChipCommon)curCard.ChipList[0]).FrequencyDefaults[0].FixedValue) * 2.0f;
                datas[1] = (byte)(((int)tmpRefPara) & 0xFF);
                datas[2] = (byte)((((int)tmpRefPara) >> 8) & 0xFF);
            }
            else
            {
                datas[1] = 120;//对于非频率模块，若TC发120（4Hz），发送效果与不发一样；
                datas[2] = 0x00;//强制发4Hz
            }

            // Width bits fill the low nibble and height bits the high nibble, so 3 and 2 give
            // 0x23. Most values below are 16-bit, low byte first; bytes 40–42 and 57–61 stay zero.
            datas[3] = (byte)(tempCaliInfo.correctionParm.InStaWidthBit | (tempCaliInfo.correctionParm.InStaHeightBit << 4));
            datas[4] = (byte)(tempCaliInfo.correctionParm.InScaleRatio & 0xFF);
            datas[5] = (byte)((tempCaliInfo.correctionParm.InScaleRatio >> 8) & 0xFF);
            datas[6] = (byte)tempCaliInfo.InMaxDiff;
            datas[7] = (byte)(tempCaliInfo.correctionParm.InHeatBalanceParaR & 0xFF);
            datas[8] = (byte)((tempCaliInfo.correctionParm.InHeatBalanceParaR >> 8) & 0xFF);
            datas[9] = (byte)(tempCaliInfo.correctionParm.InHeatBalanceParaG & 0xFF);
            datas[10] = (byte)((tempCaliInfo.correctionParm.InHeatBalanceParaG >> 8) & 0xFF);
            datas[11] = (byte)(tempCaliInfo.correctionParm.InHeatBalanceParaB & 0xFF);
            datas[12] = (byte)((tempCaliInfo.correctionParm.InHeatBalanceParaB >> 8) & 0xFF);
            datas[13] = (byte)(tempCaliInfo.correctionParm.InTempChangeRate0 & 0xFF);
            datas[14] = (byte)((tempCaliInfo.correctionParm.InTempChangeRate0 >> 8) & 0xFF);
            datas[15] = (byte)(tempCaliInfo.correctionParm.InTempChangeRate1 & 0xFF);
            datas[16] = (byte)((tempCaliInfo.correctionParm.InTempChangeRate1 >> 8) & 0xFF);
            datas[17] = (byte)(tempCaliInfo.correctionParm.InTempChangeRate2 & 0xFF);
            datas[18] = (byte)((tempCaliInfo.correctionParm.InTempChangeRate2 >> 8) & 0xFF);
            datas[19] = (byte)(tempCaliInfo.correctionParm.InTempChangeRate3 & 0xFF);
            datas[20] = (byte)((tempCaliInfo.correctionParm.InTempChangeRate3 >> 8) & 0xFF);
            datas[21] = (byte)(tempCaliInfo.correctionParm.InTempChangeRateBitbase);
            datas[22] = (byte)(tempCaliInfo.correctionParm.InDeltaTempPara & 0xFF);
            datas[23] = (byte)((tempCaliInfo.correctionParm.InDeltaTempPara >> 8) & 0xFF);
            datas[24] = (byte)(tempCaliInfo.correctionParm.InTempChangeRatePoit & 0xFF);
            datas[25] = (byte)((tempCaliInfo.correctionParm.InTempChangeRatePoit >> 8) & 0xFF);
            datas[26] = (byte)tempCaliInfo.InAplVarMin;
            datas[27] = (byte)(tempCaliInfo.InTempIncManualSet & 0xFF);
            datas[28] = (byte)((tempCaliInfo.InTempIncManualSet >> 8) & 0xFF);
            datas[29] = 8;
            datas[30] = (byte)(tempCaliInfo.correctionParm.InHeatBalanceTempBase & 0xFF);
            datas[31] = (byte)((tempCaliInfo.correctionParm.InHeatBalanceTempBase >> 8) & 0xFF);
            datas[43] = (byte)(tempCaliInfo.correctionParm.InLumLossRatioByTempR & 0xFF);
            datas[32] = (byte)(tempCaliInfo.correctionParm.InAmbTempCompCoefDataR & 0xFF);
            datas[33] = (byte)((tempCaliInfo.correctionParm.InAmbTempCompCoefDataR >> 8) & 0xFF);
            datas[34] = (byte)(tempCaliInfo.correctionParm.InAmbTempCompCoefDataG & 0xFF);
            datas[35] = (byte)((tempCaliInfo.correctionParm.InAmbTempCompCoefDataG >> 8) & 0xFF);
            datas[36] = (byte)(tempCaliInfo.correctionParm.InAmbTempCompCoefDataB & 0xFF);
            datas[37] = (byte)((tempCaliInfo.correctionParm.InAmbTempCompCoefDataB >> 8) & 0xFF);
            datas[38] = (byte)(tempCaliInfo.correctionParm.InAmbLossRatio & 0xFF);
            datas[39] = (byte)((tempCaliInfo.correctionParm.InAmbLossRatio >> 8) & 0xFF);
            datas[44] = (byte)((tempCaliInfo.correctionParm.InLumLossRatioByTempR >> 8) & 0xFF);
            datas[45] = (byte)(tempCaliInfo.correctionParm.InLumLossRatioByTempG & 0xFF);
            datas[46] = (byte)((tempCaliInfo.correctionParm.InLumLossRatioByTempG >> 8) & 0xFF);
            datas[47] = (byte)(tempCaliInfo.correctionParm.InLumLossRatioByTempB & 0xFF);
            datas[48] = (byte)((tempCaliInfo.correctionParm.InLumLossRatioByTempB >> 8) & 0xFF);
            datas[49] = (byte)(tempCaliInfo.correctionParm.InLumColorCompCoefDataR & 0xFF);
            datas[50] = (byte)((tempCaliInfo.correctionParm.InLumColorCompCoefDataR >> 8) & 0xFF);
            datas[51] = (byte)(tempCaliInfo.correctionParm.InLumColorCompCoefDataG & 0xFF);
            datas[52] = (byte)((tempCaliInfo.correctionParm.InLumColorCompCoefDataG >> 8) & 0xFF);
            datas[53] = (byte)(tempCaliInfo.correctionParm.InLumColorCompCoefDataB & 0xFF);
            datas[54] = (byte)((tempCaliInfo.correctionParm.InLumColorCompCoefDataB >> 8) & 0xFF);
            datas[55] = (byte)(tempCaliInfo.correctionParm.InLumLossRatioR & 0xFF);
            datas[56] = (byte)((tempCaliInfo.correctionParm.InLumLossRatioR >> 8) & 0xFF);
            datas[70] = (byte)(tempCaliInfo.correctionParm.InLumLossRatioG & 0xFF);
            datas[71] = (byte)((tempCaliInfo.correctionParm.InLumLossRatioG >> 8) & 0xFF);
            datas[72] = (byte)(tempCaliInfo.correctionParm.InLumLossRatioB & 0xFF);
            datas[73] = (byte)((tempCaliInfo.correctionParm.InLumLossRatioB >> 8) & 0xFF);
            datas[80] = 0x55; //IC端数据偏移问题进行修改
            datas[81] = (byte)tempCaliInfo.correctionParm.InAmbTemp;
            datas[82] = (byte)(tempCaliInfo.correctionParm.InHeatBalanceRecTemp & 0xFF);
            datas[83] = (byte)((tempCaliInfo.correctionParm.InHeatBalanceRecTemp >> 8) & 0xFF);
            datas[84] = (byte)(tempCaliInfo.correctionParm.InHeatBalanceCabinetTmp & 0xFF);
            datas[85] = (byte)((tempCaliInfo.correctionParm.InHeatBalanceCabinetTmp >> 8) & 0xFF);
            //增加备份寄存器
            if (!IsClear)
            {
                // Bytes 74–79 hold the R, G and B correction parameters. When clearing, each pair
                // is 0x0800 instead, sent as 0x00, 0x08.
                datas[74] = (byte)(tempCaliInfo.correctionParm.InCorrectParaR & 0xFF);
                datas[75] = (byte)((tempCaliInfo.correctionParm.InCorrectParaR >> 8) & 0xFF);
                datas[76] = (byte)(tempCaliInfo.correctionParm.InCorrectParaG & 0xFF);
                datas[77] = (byte)((tempCaliInfo.correctionParm.InCorrectParaG >> 8) & 0xFF);
                datas[78] = (byte)(tempCaliInfo.correctionParm.InCorrectParaB & 0xFF);
                datas[79] = (byte)((tempCaliInfo.correctionParm.InCorrectParaB >> 8) & 0xFF);
            }
            else
            {
                datas[74] = 0x00;
                datas[75] = 0x08;
                datas[76] = 0x00;
                datas[77] = 0x08;
                datas[78] = 0x00;
                datas[79] = 0x08;
            }
            //目的是将温度计算处理的环境温度备份去飞帧时使用
            datas[62] = datas[7];
            datas[63] = datas[8];
            datas[64] = datas[9];
            datas[65] = datas[10];
            datas[66] = datas[11];
            datas[67] = datas[12];
            datas[68] = (byte)(tempCaliInfo.correctionParm.InCfgFixedTbase & 0xFF);
            datas[69] = (byte)((tempCaliInfo.correctionParm.InCfgFixedTbase >> 8) & 0xFF);

            return datas;
        }

        /// <summary>
        /// 计算TC表数据并返回TC表byte[] 3.0算法
        /// </summary>
        /// <param name="tempCaliInfo">TC表信息 New格式</param>
        /// <param name="IsClear">是否清除数据</param>
        /// <returns>TC表byte[]数据</returns>
        private byte[] SendDataToTempFor3_0(TemperatureCalibrationInfoNew tempCaliInfo, bool IsClear = false)
        {
            // Same layout as SendDataToTemp up to byte 80, but read from the info object itself
            // and ending there, which gives 81 bytes. Byte 0 depends only on BlendMode.
            byte[] datas = new byte[81];

            if (tempCaliInfo.BlendMode == 0)
            {
                datas[0] = 0xc8;
            }
            if (tempCaliInfo.BlendMode == 2)                                  //5:两段融合
            {
                datas[0] = 0x8A;
            }
            if (tempCaliInfo.BlendMode == 1)                                  //3:折线降温
            {
                datas[0] = 0x88;
            }

            // A positive FixValue is truncated and sent low byte first, so 59.9 gives 59, 0x00;
            // otherwise 120 is sent.
            if (FixValue > 0.0f)
            {
                datas[1] = (byte)(((int)FixValue) & 0xFF);
                datas[2] = (byte)((((int)FixValue) >> 8) & 0xFF);
            }
            else
            {
                //对于非频率模块，若TC发120（4Hz），发送效果与不发一样；
                datas[1] = 120;
                datas[2] = 0x00;//强制发4Hz
            }

            datas[3] = (byte)(tempCaliInfo.InStaWidthBit | (tempCaliInfo.InStaHeightBit << 4));
            datas[4] = (byte)(tempCaliInfo.InScaleRatio & 0xFF);
            datas[5] = (byte)((tempCaliInfo.InScaleRatio >> 8) & 0xFF);
            datas[6] = (byte)tempCaliInfo.InMaxDiff;
            datas[7] = (byte)(tempCaliInfo.InHeatBalanceParaR & 0xFF);
            datas[8] = (byte)((tempCaliInfo.InHeatBalanceParaR >> 8) & 0xFF);
            datas[9] = (byte)(tempCaliInfo.InHeatBalanceParaG & 0xFF);
            datas[10] = (byte)((tempCaliInfo.InHeatBalanceParaG >> 8) & 0xFF);
            datas[11] = (byte)(tempCaliInfo.InHeatBalanceParaB & 0xFF);
            datas[12] = (byte)((tempCaliInfo.InHeatBalanceParaB >> 8) & 0xFF);
            datas[13] = (byte)(tempCaliInfo.InTempChangeRate0 & 0xFF);
            datas[14] = (byte)((tempCaliInfo.InTempChangeRate0 >> 8) & 0xFF);
            datas[15] = (byte)(tempCaliInfo.InTempChangeRate1 & 0xFF);
            datas[16] = (byte)((tempCaliInfo.InTempChangeRate1 >> 8) & 0xFF);
            datas[17] = (byte)(tempCaliInfo.InTempChangeRate2 & 0xFF);
            datas[18] = (byte)((tempCaliInfo.InTempChangeRate2 >> 8) & 0xFF);
            datas[19] = (byte)(tempCaliInfo.InTempChangeRate3 & 0xFF);
            datas[20] = (byte)((tempCaliInfo.InTempChangeRate3 >> 8) & 0xFF);
            datas[21] = (byte)(tempCaliInfo.InTempChangeRateBitbase);
            datas[22] = (byte)(tempCaliInfo.InDeltaTempPara & 0xFF);
            datas[23] = (byte)((tempCaliInfo.InDeltaTempPara >> 8) & 0xFF);
            datas[24] = (byte)(tempCaliInfo.InTempChangeRatePoit & 0xFF);
            datas[25] = (byte)((tempCaliInfo.InTempChangeRatePoit >> 8) & 0xFF);
            datas[26] = (byte)tempCaliInfo.InAplVarMin;
            datas[27] = (byte)(tempCaliInfo.InTempIncManualSet & 0xFF);
            datas[28] = (byte)((tempCaliInfo.InTempIncManualSet >> 8) & 0xFF);
            datas[29] = 8;
            datas[30] = (byte)(tempCaliInfo.InHeatBalanceTempBase & 0xFF);
            datas[31] = (byte)((tempCaliInfo.InHeatBalanceTempBase >> 8) & 0xFF);
            datas[43] = (byte)(tempCaliInfo.InLumLossRatioByTempR & 0xFF);
            datas[44] = (byte)((tempCaliInfo.InLumLossRatioByTempR >> 8) & 0xFF);
            datas[45] = (byte)(tempCaliInfo.InLumLossRatioByTempG & 0xFF);
            datas[46] = (byte)((tempCaliInfo.InLumLossRatioByTempG >> 8) & 0xFF);
            datas[47] = (byte)(tempCaliInfo.InLumLossRatioByTempB & 0xFF);
            datas[48] = (byte)((tempCaliInfo.InLumLossRatioByTempB >> 8) & 0xFF);
            datas[49] = (byte)(tempCaliInfo.InLumColorCompCoefDataR & 0xFF);
            datas[50] = (byte)((tempCaliInfo.InLumColorCompCoefDataR >> 8) & 0xFF);
            datas[51] = (byte)(tempCaliInfo.InLumColorCompCoefDataG & 0xFF);
            datas[52] = (byte)((tempCaliInfo.InLumColorCompCoefDataG >> 8) & 0xFF);
            datas[53] = (byte)(tempCaliInfo.InLumColorCompCoefDataB & 0xFF);
            datas[54] = (byte)((tempCaliInfo.InLumColorCompCoefDataB >> 8) & 0xFF);
            datas[55] = (byte)(tempCaliInfo.InLumLossRatio_R & 0xFF);
            datas[56] = (byte)((tempCaliInfo.InLumLossRatio_R >> 8) & 0xFF);
            datas[70] = (byte)(tempCaliInfo.InLumLossRatio_G & 0xFF);
            datas[71] = (byte)((tempCaliInfo.InLumLossRatio_G >> 8) & 0xFF);
            datas[72] = (byte)(tempCaliInfo.InLumLossRatio_B & 0xFF);
            datas[73] = (byte)((tempCaliInfo.InLumLossRatio_B >> 8) & 0xFF);
            datas[80] = 0x55;
            // After a successful calculation, bytes 74–79 repeat the R, G and B loss ratios
            // already placed at 55–56 and 70–73; otherwise each pair is 0x0800.
            if (tempCaliInfo.CalcSuccess)
            {
                datas[74] = (byte)(tempCaliInfo.InLumLossRatio_R & 0xFF);
                datas[75] = (byte)((tempCaliInfo.InLumLossRatio_R >> 8) & 0xFF);
                datas[76] = (byte)(tempCaliInfo.InLumLossRatio_G & 0xFF);
                datas[77] = (byte)((tempCaliInfo.InLumLossRatio_G >> 8) & 0xFF);
                datas[78] = (byte)(tempCaliInfo.InLumLossRatio_B & 0xFF);
                datas[79] = (byte)((tempCaliInfo.InLumLossRatio_B >> 8) & 0xFF);
            }
            else
            {//全清寄存器
                datas[74] = 0x00;
                datas[75] = 0x08;
                datas[76] = 0x00;
                datas[77] = 0x08;
                datas[78] = 0x00;
                datas[79] = 0x08;
            }
            //目的是将温度计算处理的环境温度备份去飞帧时使用
            datas[62] = datas[7];
            datas[63] = datas[8];
            datas[64] = datas[9];
            datas[65] = datas[10];
            datas[66] = datas[11];
            datas[67] = datas[12];
            datas[68] = (byte)(tempCaliInfo.InCfgFixedTbase & 0xFF);
            datas[69] = (byte)((tempCaliInfo.InCfgFixedTbase >> 8) & 0xFF);
            return datas;
        }

        /// <summary>
        /// 设置阶段，按道理是设置一阶段，为了兼容之前在大发送的时候都发了此寄存器，
        /// 将其整合在大发送里面了
        /// </summary>
        /// <param name="chip">芯片</param>
        /// <param name="chip2">芯片2</param>
        private void SetStep1(IChipCommon chip, ICommunication2 chip2, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            //Freq Open
            if (chip != null && chip.ChipPlugin.IsSupportFrequency)
            {
                // Unlike SetStep1WithoutImageEngineboot, the frequency-open write goes out for
                // every chip that supports frequency. Every chip2 package is then queued in list
                // order with its own timings.
                SendPackage(GetPackage(new byte[] { 0x03 }, 0x10000C1, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
            }

            if (chip2 != null)
            {
                List<PDLayer.Bin.Block> listb = chip2.GetPackages<PDLayer.Bin.Block>();

                for (int i = 0; i < listb?.Count; i++)
                {
                    SendPackage(GetPackage(listb[i].Data, listb[i].RegisterAddr, listb[i].SleepTime, listb[i].OverTime, listb[i].AfterOverTime, 0), isPublicD, listEquip, isBroad);
                }
            }
        }

        /// <summary>
        /// 设置阶段
        /// </summary>
        /// <param name="chip">芯片</param>
        /// <param name="chip2">芯片2</param>
        private void SetStep1WithoutImageEngineboot(IChipCommon chip, ICommunication2 chip2, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Without chip2 the method returns before the frequency-open write as well.
            if (chip2 == null)
            {
                return;
            }
            if (chip != null && chip.ChipPlugin.IsSupportFrequency)
            {
                // The frequency-open write here is limited to MultiChipFreq1_0, unlike SetStep1,
                // which sends it for any chip that supports frequency.
                if (chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq1_0)
                    SendPackage(GetPackage(new byte[] { 0x03 }, 0x10000C1, 50, 0, 0, 0), isPublicD, listEquip, isBroad);
            }

            // Packages for these six addresses are dropped from the chip list. The frequency
            // register 0x10000C1 is among them, so only the write above reaches it.
            List<uint> excepts = new List<uint>() { 0x21000000, 0x22000000, 0x23000000, 0x12000000, 0x1000011, 0x10000C1 }; //不需要发送的寄存器

            List<PDLayer.Bin.Block> listb = chip2.GetPackages<PDLayer.Bin.Block>();

            if (listb == null)
            {
                return;
            }

            listb = listb?.Where(w => !excepts.Contains(w.RegisterAddr))?.ToList(); //剔除不需要发的寄存器
            for (int i = 0; i < listb.Count; i++)
            {
                SendPackage(GetPackage(listb[i].Data, listb[i].RegisterAddr, listb[i].SleepTime, listb[i].OverTime, listb[i].AfterOverTime, 0), isPublicD, listEquip, isBroad);
            }
        }

        /// <summary>
        /// 解压缩数据包
        /// </summary>
        /// <param name="chip">芯片</param>
        private void SetDecodeParam(IChipCommon chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // The selected decode chip's packages are queued with their after-timeout set to 0.
            if (chip != null && chip.CodeChipList != null && chip.CodeChipList.Count > 0)
            {
                ICommunication2 decodeChip = chip.CodeChipList[chip.SelectIndex] as ICommunication2;
                if (decodeChip != null)
                {
                    List<PDLayer.Bin.Block> listb = decodeChip.GetPackages<PDLayer.Bin.Block>();

                    for (int i = 0; i < listb?.Count; i++)
                    {
                        SendPackage(GetPackage(listb[i].Data, listb[i].RegisterAddr, listb[i].SleepTime, listb[i].OverTime, 0, 0), isPublicD, listEquip, isBroad);
                    }
                }
            }
        }
        /// <summary>
        /// 设置第二阶段
        /// </summary>
        /// <param name="chip">芯片</param>
        private void SetStep2(IChipCommon chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // The frequency register gets 0x01 and then 0x00, waiting up to 8000 and 5000 ms. This
            // happens when the chip's own VsFreqVersion is 3 or the plug-in reports one of the
            // three multi-chip versions.
            if (chip != null)
            {
                if (chip.ChipPlugin.IsSupportFrequency)
                {
                    //频率3.0发RAM时需要写寄存器触发
                    if (chip.VsFreqVersion == 3 || chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq1_0 ||
                        chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChipFreq_3 || chip.ChipPlugin.VsFreqVersion == FreVerionEnum.MultiChip_Other_Freq)
                    {
                        //机种加载开关频率指令
                        SendPackage(GetPackage(new byte[1] { 0x01 }, 0x10000C1, 0, 8000, 100, 0), isPublicD, listEquip, isBroad);
                        SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000C1, 0, 5000, 100, 0), isPublicD, listEquip, isBroad);
                    }
                }
            }
        }

        /// <summary>
        /// 发送图像质量开关（增加是否是模式切换参数）
        /// </summary>
        /// <param name="isNCP">是否是NCP指令</param>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        /// <param name="isMode">是否是模式切换</param>
        private void SetImageQualitySwitch(bool isNCP, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, bool isMode = false)
        {
            // The ini entry for byte 0x0200022d, bit 7, selects the 0.21 handling when present and
            // enabled; otherwise 0.20 is used. Cards without image-quality chips skip both.
            if (card != null && card.ChipListImageQuality != null && card.ChipListImageQuality.Count > 0)
            {
                Function func = card.Program?.IniInfo?.functions?.FirstOrDefault(w => w.Byte == "0x0200022d" && w.Bit == 7);
                if (func != null && func.Enable)
                {
                    SetImageQuality21(isNCP, isPublicD, listEquip, isBroad, isMode);
                }
                else
                {
                    SetImageQuality20(isNCP, isPublicD, listEquip, isBroad, isMode);
                }
            }
        }


        /// <summary>
        /// 发送图像质量开关（增加是否是模式切换参数，0.21版本）
        /// </summary>
        /// <param name="isNCP">是否是NCP指令</param>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        /// <param name="isMode">是否是模式切换</param>
        private void SetImageQuality21(bool isNCP, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, bool isMode = false)
        {
            // Returns when no configuration matches the current mode. Compared with the 0.20
            // version, the O-value write comes first, the common parameters feed NewGammaParam,
            // the 22-bit plus table uses the card's current R gamma value, and the 18-bit write
            // needs IsSupport18Bit.
            Dictionary<CollectModelParent, ImageEngineCollectInfo> ImageList = ImageQuiltyHelper.GetConfigByJson(card);
            var currentModeName = card.Modes[card.SelectChipModelIndex];
            var imageTemp = ImageList.FirstOrDefault(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == currentModeName);

            // 模组通用参数
            List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
            ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);
            if (imageTemp.Value == null)
            {
                return;
            }
            var iemodel = imageTemp.Value;
            //O值
            if (!isMode && iemodel?.ImageQualityConfig?.IsOGrayscale == true)
            {
                SendPackage(GetPackage(new byte[1] { 0x03 }, 0x2000172, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            }
            if (iemodel?.ImageQualityConfig?.IsO22bit == true)                                            // 设置新22bit的开关
            {
                if (modelCommonParams != null && modelCommonParams.Any())
                {
                    var newTemp = modelCommonParams.FirstOrDefault(x => x.Item1 == imageTemp.Key.ModeName);// 过滤，筛选指定模式参数
                    if (newTemp != null)
                    {
                        //22bit 指令新版
                        NewGammaParam.gamma_comp = newTemp.Item2.GrayNumber;
                        NewGammaParam.data_path_bit_depth = imageTemp.Value.ImageQualityConfig.SelectBitDepth;
                        NewGammaParam.lowgray_set = newTemp.Item2.GrayCoefficient;
                    }
                }

                // RGammaInfo must be set on the card, because its Value is read here without a
                // check.
                var gammaX22 = GammaOperate.Get22BitPlusGammaTable(this.card.ConstData.CapabilityParam.IsHighValid, this.card.ConstData.CapabilityParam.MaxGamma, (int)card.ConstData.CapabilityParam.GrayDepth, this.card.VarData.DisplayParam.Gamma.RGammaInfo.Value, this.card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType, this.card.VarData.DisplayParam.GammaLumRatio);

                if (gammaX22 != null)
                {
                    // Same 16-bit split as in SendGammaInfo: the low halves fill the first three
                    // tables and the high halves the last three.
                    byte[] gammaX22O = new byte[gammaX22.Length * 2];
                    byte[] gammaX22P = new byte[gammaX22.Length * 2];

                    for (int i = 0; i < gammaX22.Length; i++)
                    {
                        gammaX22O[i * 2] = (byte)gammaX22[i];
                        gammaX22O[i * 2 + 1] = (byte)(((gammaX22[i]) >> 8));

                        gammaX22P[i * 2] = (byte)((gammaX22[i]) >> 16);
                        gammaX22P[i * 2 + 1] = (byte)((gammaX22[i]) >> 24);
                    }

                    Tuple<byte[], byte[], byte[], byte[], byte[], byte[]> gamma18 = new Tuple<byte[], byte[], byte[], byte[], byte[], byte[]>(gammaX22O, gammaX22O, gammaX22O, gammaX22P, gammaX22P, gammaX22P);
                    Set18BitGammaTable(gamma18, isPublicD, listEquip, isBroad);

                    // 0x12 goes to the bit-depth address that Set18BitV2GammaTable also writes.
                    // Outside a mode switch, the 0x65 write follows with a 200 ms sleep.
                    SendPackage(GetPackage(new byte[1] { 0x12 }, 0x2000025, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    if (!isMode)
                    {
                        SendPackage(GetPackage(new byte[1] { 0x65 }, 0x10000A7, conveyingGammaDataTime, 0, 100, 0), isPublicD, listEquip, isBroad);  //delay 100 
                    }
                }
            }

            //18bit的开关
            if (!isMode && iemodel?.ImageQualityConfig?.Is18Bit == true && ConstFunctionList.Instance.IsSupport18Bit)
            {
                // This write passes the public device and a 2000 ms timeout whatever the caller
                // gave; inside a batch it is queued all the same.
                SendPackage(GetPackage(new byte[1] { 0x05 }, 0x200019C, 0, 0, 0, 0), true, null, false, 2000);
            }
        }


        /// <summary>
        /// 发送图像质量开关（增加是否是模式切换参数,0.20版本）
        /// </summary>
        /// <param name="isNCP">是否是NCP指令</param>
        /// <param name="isPublicD">是否是广播</param>
        /// <param name="listEquip">列表</param>
        /// <param name="isBroad">广播</param>
        /// <param name="isMode">是否是模式切换</param>
        private void SetImageQuality20(bool isNCP, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, bool isMode = false)
        {
            // Returns when no configuration matches. The 0.20 version sets fixed NewGammaParam
            // values (0, 18, 2) only when a common parameter matches, and it builds the 22-bit
            // table without a gamma value.
            Dictionary<CollectModelParent, ImageEngineCollectInfo> ImageList = ImageQuiltyHelper.GetConfigByJson(card);
            var imageTemp = ImageList.FirstOrDefault(x => x.Key.GetType().GetProperty("ModeName")?.GetValue(x.Key).ToString() == card.Modes[card.SelectChipModelIndex]);
            // 模组通用参数
            List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>> modelCommonParams = new List<Tuple<string, Common.ImageQuality.CommonData.ModelCommonParam>>();
            ImageQuiltyHelper.GetModelCommonParams(card, ref modelCommonParams);
            if (imageTemp.Value == null)
            {
                return;
            }
            var iemodel = imageTemp.Value;
            if (iemodel?.ImageQualityConfig?.IsO22bit == true)                                    // 设置新22bit的开关
            {
                if (modelCommonParams != null && modelCommonParams.Any())
                {
                    var newTemp = modelCommonParams.FirstOrDefault(x => x.Item1 == imageTemp.Key.ModeName);// 过滤，筛选指定模式参数
                    if (newTemp != null)
                    {
                        NewGammaParam.gamma_comp = 0;
                        NewGammaParam.data_path_bit_depth = 18;
                        NewGammaParam.lowgray_set = 2;
                    }
                }

                var gammaX22 = GammaOperate.Get22BitGammaTable(this.card.ConstData.CapabilityParam.IsHighValid, this.card.ConstData.CapabilityParam.MaxGamma, (int)card.ConstData.CapabilityParam.GrayDepth,this.card.VarData.DisplayParam.GammaLumRatio);

                if (gammaX22 != null)
                {
                    byte[] gammaX22O = new byte[gammaX22.Length * 2];
                    byte[] gammaX22P = new byte[gammaX22.Length * 2];

                    for (int i = 0; i < gammaX22.Length; i++)
                    {
                        gammaX22O[i * 2] = (byte)gammaX22[i];
                        gammaX22O[i * 2 + 1] = (byte)(((gammaX22[i]) >> 8));

                        gammaX22P[i * 2] = (byte)((gammaX22[i]) >> 16);
                        gammaX22P[i * 2 + 1] = (byte)((gammaX22[i]) >> 24);
                    }

                    Tuple<byte[], byte[], byte[], byte[], byte[], byte[]> gamma18 = new Tuple<byte[], byte[], byte[], byte[], byte[], byte[]>(gammaX22O, gammaX22O, gammaX22O, gammaX22P, gammaX22P, gammaX22P);
                    Set18BitGammaTable(gamma18, isPublicD, listEquip, isBroad);

                    SendPackage(GetPackage(new byte[1] { 0x12 }, 0x2000025, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
                    if (!isMode)
                    {
                        SendPackage(GetPackage(new byte[1] { 0x65 }, 0x10000A7, conveyingGammaDataTime, 0, 100, 0), isPublicD, listEquip, isBroad);  //delay 100 
                    }
                }
            }

            //O值
            if (!isMode && iemodel?.ImageQualityConfig?.IsOGrayscale == true)
            {
                SendPackage(GetPackage(new byte[1] { 0x03 }, 0x2000172, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            }

            //18bit的开关
            if (!isMode && iemodel?.ImageQualityConfig?.Is18Bit == true)
            {
                // Unlike the 0.21 version, this 18-bit write has no IsSupport18Bit check.
                SendPackage(GetPackage(new byte[1] { 0x05 }, 0x200019C, 0, 0, 0, 0), true, null, false, 2000);
            }
        }

        /// <summary>
        /// 发送BP拓展指定的芯片的组包
        /// </summary>
        /// <param name="chip">芯片</param>
        private void SetStepBPDataGroupExtend(IChipBPExtendCommunication chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Queued only when the BP data group extension is enabled; the chip builds its blocks
            // from the card.
            if (chip != null && ConstFunctionList.Instance.IsBPDataGroupExtend)
            {
                List<PDLayer.Bin.Block> lstBlock = chip.GetPackages<PDLayer.Bin.Block>(card);
                for (int i = 0; i < lstBlock?.Count; i++)
                {
                    SendPackage(GetPackage(lstBlock[i].Data, lstBlock[i].RegisterAddr, lstBlock[i].SleepTime, lstBlock[i].OverTime, lstBlock[i].AfterOverTime, 0), isPublicD, listEquip, isBroad);
                }
            }
        }

        private void SetICSpecialPackage(IGetICSpecialPackages chip, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // A chip without the interface queues nothing.
            if (chip == null)
            {
                return;
            }

            List<PDLayer.Bin.Block> lstBlock = chip.GetICSpecialPackages<PDLayer.Bin.Block>();
            for (int i = 0; i < lstBlock?.Count; i++)
            {
                SendPackage(GetPackage(lstBlock[i].Data, lstBlock[i].RegisterAddr, lstBlock[i].SleepTime, lstBlock[i].OverTime, lstBlock[i].AfterOverTime, 0), isPublicD, listEquip, isBroad);
            }
        }

        public PackageResult UpdateState()
        {
            try
            {
                // Asks the controller at the first selected equipment's address to refresh all
                // selected card IDs with code 2. Exceptions, including one from an empty
                // selection, are logged, and Success is returned either way.
                List<ulong> receiverCardIdList = new List<ulong>();
                SelectedEquipmentManager.Instance.SelectedEquipmentList.ForEach(r => receiverCardIdList.Add(r.Id));
                Singleton.NormalSingleton<XxControllerCabinetController>.Instance.MxPutReceiverCardUpdate(SelectedEquipmentManager.Instance.SelectedEquipmentList[0].IpAddress, receiverCardIdList, 2);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(new MsgInfo
                {
                    Content = string.Format("刷新指定接收卡异常：{0}", ex)
                });
            }
            return PackageResult.Success;
        }

        /// <summary>
        /// 更新Gamma值
        /// </summary>
        /// <param name="gamma">Gamma值</param>
        /// <returns></returns>
        public PackageResult UpdateGamma(float gamma = 2.35f, int gammatype = 3)
        {
            // Sends the gamma request for all selected card IDs and returns Success without
            // checking the reply; exceptions are not caught here.
            List<ulong> idList = new List<ulong>();
            SelectedEquipmentManager.Instance.SelectedEquipmentList.ForEach(c => idList.Add(c.Id));
            Nova.SampleFrameWork.Common.NormalSingleton<ControlBase>.Instance.SendURLData(Nova.SampleFrameWork.Common.NormalSingleton<ControlBase>.Instance.GetGammaJsonStr(idList, gamma, gammatype), Nova.SampleFrameWork.Common.NormalSingleton<ControlBase>.Instance.GetGammaUrl());
            return PackageResult.Success;
        }

        /// <summary>
        /// 将发送的亮度值保存到CardInfo实例
        /// </summary>
        /// <param name="brightPercent">亮度</param>
        private void SetCardBrightness(float brightPercent)
        {
            try
            {
                // A null card leaves nothing to update, and exceptions such as missing display
                // parameters are swallowed.
                if (card == null)
                {
                    return;
                }
                card.VarData.DisplayParam.BrightPercent = brightPercent;
            }
            catch
            { }
        }

        /// <summary>
        /// 将发送的Gamma值保存到CardInfo实例
        /// </summary>
        /// <param name="gammaValue"></param>
        /// <returns></returns>
        private void SetCardGammaValue(double gammaValue)
        {
            try
            {
                if (card == null)
                {
                    return;
                }
                // Only the R gamma info is updated; a missing Gamma or RGammaInfo throws, and the
                // exception is swallowed.
                card.VarData.DisplayParam.Gamma.RGammaInfo.Value = (float)gammaValue;
            }
            catch { }
        }
        #endregion

        #region "新版指令发送"
        private PackageResult SendPackage(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000)
        {
            // isSaveFile decides the path. While it is set, the package is appended to binPackAge
            // and Undefined is returned, and the target and timeout arguments are dropped; the
            // cast needs a PackageRequestV3. Otherwise the package goes straight to
            // dataAccessor.SendData.
            if (isSaveFile)
            {
                binPackAge.Add((PackageRequestV3)package);
                return PackageResult.Undefined;
            }
            else
            {
                return dataAccessor.SendData(package, isPublicDevice, listEquipment, isBroadcast, clientTimeout);
            }
        }
        #endregion

        #region "发送数据包"
        /// <summary>
        /// 封装数据包
        /// </summary>
        /// <param name="data">发送数据包</param>
        /// <param name="tag">设备地址</param>
        /// <param name="sleepTime">延迟时间</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="afterTimeOut">发送成功后的延迟时间</param>
        /// <param name="scanboardindex">模组的下标索引</param>
        /// <returns>数据包</returns>
        public PackageRequestV3 GetPackage(byte[] data, uint tag, int sleepTime = 0, int timeout = 0, int afterTimeOut = 0, int scanboardindex = 0)
        {
            // A null data array becomes an empty one, so every package has a non-null DataThree,
            // which SaveCommand and SaveMergeCommand read.
            PackageRequestV3 package = new PackageRequestV3();
            package.DataThree = data == null ? new byte[0] : data;
            package.ScanboardAddr = tag;
            package.Timeout = timeout;
            package.SleepTime = sleepTime;
            package.ScanBoardIndex = scanboardindex;
            package.AfterTimeout = afterTimeOut;
            return package;
        }

        /// <summary>
        /// 发送智能化参数
        /// </summary>
        /// <param name="isSmart">是否进行智能化设置</param>
        /// <param name="isPublicD">是否发送位置是广播</param>
        /// <param name="listEquip">发送位置列表（非广播时才能使用该值）</param>
        /// <param name="isBroad">是否广播</param>
        /// <returns>成功，失败</returns>
        public PackageResult SendScanBordSmartParam(bool isSmart, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // A card without chips returns PackageError before any state changes.
            if (!(card != null && card.ChipList != null && card.ChipList.Count > 0))
            {
                return PackageResult.PackageError;
            }

            isSaveFile = true;
            binPackAge.Clear();
            //获取chip
            IChipCommon chip = card.ChipList[card.SelectChipModelIndex] as IChipCommon;

            IGetICSpecialPackages icExtendPackages = card.ChipList[card.SelectChipModelIndex] as IGetICSpecialPackages;
            //获取屏体芯片的cbb接口
            ICommonCbbInterface icChip = card.ChipList[card.SelectChipModelIndex] as ICommonCbbInterface;

            ICommunication2 chip2 = card.ChipList[card.SelectChipModelIndex] as ICommunication2;
            IDecodeCbbInterface decodeChip = null;
            if (chip.CodeChipList != null && chip.CodeChipList.Count > 0 && chip.CodeChipList[chip.SelectIndex] is IDecodeCbbInterface)
            {
                decodeChip = chip.CodeChipList[chip.SelectIndex] as IDecodeCbbInterface;
            }
            //根据芯片类型获取模块芯片配置信息
            ChipBaseProp baseprop = ChipManager.Instance.GetChipBaseProp((Nova.DMLayer.Common.ModuleChipType)card.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType);
            if (baseprop != null && ((baseprop.SupportCbb && ConstFunctionList.Instance.IsSupportScanCbb) || (baseprop.SupportP615 && ConstFunctionList.Instance.IsSupportScanP615)))
            {
                // In the smart send the bad-point register flag is set to true, while SendScanBord
                // sets it to false. A chip plug-in without the CBB interface is skipped.
                icChip?.SetRegisterBadPoint(true);
            }

            //获取发送数据的包
            AllScanBoardObjectSendParam allData = ScanBoardOperate.Instance.GetAllScanDBSendData(card, false, isSmart, false, true);

            //decode
            if (decodeChip != null)
            {
                // The decode-table call passes an extra true here; as elsewhere, the result fills
                // slots 3, 9, 15 and 21.
                var decodeData = decodeChip.GetDecodeRamTable(allData.RamTable[3], true);
                allData.RamTable[3] = decodeData;
                allData.RamTable[9] = decodeData;
                allData.RamTable[15] = decodeData;
                allData.RamTable[21] = decodeData;
            }

            // The start, stop, normal-frame and 0x20004A2 writes are queued before the RAM package
            // list is built, the reverse of SendScanBord's order.
            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x10000C6, 50), isPublicD, listEquip, isBroad);
            //关闭模组的程序（停止刷新）
            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x2000001), isPublicD, listEquip, isBroad);
            //恢复发送正常帧
            SendPackage(GetPackage(new byte[1] { 0x00 }, 0x20001E6), isPublicD, listEquip, isBroad);
            SendPackage(GetPackage(new byte[] { 0x00, 0x40 }, 0x20004A2), isPublicD, listEquip, isBroad);

            ScanBoardOperate.Instance.ScanDBSendPackageList(allData, card, isSmart, false, true);

            if (card.Scanboard02Info.SendDataDisplay != null)
            {
                // When the chip has the CBB interface, the display data is address-patched in
                // place before being queued. The card's copy then keeps the patched content.
                icChip?.IReplacecbbAddress(card.Scanboard02Info.SendDataDisplay, false);
                SendPackage(GetPackage(card.Scanboard02Info.SendDataDisplay, 0x2000800, 0, 0, 0, 0), true);//防死机
            }

            for (int i = 0; i < ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList?.Count; i++)
            {
                SendPackage(GetPackage(
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].ParamsData,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].ScanBdAddr,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].DelayMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].OverMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.ScanBoardRecordNoSendParamsList[i].AfterOverMillisecond,
                    0), isPublicD, listEquip, isBroad);
            }
            SetDecodeParam(chip, true, null, false);
            SetICSpecialPackage(icExtendPackages, true, null, false);

            // 检测是否发送了大ram寄存器
            bool isSendram = false;
            for (int i = 0; i < ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList?.Count; i++)
            {
                SendPackage(GetPackage(
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].ParamsData,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].ScanBdAddr,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].DelayMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].OverMillisecond,
                    ScanBoardAccessor.CommonMode.ThirdGenerationScanBoardAccessorNew.Instance.BigDataNoSendParamsList[i].AfterOverMillisecond,
                    0), isPublicD, listEquip, isBroad);
                isSendram = true;
            }

            // When no big data was queued and smart mode is off, a single write with a 5000 ms
            // sleep is queued in its place.
            if (!isSmart && !isSendram)//非智能化且未发送大ram时发一个空寄存器
            {
                SendPackage(GetPackage(new byte[1] { 0x00 }, 0x1000012, 5000, 0, 0, 0), isPublicD, listEquip, isBroad);
            }

            SetResetCommandOnReset(card, chip2, isPublicD, listEquip, isBroad);
            SendLowGraySwitchWidthApplyCmd(isPublicD, listEquip, isBroad);
            SendNomalBright(card.VarData.DisplayParam.BrightPercent, false);
            SendPackage(GetPackage(new byte[1] { 0x01 }, 0x10000C6, 0, 0, 0, 0), isPublicD, listEquip, isBroad);
            // The queue is logged before sending. ECO then sends it merged and requests a card
            // refresh whatever the result; other modes send package by package between connection
            // checks.
            SaveCommand();

            PackageResult result = PackageResult.Undefined;

            //ECO赶点要批量发送，将数据打包发送
            if (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode == EquipmentConnectionMode.ECO)
            {
                byte[] datas = new BinOperate().GetBinPage(binPackAge);

                isSaveFile = false; //如果不置为false，发送不出去
                result = dataAccessor.SendBinData(GetPackage(datas, 0), isPublicD, listEquip, isBroad);

                UpdateState();
            }
            else
            {

                //为了防止中间断开导致设置不成功，重新发送数据前再次检测是否连接成功，
                isSaveFile = false;
                if (!IsConnected(isPublicD, listEquip, ref result))
                {
                    return PackageResult.ConnectionDialog;
                }
                foreach (var curPackageRequestV3 in binPackAge)
                {
                    result = dataAccessor.SendData(curPackageRequestV3);
                    if (result != PackageResult.Success)
                    {
                        break;
                    }
                }

                if (!IsConnected(isPublicD, listEquip, ref result))
                {
                    return PackageResult.ConnectionDialog;
                }
            }

            return result;
        }

        /// <summary>
        /// 设置智能化模式
        /// </summary>
        /// <param name="smartMode">智能化模式</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetSmartMode(Nova.DMLayer.Common.SmartSetMode smartMode)
        {
            // Close sends 0x00, and every other mode sends 0x02.
            return SendPackage(GetPackage(new byte[] { (byte)(smartMode == Nova.DMLayer.Common.SmartSetMode.Close ? 0x00 : 0x02) }, 0x2000104, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置OE极性
        /// </summary>
        /// <param name="OEPority">OE极性</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetOEPority(Nova.DMLayer.Common.ModuleOEPolarityType OEPority)
        {
            // HIGH sends 0x01, and any other polarity sends 0x00.
            return SendPackage(GetPackage(new byte[] { (byte)(OEPority == Nova.DMLayer.Common.ModuleOEPolarityType.HIGH ? 0x01 : 0x00) }, 0x200000E, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置杀器件的模式：故障杀灯、普通杀灯、不再杀灯
        /// </summary>
        /// <param name="killMode">杀器件的模式</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetKillMode(Nova.DMLayer.Common.KillMode killMode)
        {
            // KillMode.Nothing sends 0xFF and every other mode 0x00, to the same address
            // SendBlackTestFrame writes.
            return SendPackage(GetPackage(new byte[] { (byte)(killMode == Nova.DMLayer.Common.KillMode.Nothing ? 0xFF : 0x00) }, 0x2000100, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置RGB的顺序指令
        /// </summary>
        /// <param name="data">字节数据</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetSerialRGBCode(byte data)
        {
            return SendPackage(GetPackage(new byte[] { data }, 0x20000DF, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置RGBCode的顺序指令
        /// </summary>
        /// <param name="data">字节数据</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetConcurrentRGBCode(byte data)
        {
            // An error-level log entry is written before the send and a stack trace after it, on
            // every call.
            LogHelper.WriteLog("SetConcurrentRGBCode", "进入智能设置发送0200005C，测试大发送卡死日志", ErrLevel.Error);
            PackageResult packageResult = SendPackage(GetPackage(new byte[] { data }, 0x200005C, 0, 0, 0, 0), true, null, false, 2000);

            LogHelper.LogStackTrace("SetConcurrentRGBCode");
            return packageResult;
        }

        /// <summary>
        /// 设置ScanCBB的RGB码
        /// </summary>
        /// <param name="data">码值</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetScancbbRGBCode(byte data)
        {
            return SendPackage(GetPackage(new byte[] { data }, 0x200087E, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置模组中心数据组
        /// </summary>
        /// <param name="dataGroup">模组中心数据组</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetDataGroupInModule(byte dataGroup)
        {
            return SendPackage(GetPackage(new byte[] { dataGroup }, 0x2000010, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 从SPI Flash中重加载扫描参数
        /// </summary>
        /// <returns></returns>
        public PackageResult ReloadScanParamFromSpiFlash()
        {
            return SendPackage(GetPackage(new byte[1] { 0x00 }, 0x1000010, 1000, 1*1000, 100, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置模组数据组序列
        /// </summary>
        /// <param name="dataGroupSequence">模组数据组序列</param>
        /// <returns>是否设置成功</returns>  
        public PackageResult SetDataGroupSequenceInModule(byte[] dataGroupSequence)
        {
            // Null or empty input returns PackageError. Up to eight entries are used, and shorter
            // input is padded with zeros.
            if (dataGroupSequence == null || dataGroupSequence.Length == 0)
            {
                return PackageResult.PackageError;
            }

            byte[] localSequence = new byte[8];

            if (dataGroupSequence.Length > 8)
            {
                Array.Copy(dataGroupSequence, localSequence, localSequence.Length);
            }
            else
            {
                Array.Copy(dataGroupSequence, localSequence, dataGroupSequence.Length);
            }

            // Pairs are packed into four bytes, the even entry in the low nibble and the odd entry
            // in the high nibble: [1, 2, 3, 4] gives 0x21, 0x43, 0x00, 0x00.
            byte[] resultData = new byte[localSequence.Length / 2];
            for (int i = 0; i < resultData.Length; i++)
            {
                //低先 高
                resultData[i] = (byte)((localSequence[i * 2 + 0] << 0) | (localSequence[i * 2 + 1] << 4));
            }

            return SendPackage(GetPackage(resultData, 0x2000011, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置按数据组控制行使能
        /// </summary>
        /// <param name="rowsCtrlByDataGroup">按数据组控制行使能</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetRowsCtrlByDataGroupInModule(byte[] rowsCtrlByDataGroup)
        {
            // Null or empty input returns PackageError. Longer input is cut to eight bytes, and
            // shorter input is padded with zeros.
            if (rowsCtrlByDataGroup == null || rowsCtrlByDataGroup.Length == 0)
            {
                return PackageResult.PackageError;
            }

            byte[] localCtrl = new byte[8];

            if (rowsCtrlByDataGroup.Length > 8)
            {
                Array.Copy(rowsCtrlByDataGroup, localCtrl, localCtrl.Length);
            }
            else
            {
                Array.Copy(rowsCtrlByDataGroup, localCtrl, rowsCtrlByDataGroup.Length);
            }

            return SendPackage(GetPackage(localCtrl, 0x2000047, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置数据组起始行
        /// </summary>
        /// <param name="startPositionOfDataGroup">数据组起始行</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetStartPositionOfDataGroupInModule(byte[] startPositionOfDataGroup)
        {
            // Same eight-byte rule as the row control: cut when longer, zero-padded when shorter.
            if (startPositionOfDataGroup == null || startPositionOfDataGroup.Length == 0)
            {
                return PackageResult.PackageError;
            }

            byte[] localStartPosition = new byte[8];

            if (startPositionOfDataGroup.Length > 8)
            {
                Array.Copy(startPositionOfDataGroup, localStartPosition, localStartPosition.Length);
            }
            else
            {
                Array.Copy(startPositionOfDataGroup, localStartPosition, startPositionOfDataGroup.Length);
            }

            return SendPackage(GetPackage(localStartPosition, 0x2000083, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置数据方向类型
        /// </summary>
        /// <param name="dataDirectionType">数据方向类型</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SeModuleDataDirectionType(Nova.DMLayer.Common.ModuleDataDirectionType dataDirectionType)
        {
            // BT656 sends 0x00, and every other type sends 0x01.
            return SendPackage(GetPackage(new byte[] { (byte)(dataDirectionType == Nova.DMLayer.Common.ModuleDataDirectionType.BT656 ? 0x00 : 0x01) }, 0x2000009, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 设置点表指令
        /// </summary>
        /// <param name="data">点表数据</param>
        /// <returns>是否设置成功</returns>
        public PackageResult SetModulePointTable(byte[] data)
        {
            // Null or empty tables return PackageError.
            if (data == null || data.Length == 0)
            {
                return PackageResult.PackageError;
            }
            return SendPackage(GetPackage(data, 0x3000000, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 智能化生成包络线表
        /// </summary>
        /// <returns></returns>
        public PackageResult SetSmartModeGenerateLineTable()
        {
            // A single 0x00 with a 500 ms sleep before it is sent.
            return SendPackage(GetPackage(new byte[1] { 0x00 }, 0x1000013, 500, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 发送参数到赶点之前
        /// </summary>
        /// <returns>成功，失败</returns>
        public PackageResult SendParamBeforeDistribute(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false)
        {
            // Needs at least one chip, and only the first ChipList entry is checked for the
            // smart-setting factory interface. Its blocks are sent or queued in order, and Success
            // is returned without checking each result. A null or empty block list gives
            // PackageError.
            if (!(card != null && card.ChipList != null && card.ChipList.Count > 0))
            {
                return PackageResult.PackageError;
            }
            
            if (card.ChipList[0] is Common.SmartSetting.Interface.IChipSmartSettingStepFactory)
            {
                var temp = ((Common.SmartSetting.Interface.IChipSmartSettingStepFactory)card.ChipList[0]).GetPackagesEnterDistributePoint<PDLayer.Bin.Block>();

                if (temp == null || !(temp.Count > 0))
                {
                    return PackageResult.PackageError;
                }

                for (int i = 0; i < temp.Count; i++)
                {
                    SendPackage(GetPackage(temp[i].Data, temp[i].RegisterAddr, temp[i].SleepTime, temp[i].OverTime, temp[i].AfterOverTime, 0), isPublicD, listEquip, isBroad);
                }

                return PackageResult.Success;
            }
            else
            {
                return PackageResult.PackageError;
            }
        }

        /// <summary>
        /// 固化
        /// </summary>
        /// <param name="isPublicD">广播</param>
        /// <param name="listEquip">设备列表</param>
        /// <param name="isBroad">广播类型</param>
        public PackageResult SolidParam(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, byte[] data = null)
        {
            // Without data, a single 0x00 is written with a 15 s wait; caller data gets a 2 s
            // wait. The send always targets the public device with a 15 s client timeout.
            int waitsecond = 0;
            if (data == null)
            {
                data = new byte[1] { 0x00 };
                waitsecond = 15*1000;
            }
            else
            {
                waitsecond = 2*1000;
            }
            return SendPackage(GetPackage(data, 0x1000011,
                1000, waitsecond, 1000, 0), true, null, false, 15*1000);
        }
        /// <summary>
        /// 发送自定义Gamma值
        /// </summary>
        /// <param name="gammaValue">gamma数据集</param>
        /// <returns></returns>
        public PackageResult SendCustomGamma(Int32[] gammaValue)
        {
            // Each value becomes two bytes, low first, and higher bits are dropped: 0x1234 gives
            // 0x34, 0x12, and 70000 (0x11170) gives 0x70, 0x11. A null array throws.
            byte[] gammaByte = new byte[gammaValue.Length * 2];
            for (int i = 0; i < gammaValue.Length; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    gammaByte[2 * i + j] = (byte)(gammaValue[i] >> (j * 8));
                }
            }
            return SendPackage(GetPackage(gammaByte, 0x5000000, 0, 0, 0, 0), true, null, false, 2000);
        }

        public PackageResult SendChipRegisterData(byte[] data, uint offset)
        {
            // The offset is added to 0x1B000000, so 0x10 gives 0x1B000010.
            return SendPackage(GetPackage(data, 0x1B000000 + offset, 0, 0, 0, 0), true, null, false, 2000);
        }

        public PackageResult SendFailEliminationEn(byte[] data)
        {
            return SendPackage(GetPackage(data, 0x20001A9, 0, 0, 0, 0), true, null, false, 2000);
        }

        public PackageResult SendSmartDrawPoint(byte[] data)
        {
            return SendPackage(GetPackage(data, 0x2000189, 0, 0, 0, 0), true, null, false, 200);
        }

        public PackageResult SendFailEliminationCommand(byte[] data)
        {
            return SendPackage(GetPackage(data, 0x100009E, 0, 0, 0, 0), true, null, false, 2000);
        }

        public PackageResult SendSmartColorEn(byte[] data, uint tag)
        {
            // The caller chooses the address; the client timeout is only 20 ms.
            return SendPackage(GetPackage(data, tag, 0, 0, 0, 0), true, null, false, 20);
        }

        public PackageResult SendRegisterResetCommand(byte[] data)
        {
            return SendPackage(GetPackage(data, 0x1000090, 0, 0, 0, 0), true, null, false, 2000);
        }

        /// <summary>
        /// 获取拓扑屏体显示参数
        /// </summary>
        /// <param name="ip"></param>
        public object GetDisplayParamsOfTopologicalScreen(string ip)
        {
            // Empty addresses and UServer setups return null. Only ECO performs the HTTP GET;
            // serial, Ethernet and unspecified modes return null.
            if (string.IsNullOrEmpty(ip) || SelectedEquipmentManager.Instance.IsUServer)
            {
                return null;
            }
            switch (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode)
            {
                case EquipmentConnectionMode.Serial:
                case EquipmentConnectionMode.Ethernet:
                    break;
                case EquipmentConnectionMode.ECO:
                    return Singleton.NormalSingleton<XxControllerCabinetController>.Instance.RequestGet<List<SI.ControllerMode.XxController.XServerDisplayParams>>(ip, "/api/v1/device/cabinet/displayparams", 10);
                case EquipmentConnectionMode.Unspecified:
                    break;
            }

            return null;
        }

        public object GetScreenInfo(string ip)
        {
            // Same rules as the display-parameter query, with a different path and result type.
            if (string.IsNullOrEmpty(ip) || SelectedEquipmentManager.Instance.IsUServer)
            {
                return null;
            }
            switch (SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode)
            {
                case EquipmentConnectionMode.Serial:
                case EquipmentConnectionMode.Ethernet:
                    break;
                case EquipmentConnectionMode.ECO:
                    return Singleton.NormalSingleton<XxControllerCabinetController>.Instance.RequestGet<List<SI.ControllerMode.XxController.XServerScreenInfo>>(ip, "/api/v1/screen/output", 10);
                case EquipmentConnectionMode.Unspecified:
                    break;
            }

            return null;
        }

        /// <summary>
        /// 统一封装固化时间
        /// </summary>
        /// <returns></returns>
        public readonly int SolidTime = 2672; //实测猜测 3000000 / 65535 * 16 * 380 * 1.1

        /// <summary>
        /// Returns SolidTime for a null card. Otherwise two size terms are added and divided by 4:
        /// a 128 × 128 card gives 1520 plus 1130, which divided by 4 is 662, then raised to the
        /// 1000 floor. Results above 100000 become 10000.
        /// </summary>
        public int GetSolidTime(ReceiverCard card)
        {
            if (card == null)
                return SolidTime;
            //（Height*Width）*16/65535*380+（Height*Width）*16/255*1.1）
            int iTime = ((int)(card.VarData.Width * card.VarData.Height * 16 / 65535 * 380) + (int)(card.VarData.Width * card.VarData.Height * 16 / 255 * 1.1)) / 4;
            if (iTime < 1000) iTime = 1000; //最小时间控制
            if (iTime > 100000) iTime = 10000; //如果计算出来的时间太久了，默认用10000
            return iTime;
        }

        /// <summary>
        /// 统一封装校正固化时间
        /// </summary>
        /// <returns></returns>
        public readonly int CalibrationSolidTime = 2412;

        public int GetCalibrationSolidTime(ReceiverCard card)
        {
            if (card == null)
                return CalibrationSolidTime;
            // For a 500 × 500 card the clear term is about 6178 and the correct term about 1953,
            // roughly 8131 ms in total. Results below 1000 become 1000, and results above 120000
            // become 10000.
            float ramClear = (card.VarData.Width * card.VarData.Height * 4 + 65535L) * 380 / 65536;
            float ramCorrect = (card.VarData.Width * card.VarData.Height * 4 / 256) * 0.5f;
            int iTime = (int)(ramClear + ramCorrect);
            if (iTime < 1000) iTime = 1000; //最小时间控制
            if (iTime > 120000) iTime = 10000; //如果计算出来的时间太久了，默认用10000
            return iTime;
        }

        /// <summary>
        /// 统一封装校正OverTime
        /// </summary>
        /// <returns></returns>
        public readonly int CalibrationSolidOverTime = 13072;

        public int GetCalibrationSolidOverTime(ReceiverCard card)
        {
            if (card == null)
                return CalibrationSolidOverTime;
            // For 500 × 500 this gives about 32518 plus 5859, roughly 38380 ms. Results below 1000
            // become 1000, and results above 100000 become 10000.
            float wClear = (card.VarData.Width * card.VarData.Height * 4 + 65535L) * 2000 / 65536;
            float wCorrect = (card.VarData.Width * card.VarData.Height * 4 / 256) * 1.5f;
            int iTime = (int)(wClear + wCorrect);
            if (iTime < 1000) iTime = 1000; //最小时间控制
            if (iTime > 100000) iTime = 10000; //如果计算出来的时间太久了，默认用10000
            return iTime;
        }

        /// <summary>
        /// 统一封装出厂区存储所需的理论时间
        /// </summary>
        /// <returns></returns>
        public readonly int FactoryAreaTheoryTime = 4200;

        public int GetFactoryAreaTheoryTime(ReceiverCard card)
        {
            if (card == null)
                return FactoryAreaTheoryTime;
            // Uses three bytes per pixel plus a fixed 2300 ms: 500 × 500 gives 2300 plus about
            // 4729 plus about 1465, near 8490 ms. Clamped like the calibration time, with its
            // 120000 limit.
            float fixedTime = 2300F;
            float ramClear = (card.VarData.Width * card.VarData.Height * 3 + 65535L) * 380 / 65536;
            float ramCorrect = (card.VarData.Width * card.VarData.Height * 3 / 256 / 2);
            int iTime = (int)(fixedTime + ramClear + ramCorrect);
            if (iTime < 1000) iTime = 1000; //最小时间控制
            if (iTime > 120000) iTime = 10000; //如果计算出来的时间太久了，默认用10000
            return iTime;
        }

        /// <summary>
        /// 统一封装OverTime，对应于一个接收卡
        /// </summary>
        /// <returns></returns>
        public readonly int FactoryAreaOverTime = 11452;

        public int GetFactoryAreaOverTime(ReceiverCard card)
        {
            if (card == null)
                return FactoryAreaOverTime;
            // 500 × 500 gives 2300 plus about 24888 plus about 4394, near 31580 ms. Results above
            // 100000 become 10000.
            float fixedTime = 2300F;
            float wClear = (card.VarData.Width * card.VarData.Height * 3 + 65535L) * 2000 / 65536;
            float wCorrect = (card.VarData.Width * card.VarData.Height * 3 / 256) * 1.5f;
            int iTime = (int)(fixedTime + wClear + wCorrect);
            if (iTime < 1000) iTime = 1000; //最小时间控制
            if (iTime > 100000) iTime = 10000; //如果计算出来的时间太久了，默认用10000
            return iTime;
        }

        /// <summary>
        /// 设置18BiV2下对应的Gamma表
        /// </summary>
        /// <param name="card"></param>
        /// <param name="isPublicDevice"></param>
        /// <param name="listEquipment"></param>
        /// <param name="isBroadcast"></param>
        /// <param name="clientTimeout"></param>
        /// <returns></returns>
        public PackageResult Set18BitV2GammaTable(ReceiverCard card,
            bool isPublicDevice = true,
            List<AbstractEquipment> listEquipment = null,
            bool isBroadcast = false, int clientTimeout = 30000)
        {
            // The depth is raised by up to 2 and capped at 16, and max_gamma is shifted left by
            // the same amount. Depth 14 gives 16 and ×4, depth 15 gives 16 and ×2, and depth 16
            // stays unshifted.
            bool bIsHighValid = card.ConstData.CapabilityParam.IsHighValid;
            uint max_gamma = card.ConstData.CapabilityParam.MaxGamma;
            int bit_depth = (int)card.ConstData.CapabilityParam.GrayDepth;
            //屏体机种Gamma最大值16bit
            int differ = 16 - bit_depth > 2 ? 2 : 16 - bit_depth;

            bit_depth = bit_depth + 2 > 16 ? 16 : bit_depth + 2;
            max_gamma = max_gamma << differ;

            var gammaTable = GammaOperate.Get18BitV2GammaTable(bIsHighValid, max_gamma, bit_depth, card.VarData.DisplayParam.GammaLumRatio).GammaTable;
            // The table is written two bytes per entry, low first; it must not be null, because
            // its length is read here.
            byte[] Gamma18BitData = new byte[gammaTable.Length * 2];

            //数据转换成两byte，并加载
            if (gammaTable != null)
            {
                for (int i = 0; i < gammaTable.Length; i++)
                {
                    Gamma18BitData[i * 2] = (byte)gammaTable[i];
                    Gamma18BitData[i * 2 + 1] = (byte)(gammaTable[i] >> 8);
                }
            }

            //设置底层的灰阶选择为bitDepth
            SendPackage(GetPackage(new byte[] { (byte)bit_depth },
                    0x2000025, 0, 0, 0, 0), true, listEquipment, isBroadcast, 2000);

            // After the bit-depth write, the same table goes to three addresses 0x200 apart. Every
            // write passes true as the public-device flag and a 2000 ms timeout, and Success is
            // returned regardless.
            SendPackage(GetPackage(Gamma18BitData,
                   0x5000000, 0, 0, 0, 0), true, listEquipment, isBroadcast, 2000);
            SendPackage(GetPackage(Gamma18BitData,
                   0x5000200, 0, 0, 0, 0), true, listEquipment, isBroadcast, 2000);
            SendPackage(GetPackage(Gamma18BitData,
                   0x5000400, 0, 0, 0, 0), true, listEquipment, isBroadcast, 2000);

            return PackageResult.Success;
        }

        /// <summary>
        /// 计算动态固化的时间
        /// </summary>
        /// <returns></returns>
        public int GetDynamicSolidTime(ReceiverCard card,
        int timeA = 4, int timeb = 256, double timeC = 1.5)
        {
            //（Height*Width）*timea/65535*380+（Height*Width）*timea/timeb *timec）
            int iTime = (int)((card.VarData.Width * card.VarData.Height * timeA) / 65535 * 380) + (int)((card.VarData.Width * card.VarData.Height * timeA) / timeb * timeC);
            // The card must be non-null here. With the defaults, a 128 × 128 card gives 380 plus
            // 384, which is 764, raised to 1000; results above 100000 become 10000.
            if (iTime < 1000) iTime = 1000; //最小时间控制
            if (iTime > 100000) iTime = 10000; //如果计算出来的时间太久了，默认用10000
            return iTime;
        }

        /// <summary>
        /// 获取校正Gamma值发送中的固化时间
        /// </summary>
        /// <returns></returns>
        public int GetCalibrationCorrectTime(ReceiverCard card)
        {
            // Same estimate as GetCalibrationSolidTime, but a null card or any exception gives
            // 10000, and the exception is logged.
            try
            {
                if (card == null)
                {
                    return 10000;
                }

                float dataTimeOut = (float)(card.VarData.Width *
                                            card.VarData.Height *
                                            4 +
                                            65535) *
                                    380 / 65536;
                float sleepOut = (float)(card.VarData.Width *
                                         card.VarData.Height *
                                         4 /
                                         256) * 0.5f;

                int iTime = (int)(dataTimeOut + sleepOut);

                if (iTime < 1000)
                {
                    iTime = 1000;
                }

                if (iTime > 120000)
                {
                    iTime = 10000;
                }

                return iTime;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(new MsgInfo()
                {
                    Content = "获取固化时间异常" + ex.Message
                });
                return 10000;
            }
        }

        /// <summary>
        /// 获取校正Gamma值发送中的设备响应时间
        /// </summary>
        /// <returns></returns>
        public int GetCalibrationCorrectOverTime(ReceiverCard card)
        {
            // This result is not clamped: the pixel count times 16 is divided by 65536, rounded
            // up, and multiplied by 2000. 128 × 128 gives 4, so 8000 ms; 100 × 100 gives 2.44,
            // rounded up to 3, so 6000 ms. A null card gives 64000.
            if (card == null)
                return 64000;
            return (int)Math.Ceiling((card.VarData.Width * card.VarData.Height * 16) / 65536.0) * 2000;
        }
        #endregion
    }
}

/*
 * Contract shared by the third- and fourth-generation commands, which the example drives through
 * this single interface. Most members send one kind of receiver-card parameter and return a
 * PackageResult. IsSaveCMD, CommandFile, CommandDataLength and SaveCommand cover the command log.
 * Many senders take the same optional isPublicD, listEquip and isBroad parameters, which default
 * to public data, no explicit equipment list and no broadcast.
 */
using System;
using System.Collections.Generic;
using Nova.DMLayer.Common;
using Nova.DMLayer.Object.ScanBoard;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;

namespace ScanBoardAccessor
{
    /// <summary>
    /// 接收卡参数指令（三代、四代共用）
    /// </summary>
    public interface IParamCommand
    {
        ReceiverCard card { get; }

        bool IsSaveCMD { get; }

        string CommandFile { get; }

        int CommandDataLength { get; }

        void SendFixVlaue(float data);

        PackageResult SendNomalBright(float brightPercent, bool isSendData = true);

        PackageResult SendGamma(double gammaValue, bool inCabinet);

        PackageResult SendTestFrame(byte testValue);

        /// <summary>
        /// A call with only a byte binds to SendTestFrame(byte) above, because C# prefers the
        /// overload that needs no default arguments filled in.
        /// </summary>
        PackageResult SendTestFrame(byte testValue, List<AbstractEquipment> listEquip = null, bool isBroad = false);

        PackageResult SendNomalTestFrame();

        /// <summary>
        /// SendNomalTestFrame() with no arguments binds to the parameterless overload above, not to
        /// this one.
        /// </summary>
        PackageResult SendNomalTestFrame(List<AbstractEquipment> listEquip = null, bool isBroad = false);

        PackageResult SendBlackTestFrame(bool isBlack);

        PackageResult SendLockTestFrame(bool isLock);

        PackageResult SendFrequency(int frequency);

        /// <summary>
        /// Every parameter is optional, so SendScanBord() runs with isNCP false, isPublicD true, no
        /// equipment list and no broadcast.
        /// </summary>
        PackageResult SendScanBord(bool isNCP = false, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false);

        void SaveCommand(string filename = "");

        PackageResult SetMutiModeData(bool isNCP = false, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false);

        PackageResult SendFrequencyData(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false);

        PackageResult UpdateState();

        PackageResult UpdateGamma(float gamma = 2.35f, int gammatype = 3);

        PackageResult SendScanBordSmartParam(bool isSmart, bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false);

        PackageResult SetSmartMode(SmartSetMode smartMode);

        PackageResult SetOEPority(ModuleOEPolarityType OEPority);

        PackageResult SetKillMode(KillMode killMode);

        PackageResult SetSerialRGBCode(byte data);

        PackageResult SetConcurrentRGBCode(byte data);

        PackageResult SetScancbbRGBCode(byte data);

        PackageResult SetDataGroupInModule(byte dataGroup);

        PackageResult ReloadScanParamFromSpiFlash();

        PackageResult SetDataGroupSequenceInModule(byte[] dataGroupSequence);

        PackageResult SetRowsCtrlByDataGroupInModule(byte[] rowsCtrlByDataGroup);

        PackageResult SetStartPositionOfDataGroupInModule(byte[] startPositionOfDataGroup);

        PackageResult SeModuleDataDirectionType(ModuleDataDirectionType dataDirectionType);

        PackageResult SetModulePointTable(byte[] data);

        PackageResult SetSmartModeGenerateLineTable();

        PackageResult SendParamBeforeDistribute(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false);

        PackageResult SolidParam(bool isPublicD = true, List<AbstractEquipment> listEquip = null, bool isBroad = false, byte[] data = null);

        PackageResult SendCustomGamma(Int32[] gammaValue);

        PackageResult SendChipRegisterData(byte[] data, uint offset);

        PackageResult SendFailEliminationEn(byte[] data);

        PackageResult SendSmartDrawPoint(byte[] data);

        PackageResult SendFailEliminationCommand(byte[] data);

        PackageResult SendSmartColorEn(byte[] data, uint tag);

        PackageResult SendRegisterResetCommand(byte[] data);

        int GetSolidTime(ReceiverCard card);

        int GetCalibrationSolidTime(ReceiverCard card);

        int GetCalibrationSolidOverTime(ReceiverCard card);

        int GetCalibrationCorrectTime(ReceiverCard card);

        int GetCalibrationCorrectOverTime(ReceiverCard card);
    }
}

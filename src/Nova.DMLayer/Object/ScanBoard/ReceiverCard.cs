/*
 * Models one receiver card as a root object owning its configuration, runtime, program,
 * temperature calibration, NCP and detection data. Each top-level member is created when the card
 * is made, so it can be reached without a null check. ChipList, Modes and ChipListImageQuality
 * hold one entry per mode and are read by the same mode position. SelectChipModelIndex picks that
 * position and starts at 0.
 */
using System.Collections.Generic;
using Common.Public.Enums;
using Nova.DMLayer.Object.TemperatureCalibration;

namespace Nova.DMLayer.Object.ScanBoard
{
    /// <summary>
    /// 接收卡模型
    /// </summary>
    public class ReceiverCard
    {
        /// <summary>
        /// 芯片插件，每个模式一个
        /// </summary>
        public List<object> ChipList { get; set; } = new List<object>();

        /// <summary>
        /// 选中的模式下标
        /// </summary>
        public int SelectChipModelIndex { get; set; }

        /// <summary>
        /// 模式名
        /// </summary>
        public List<string> Modes { get; set; } = new List<string>();

        /// <summary>
        /// 每个模式的图像质量配置（JSON）
        /// </summary>
        public List<string> ChipListImageQuality { get; set; } = new List<string>();

        /// <summary>
        /// 频率版本
        /// </summary>
        public FreVerionEnum FreqVersion { get; set; }

        /// <summary>
        /// Configuration (ConstData) and runtime values (VarData) are kept apart; a new ConstData
        /// already has one default module and one 512-byte group.
        /// </summary>
        public ConstData ConstData { get; set; } = new ConstData();

        public VarData VarData { get; set; } = new VarData();

        public Scanboard02Info Scanboard02Info { get; set; } = new Scanboard02Info();

        public ProgramInfo Program { get; set; } = new ProgramInfo();

        /// <summary>
        /// 温度校正（老点表）
        /// </summary>
        public TemperatureCalibrationInfo TempCalibrationInfo { get; set; } = new TemperatureCalibrationInfo();

        /// <summary>
        /// 温度校正（新）
        /// </summary>
        public TemperatureCalibrationInfoNew TemperatureCalibrationInfoNew { get; set; } = new TemperatureCalibrationInfoNew();

        public NcpSpace NcpSpace { get; set; } = new NcpSpace();

        public MutiModeBrightnessOverDive MutiModeBrightnessOverDive { get; set; } = new MutiModeBrightnessOverDive();

        public DetectPointConfig DetectPointConfig { get; set; } = new DetectPointConfig();
    }
}

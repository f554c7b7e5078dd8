/*
 * Defines the data tree under a receiver card: ConstData for card configuration (cabinet layout,
 * capabilities, register groups, group data, RAM tables and raw RAM blocks) and VarData for
 * runtime size and display values. Small holders cover program flags, per-mode brightness
 * over-drive and detection points. Most reference members start created with defaults, so a fresh
 * card has one module, one 512-byte group at 0x2000000, full RGB brightness and a Gamma value of
 * 2.8 per channel. The raw byte arrays, OETable and FlashMessages stay null until filled.
 */
using System.Collections.Generic;
using Nova.DMLayer.Object.DisplayParam;
using Nova.DMLayer.Object.ModuleFlash;
using Nova.DMLayer.Object.ScanBoard.Mode;

namespace Nova.DMLayer.Object.ScanBoard
{
    /// <summary>
    /// 接收卡的配置数据
    /// </summary>
    public class ConstData
    {
        public CabinetConstructionInfo CabinetConstructionInfo { get; set; } = new CabinetConstructionInfo();

        public CapabilityParam CapabilityParam { get; set; } = new CapabilityParam();

        /// <summary>
        /// ModuleFlashInfo is created here, but its FlashMessages list starts as null, unlike most
        /// lists in this tree.
        /// </summary>
        public ModuleFlashInfo ModuleFlashInfo { get; set; } = new ModuleFlashInfo();

        /// <summary>
        /// 芯片寄存器组
        /// </summary>
        public List<ChipRegisterGroup> ChipRegisterGroups { get; set; } = new List<ChipRegisterGroup>();

        /// <summary>
        /// 接收卡组数据，第一组为0x02000000起的512字节组数据
        /// </summary>
        public List<GroupData> GroupDataList { get; set; } = new List<GroupData>() { new GroupData() { Address = 0x2000000, Data = new byte[512] } };

        /// <summary>
        /// RAM表
        /// </summary>
        public List<RamTable> RamTables { get; set; } = new List<RamTable>();

        /// <summary>
        /// OE表
        /// </summary>
        public byte[] OETable { get; set; }

        /// <summary>
        /// 场频1.0参数
        /// </summary>
        public byte[] AutoAdjustRefreshRateData { get; set; }

        /// <summary>
        /// 四代DCLK RAM
        /// </summary>
        public byte[] DclkRam { get; set; }

        /// <summary>
        /// 四代锁存RAM
        /// </summary>
        public byte[] LatchRam { get; set; }

        /// <summary>
        /// 四代GCLK RAM
        /// </summary>
        public byte[] GclkRam { get; set; }
    }

    /// <summary>
    /// 一张RAM表：编号、地址和数据
    /// </summary>
    public class RamTable
    {
        /// <summary>
        /// RamTable carries the same address and byte block as GroupData plus a Number, whereas
        /// AllScanBoardObjectSendParam.RamTable keeps bare byte arrays indexed by position.
        /// </summary>
        public int Number { get; set; }

        public uint Address { get; set; }

        public byte[] Data { get; set; }
    }

    /// <summary>
    /// 接收卡的运行数据
    /// </summary>
    public class VarData
    {
        /// <summary>
        /// 带载宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 带载高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Display values start at BrightPercent 100, Brightness 0, GammaLumRatio 1 and 0xFF for
        /// each colour channel.
        /// </summary>
        public DisplayParamInfo DisplayParam { get; set; } = new DisplayParamInfo();
    }

    /// <summary>
    /// 显示参数
    /// </summary>
    public class DisplayParamInfo
    {
        /// <summary>
        /// 亮度百分比
        /// </summary>
        public float BrightPercent { get; set; } = 100;

        /// <summary>
        /// 亮度（0-1023）
        /// </summary>
        public float Brightness { get; set; }

        /// <summary>
        /// Each channel has its own GammaInfo, so R, G and B can differ; each starts at Value 2.8
        /// with a null table.
        /// </summary>
        public GammaGroup Gamma { get; set; } = new GammaGroup();

        /// <summary>
        /// Gamma亮度比例
        /// </summary>
        public float GammaLumRatio { get; set; } = 1f;

        /// <summary>
        /// 红、绿、蓝亮度（0-255）
        /// </summary>
        public byte RedBrightness { get; set; } = 0xFF;

        /// <summary>
        /// Channel brightness is a byte, so 0xFF is both the default and the top of the 0–255
        /// range.
        /// </summary>
        public byte GreenBrightness { get; set; } = 0xFF;

        public byte BlueBrightness { get; set; } = 0xFF;
    }

    /// <summary>
    /// R、G、B的Gamma
    /// </summary>
    public class GammaGroup
    {
        public GammaInfo RGammaInfo { get; set; } = new GammaInfo();

        public GammaInfo GGammaInfo { get; set; } = new GammaInfo();

        public GammaInfo BGammaInfo { get; set; } = new GammaInfo();

        /// <summary>
        /// 是否自定义Gamma
        /// </summary>
        public bool IsCustomGamma { get; set; }
    }

    /// <summary>
    /// 能力参数
    /// </summary>
    public class CapabilityParam
    {
        public bool IsHighValid { get; set; }

        /// <summary>
        /// Gamma最大值
        /// </summary>
        public uint MaxGamma { get; set; } = 0xFFFF;

        /// <summary>
        /// 灰度位深
        /// </summary>
        public uint GrayDepth { get; set; } = 16;

        /// <summary>
        /// XbitGrayDepth and RefNumPerVs start at 0, while the MaxGamma default 0xFFFF equals 2^16
        /// − 1, the largest value at the default GrayDepth of 16 bits.
        /// </summary>
        public int XbitGrayDepth { get; set; }

        public int RefNumPerVs { get; set; }
    }

    /// <summary>
    /// 箱体结构信息
    /// </summary>
    public class CabinetConstructionInfo
    {
        /// <summary>
        /// The list starts with one default module at position 0 with zero size and DataGroup 0, so
        /// a new cabinet has one module.
        /// </summary>
        public List<ModuleInfo> ModuleInfos { get; set; } = new List<ModuleInfo>() { new ModuleInfo() };

        public PropertySet PropertySet { get; set; } = new PropertySet();

        public FilePropertySet FilePropertySet { get; set; } = new FilePropertySet();
    }

    /// <summary>
    /// 模组信息
    /// </summary>
    public class ModuleInfo
    {
        /// <summary>
        /// A plain int, so values of GlobalDefine.DriverChipType or ModuleChipType, e.g. 0x40, are
        /// stored by cast.
        /// </summary>
        public int DriverChipType { get; set; }

        /// <summary>
        /// 模组在箱体中的位置和大小（像素）
        /// </summary>
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        /// <summary>
        /// With X and Y, a module spans X to X + Width − 1 pixels, e.g. X 64 and Width 32 cover
        /// columns 64–95.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 模组所接的数据组，同一数据组的模组按列表顺序级联
        /// </summary>
        public int DataGroup { get; set; }
    }

    /// <summary>
    /// 属性集
    /// </summary>
    public class PropertySet
    {
        /// <summary>
        /// Groups function flags with fourth-generation correction settings; both start created.
        /// </summary>
        public FunctionFlagPropertySet FunctionFlagPropertySet { get; set; } = new FunctionFlagPropertySet();

        public FourthCorrectParameter FourthCorrectParameter { get; set; } = new FourthCorrectParameter();
    }

    /// <summary>
    /// 画面状态
    /// </summary>
    public enum PictureStatusType
    {
        /// <summary>
        /// Normal is 0, so a new FunctionFlagPropertySet has both PictureStatus and
        /// NoDviPictureStatus as Normal.
        /// </summary>
        Normal,
        Black,
        LastFrame
    }

    /// <summary>
    /// 功能标志
    /// </summary>
    public class FunctionFlagPropertySet
    {
        public bool IsGalnoTix { get; set; }

        public int SwitchState { get; set; }

        public byte SpeedLevel { get; set; }

        /// <summary>
        /// StartFan and StopFan are floats; no order between them is checked here.
        /// </summary>
        public float StartFan { get; set; }

        public float StopFan { get; set; }

        public int ShutterFitMode { get; set; }

        public bool SolidToFactory { get; set; }

        public bool IndicatorLightSwitch { get; set; }

        public PictureStatusType PictureStatus { get; set; }

        public PictureStatusType NoDviPictureStatus { get; set; }
    }

    /// <summary>
    /// 四代校正参数
    /// </summary>
    public class FourthCorrectParameter
    {
        /// <summary>
        /// CorrectionThreshold starts created with every flag off, and the enable flags below also
        /// start false.
        /// </summary>
        public CabinetCorrectionThreshold CorrectionThreshold { get; set; } = new CabinetCorrectionThreshold();

        public bool LowGrayCorrectEn { get; set; }

        public bool EdgeCorrectionSwitch { get; set; }

        public bool ChromaCorrectEn { get; set; }

        public bool BrightnessEn { get; set; }

        public bool GrayCorrectEn { get; set; }

        public bool AutoCorrectionWEn { get; set; }
    }

    /// <summary>
    /// 文件属性
    /// </summary>
    public class FilePropertySet
    {
        /// <summary>
        /// 发布类型
        /// </summary>
        public int PulishType { get; set; }
    }

    /// <summary>
    /// 模组Flash信息
    /// </summary>
    public class ModuleFlashInfo
    {
        public List<FlashMessageInfo> FlashMessages { get; set; }

        public int TopOInfoValidL { get; set; }

        public int TopOInfoValidH { get; set; }
    }

    /// <summary>
    /// 芯片寄存器组
    /// </summary>
    public class ChipRegisterGroup
    {
        /// <summary>
        /// Each group stores one int per colour channel; the list holding groups starts empty.
        /// </summary>
        public int Red { get; set; }

        public int Green { get; set; }

        public int Blue { get; set; }
    }

    /// <summary>
    /// 防死机数据
    /// </summary>
    public class Scanboard02Info
    {
        public byte[] SendDataDisplay { get; set; }
    }

    /// <summary>
    /// 程序信息
    /// </summary>
    public class ProgramInfo
    {
        public IniInfo IniInfo { get; set; } = new IniInfo();
    }

    /// <summary>
    /// 程序配置
    /// </summary>
    public class IniInfo
    {
        /// <summary>
        /// Each Function names its flag by a byte name and a bit index; the list starts empty.
        /// </summary>
        public List<Function> functions { get; set; } = new List<Function>();
    }

    /// <summary>
    /// 多模式明暗线修正
    /// </summary>
    public class MutiModeBrightnessOverDive
    {
        /// <summary>
        /// Holds one entry per mode position; the list starts empty and nothing here ties its
        /// length to the number of modes.
        /// </summary>
        public List<ModeBrightnessOverDive> BrightnessOverDiveList { get; set; } = new List<ModeBrightnessOverDive>();
    }

    /// <summary>
    /// 一个模式的明暗线修正
    /// </summary>
    public class ModeBrightnessOverDive
    {
        public BrightnessOverDive BrightnessOverDive { get; set; } = new BrightnessOverDive();
    }

    /// <summary>
    /// 明暗线修正
    /// </summary>
    public class BrightnessOverDive
    {
        public bool IsBrightnessOverDive { get; set; }

        /// <summary>
        /// BrightnessCur has no range check here; IsBrightnessOverDive starts false.
        /// </summary>
        public int BrightnessCur { get; set; }
    }

    /// <summary>
    /// 芯片检测点
    /// </summary>
    public class DetectPointConfig
    {
        public bool IsOpenDetectPoint { get; set; }

        /// <summary>
        /// RegisterData stays null until set, and IsOpenDetectPoint starts false.
        /// </summary>
        public byte[] RegisterData { get; set; }
    }
}

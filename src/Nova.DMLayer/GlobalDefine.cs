/*
 * Holds protocol tag numbers as integer constants, grouped by the register block they address:
 * colour-adjustment tags run from 0x20 to 0x2C and receiver-card tags from 0x60 to 0x7C. The
 * receiver-card tags are added on top of the inherited fourth-generation table, so one class name
 * reaches both sets. The driver chip enum repeats two ModuleChipType values, so the numbers
 * convert between the two enums by cast.
 */
namespace Nova.DMLayer.Common.Data
{
    /// <summary>
    /// 全局定义
    /// </summary>
    public static class GlobalDefine
    {
        /// <summary>
        /// 颜色调整寄存器TAG
        /// </summary>
        public class ClrAdjRegisterTagAddr
        {
            /// <summary>
            /// Colour-adjustment tags run from 0x20 to 0x2C with no gaps, so a tag added inside
            /// that range would share a value with an existing one.
            /// </summary>
            public const int AllPassAdjPara = 0x20;
            public const int DbType = 0x21;
            public const int EngineerScreenOverview = 0x22;
            public const int Priority = 0x23;
            public const int FaultDetectionSwitch = 0x24;
            public const int SpreadSpectrumFrequency = 0x25;
            public const int ScanBoardMask = 0x26;
            public const int ClrAdjParamToSpiFlash = 0x27;
            public const int FineGainAdjPara = 0x28;
            public const int ChipRegisterReset = 0x29;
            /// <summary>
            /// GammaTableGreen, Blue and Red also exist in ScanBoardRegisterTable with other values
            /// (0x2A here, 0x6D there), so the enclosing class named at the call decides which tag
            /// is used.
            /// </summary>
            public const int GammaTableGreen = 0x2A;
            public const int GammaTableBlue = 0x2B;
            public const int GammaTableRed = 0x2C;
        }

        /// <summary>
        /// 接收卡寄存器TAG表（含四代通用TAG）
        /// </summary>
        public class ScanBoardRegisterTable : FourthGenProtocolLib.ScanBoardRegisterTable
        {
            /// <summary>
            /// A constant declared here hides any base-table constant of the same name when it is
            /// reached through this derived class.
            /// </summary>
            public const int ScanBoardReset = 0x60;
            public const int Scanboard02Register = 0x61;
            public const int CalculateRunLines = 0x62;
            public const int ReadAutoCorrectData = 0x63;
            public const int TempCalAlgSwitch = 0x64;
            public const int TempCalValC1 = 0x65;
            public const int ExecuteTempCalValue = 0x66;
            /// <summary>
            /// Gamma table tags come in groups of three in green, blue, red order, one group per
            /// variant, e.g. 2v at 0x67–0x69 and 3v at 0x6A–0x6C.
            /// </summary>
            public const int GammaTable2vGreen = 0x67;
            public const int GammaTable2vBlue = 0x68;
            public const int GammaTable2vRed = 0x69;
            public const int GammaTable3vGreen = 0x6A;
            public const int GammaTable3vBlue = 0x6B;
            public const int GammaTable3vRed = 0x6C;
            public const int GammaTableGreen = 0x6D;
            public const int GammaTableBlue = 0x6E;
            public const int GammaTableRed = 0x6F;
            public const int GammaTable5vGreen = 0x70;
            public const int GammaTable5vBlue = 0x71;
            public const int GammaTable5vRed = 0x72;
            public const int GammaTableGreenHigh = 0x73;
            public const int GammaTableBlueHigh = 0x74;
            public const int GammaTableRedHigh = 0x75;
            public const int Freq_Gamma = 0x76;
            public const int SmartCabinetModuleInfo = 0x77;
            public const int ClearReadData = 0x78;
            public const int TestFrameIndicatorSwitch = 0x79;
            public const int NoSignAPLSwitch = 0x7A;
            public const int ConfigurationRefreshRateParameter = 0x7B;
            public const int ConfigICData = 0x7C;
        }

        /// <summary>
        /// 驱动芯片类型
        /// </summary>
        public enum DriverChipType
        {
            /// <summary>
            /// These equal ModuleChipType.ICN2038S and ICND2038C, so
            /// (ModuleChipType)(int)DriverChipType.ICN2038S gives the same chip.
            /// </summary>
            ICN2038S = 0x40,
            ICND2038C = 0x41
        }
    }
}

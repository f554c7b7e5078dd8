/*
 * Named TAG values for fourth-generation receiver-card registers. XBitFlag is 0x13, and the other
 * 17 values run without gaps from 0x40 to 0x50. A new tag must not reuse any of these values.
 */
namespace FourthGenProtocolLib
{
    /// <summary>
    /// 四代接收卡寄存器TAG表
    /// </summary>
    public class ScanBoardRegisterTable
    {
        public const int XBitFlag = 0x13;
        public const int IndependIC = 0x40;
        public const int CurrentConfigWriteRegister = 0x41;
        public const int VarietyFreqAllpassL = 0x42;
        public const int VarietyFreqAllpassH = 0x43;
        public const int VarietyFreqAllpass = 0x44;
        public const int brightnnessgain = 0x45;
        public const int AllInOne7FFF = 0x46;
        public const int SelectTHCC = 0x47;
        public const int SendGrayScale = 0x48;
        public const int ReadCoordinate = 0x49;
        public const int SendATAP = 0x4A;
        public const int LatchAdress = 0x4B;
        public const int DetectionAddress = 0x4C;
        public const int DetectionFlag = 0x4D;
        public const int LEDCorrectCtrl = 0x4E;
        public const int EtopCorrectSwitch = 0x4F;
        public const int TH_19shu_80HzNomal = 0x50;
    }
}

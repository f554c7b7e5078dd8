/*
 * Holds the NCP space fields already split out; the class itself enforces neither the 0x1CA-byte
 * limit on the UTF-8 text nor the 0–1023 brightness range, and a ushort can store values above
 * 1023.
 */
namespace Nova.DMLayer.Object.ScanBoard
{
    /// <summary>
    /// NCP空间：512字节，箱体信息在0，其UTF-8字节数在0x1CA，亮度信息在0x1CC，
    /// 新22bit参数在0x1D1，公共数据（当前模式）在0x1FF
    /// </summary>
    public class NcpSpace
    {
        /// <summary>
        /// 箱体信息文字（UTF-8，最多0x1CA字节）
        /// </summary>
        public string CabinetText { get; set; }

        /// <summary>
        /// 亮度（0-1023）
        /// </summary>
        public ushort Brightness { get; set; }

        public byte RedBrightness { get; set; }

        public byte GreenBrightness { get; set; }

        public byte BlueBrightness { get; set; }

        public ushort Open22bitGrayCoefficient { get; set; }

        public ushort Open22bitGrayNumber { get; set; }

        /// <summary>
        /// 当前模式下标
        /// </summary>
        public byte ModeIndex { get; set; }
    }
}

/*
 * Stores the older point-table temperature calibration: the table as zip bytes with its file name,
 * two switch flags and two byte settings.
 */
namespace Nova.DMLayer.Object.TemperatureCalibration
{
    /// <summary>
    /// 温度校正（老点表）
    /// </summary>
    public class TemperatureCalibrationInfo
    {
        /// <summary>
        /// 点表zip数据
        /// </summary>
        public byte[] Data { get; set; }

        public string FileName { get; set; }

        public bool IsSwitchEnable { get; set; }

        public bool IsThermaCalEn { get; set; }

        public byte ThermaCalEn { get; set; }

        public byte ThermaCalBlendPara { get; set; }
    }
}

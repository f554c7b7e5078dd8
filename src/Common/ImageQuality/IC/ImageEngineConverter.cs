/*
 * Converts a low-gray level into the share of full scale it covers.
 */
namespace Common.ImageQuality.IC
{
    /// <summary>
    /// 图像引擎参数转换
    /// </summary>
    public static class ImageEngineConverter
    {
        /// <summary>
        /// 每档低灰区间占满量程的比例
        /// </summary>
        private const double LowGrayStep = 1 / 32d;

        /// <summary>
        /// 低灰档位转换为计算系数：低灰区间占满量程的比例，每档1/32，0档为关闭（档位2为0.0625）
        /// </summary>
        public static double ConvertLowGraySetToValue(int lowGraySet)
        {
            // Linear, for example level 8 gives 8/32 = 0.25; negative levels are not rejected.
            return lowGraySet * LowGrayStep;
        }
    }
}

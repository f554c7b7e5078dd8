using System;

namespace Common.ImageQuality.IC
{
    /// <summary>
    /// 图像引擎参数转换
    /// </summary>
    public static class ImageEngineConverter
    {
        /// <summary>
        /// 低灰档位转换为计算系数
        /// </summary>
        public static double ConvertLowGraySetToValue(int lowGraySet)
        {
            throw new NotImplementedException();
        }
    }
}

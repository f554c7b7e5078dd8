using System;
using Common.ImageQuality.CommonData;

namespace Common.ImageQuality.IC
{
    /// <summary>
    /// 色域管理系数
    /// </summary>
    public static class ColorManagerCoefConvert
    {
        /// <summary>
        /// LED色域映射到目标色域的定点3x3矩阵
        /// </summary>
        /// <returns>Item1：定点系数，Item2：浮点矩阵</returns>
        public static Tuple<int[], double[]> GetICCMatrixCoef(ColorGamutInfo info)
        {
            throw new NotImplementedException();
        }
    }
}

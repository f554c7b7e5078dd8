using System;
using System.Collections.Generic;

namespace TBSGamma
{
    /// <summary>
    /// 高位深Gamma表
    /// </summary>
    public class GammaCommon
    {
        public static GammaCommon Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<GammaCommon>.Instance; }
        }

        /// <summary>
        /// 按低灰系数和补偿数生成Gamma表
        /// </summary>
        public Dictionary<GammaSource, List<Dictionary<bool, int[]>>> GetGammaTable(double lowGrayValue, int grayNumber)
        {
            throw new NotImplementedException();
        }
    }
}

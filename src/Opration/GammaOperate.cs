using System;
using Common.Public.Enums;
using Nova.DMLayer.Object.DisplayParam;
using Nova.DMLayer.Object.ScanBoard;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// Gamma表计算
    /// </summary>
    public static class GammaOperate
    {
        /// <summary>
        /// 按Gamma值计算Gamma表
        /// </summary>
        public static GammaInfo GettGammaTable(ReceiverCard card, double gamma, SourceBitDepth bitDepth, bool isXBit = false, float lumRatio = 1f)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 18bit V2的Gamma表
        /// </summary>
        public static GammaInfo Get18BitV2GammaTable(bool isHighValid, uint maxGamma, int bitDepth, float lumRatio)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 22bit的Gamma表
        /// </summary>
        public static uint[] Get22BitGammaTable(bool isHighValid, uint maxGamma, int bitDepth, float lumRatio)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 22bit+的Gamma表
        /// </summary>
        public static uint[] Get22BitPlusGammaTable(bool isHighValid, uint maxGamma, int bitDepth, float gamma, int driverChipType, float lumRatio)
        {
            throw new NotImplementedException();
        }
    }
}

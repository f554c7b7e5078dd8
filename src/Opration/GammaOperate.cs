/*
 * Builds gamma lookup tables by sampling a power curve and scaling it to the card's output range.
 * The public entry points differ only in point count, table width, gamma source and low-gray
 * correction. All of them go through BuildTable, and the 22bit+ path then runs CompensateLowGray
 * over the result. CardGamma reads the red-channel gamma of the shared receiver card instance, and
 * GammaCommon reuses these helpers.
 */
using System;
using Common.ImageQuality.IC;
using Common.Public.Enums;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.DisplayParam;
using Nova.DMLayer.Object.ScanBoard;
using TBSGamma;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// Gamma表计算：第i点 = 满量程 × 亮度比例 × (i / (点数 - 1))^gamma。
    /// MaxGamma为灰度位深（bitDepth位）下的最大值；表宽多于位深时，高位有效按位深计算后左移到高位，
    /// 否则按表宽的精度计算
    /// </summary>
    public static class GammaOperate
    {
        /// <summary>
        /// 8bit源的点数，三代表间隔0x200（每点2字节）
        /// </summary>
        private const int Points8Bit = 256;

        /// <summary>
        /// 常规表宽
        /// </summary>
        private const int TableWidth = 16;

        /// <summary>
        /// Xbit（22bit）表宽
        /// </summary>
        private const int XBitTableWidth = 22;

        /// <summary>
        /// 按Gamma值计算Gamma表：点数由源位深决定；16A为8bit源、表宽多2位（与自定义表×4同一刻度）
        /// </summary>
        public static GammaInfo GetGammaTable(ReceiverCard card, double gamma, SourceBitDepth bitDepth, bool isXBit = false, float lumRatio = 1f)
        {
            // 9bit gives 512 points and 10bit gives 1024; every other depth, 16A included, gives
            // 256.
            int count = bitDepth == SourceBitDepth.eBitDepth9 ? 512 : (bitDepth == SourceBitDepth.eBitDepth10 ? 1024 : Points8Bit);
            int width = (isXBit ? XBitTableWidth : TableWidth) + (bitDepth == SourceBitDepth.eBitDepth16A ? 2 : 0);
            CapabilityParam capability = card.ConstData.CapabilityParam;
            return new GammaInfo()
            {
                Value = (float)gamma,
                GammaTable = BuildTable(count, 1, gamma, capability.MaxGamma, (int)capability.GrayDepth, width, capability.IsHighValid, lumRatio)
            };
        }

        /// <summary>
        /// 18bit V2的Gamma表：卡上当前Gamma值，256点，16位
        /// </summary>
        public static GammaInfo Get18BitV2GammaTable(bool isHighValid, uint maxGamma, int bitDepth, float lumRatio)
        {
            double gamma = CardGamma();
            return new GammaInfo()
            {
                Value = (float)gamma,
                GammaTable = BuildTable(Points8Bit, 1, gamma, maxGamma, bitDepth, TableWidth, isHighValid, lumRatio)
            };
        }

        /// <summary>
        /// 22bit的Gamma表：卡上当前Gamma值，256点，22位
        /// </summary>
        public static uint[] Get22BitGammaTable(bool isHighValid, uint maxGamma, int bitDepth, float lumRatio)
        {
            return BuildTable(Points8Bit, 1, CardGamma(), maxGamma, bitDepth, XBitTableWidth, isHighValid, lumRatio);
        }

        /// <summary>
        /// 22bit+的Gamma表：256点，表宽为NewGammaParam的数据通路位深，低灰档位内补偿NewGammaParam.gamma_comp级
        /// </summary>
        /// <param name="driverChipType">驱动芯片类型（各芯片算法相同，未使用）</param>
        public static uint[] Get22BitPlusGammaTable(bool isHighValid, uint maxGamma, int bitDepth, float gamma, int driverChipType, float lumRatio)
        {
            // The table width is read from the static NewGammaParam at call time, not taken from a
            // parameter.
            uint[] table = BuildTable(Points8Bit, 1, gamma, maxGamma, bitDepth, NewGammaParam.data_path_bit_depth, isHighValid, lumRatio);
            // The converted low-gray setting is compared with the input fraction i/255, so it acts
            // as a fraction of full input.
            CompensateLowGray(table, 1, ImageEngineConverter.ConvertLowGraySetToValue(NewGammaParam.lowgray_set), NewGammaParam.gamma_comp);
            return table;
        }

        /// <summary>
        /// 卡上当前的Gamma值
        /// </summary>
        internal static double CardGamma()
        {
            return CommonConstValue.Instance.ReceiverCardInstance.VarData.DisplayParam.Gamma.RGammaInfo.Value;
        }

        /// <summary>
        /// 按Gamma曲线计算count点，输入从0到range（满量程的比例）
        /// </summary>
        /// <param name="width">表宽（位）</param>
        internal static uint[] BuildTable(int count, double range, double gamma, uint maxGamma, int bitDepth, int width, bool isHighValid, float lumRatio)
        {
            // Worked case: width 16, bitDepth 12 and maxGamma 4095 give extra 4. With isHighValid
            // the curve peaks at 4095 and is then shifted left to 65520. Without it, top is 65520
            // and no shift is applied. When width is not above bitDepth, extra is 0 and both modes
            // give the same table.
            int extra = Math.Max(0, width - bitDepth);
            double top = maxGamma * (isHighValid ? 1 : Math.Pow(2, extra));
            int shift = isHighValid ? extra : 0;
            uint[] table = new uint[count];
            for (int i = 0; i < count; i++)
            {
                // With gamma 2, top 4095 and 256 points, i = 128 gives 4095 × (128/255)² ≈ 1031.8,
                // rounded to 1032, or 16512 after a shift of 4. Point 0 is always 0, and a
                // lumRatio above 1 is capped at top by the next line.
                double value = Math.Round(top * lumRatio * Math.Pow(range * i / (count - 1), gamma));
                table[i] = (uint)Math.Min(value, top) << shift;
            }
            return table;
        }

        /// <summary>
        /// 低灰补偿：输入低于lowGray的前grayNumber级每级至少比前一级大1，其后保持不降
        /// </summary>
        internal static void CompensateLowGray(uint[] table, double range, double lowGray, int grayNumber)
        {
            for (int i = 1; i < table.Length; i++)
            {
                // Only the first grayNumber entries whose input lies below lowGray get the +1
                // step. The max with the previous entry keeps the whole table non-decreasing.
                // Example: 0, 0, 0, 1 with grayNumber 3 and a large enough lowGray becomes 0, 1,
                // 2, 3.
                bool lift = i <= grayNumber && range * i / (table.Length - 1) < lowGray;
                table[i] = Math.Max(table[i], table[i - 1] + (lift ? 1u : 0u));
            }
        }
    }
}

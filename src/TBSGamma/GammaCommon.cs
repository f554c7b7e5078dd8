/*
 * Builds the high-depth gamma tables from the shared receiver card's current gamma and capability
 * settings at a fixed 24-bit width. The curve itself comes from GammaOperate.BuildTable, and the
 * low-gray lift from GammaOperate.CompensateLowGray.
 */
using System;
using System.Collections.Generic;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.ScanBoard;
using ScanBoardAccessor.Opration;

namespace TBSGamma
{
    /// <summary>
    /// 高位深Gamma表：卡上当前Gamma值的24位表
    /// </summary>
    public class GammaCommon
    {
        /// <summary>
        /// 高位深表宽
        /// </summary>
        private const int TableWidth = 24;

        public static GammaCommon Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<GammaCommon>.Instance; }
        }

        /// <summary>
        /// 按低灰系数和补偿数生成Gamma表，发送顺序：8bit低灰段、8bit全段、10bit低灰段、10bit全段、10bit全段斜率。
        /// 低灰段表的输入为0到lowGrayValue（满量程的比例）；斜率表为全段表相邻两点之差，供高位深输入在两点间插值。
        /// 每张表在键false下为原表；补偿数大于0时键true下为低灰补偿后的表
        /// </summary>
        public Dictionary<GammaSource, List<Dictionary<bool, int[]>>> GetGammaTable(double lowGrayValue, int grayNumber)
        {
            ReceiverCard card = CommonConstValue.Instance.ReceiverCardInstance;
            CapabilityParam capability = card.ConstData.CapabilityParam;
            double gamma = GammaOperate.CardGamma();
            // count sets the number of points, range the input span, and slope whether differences
            // are returned. Each variant rebuilds the base table, so compensation never alters the
            // uncompensated one.
            Func<int, double, bool, Dictionary<bool, int[]>> table = (count, range, slope) =>
            {
                Dictionary<bool, int[]> variants = new Dictionary<bool, int[]>();
                foreach (bool compensated in grayNumber > 0 ? new[] { false, true } : new[] { false })
                {
                    uint[] values = GammaOperate.BuildTable(count, range, gamma, capability.MaxGamma, (int)capability.GrayDepth, TableWidth, capability.IsHighValid, card.VarData.DisplayParam.GammaLumRatio);
                    if (compensated)
                    {
                        // When range equals a positive lowGrayValue, every input except the last
                        // lies below lowGray, so all of the first grayNumber entries are lifted.
                        GammaOperate.CompensateLowGray(values, range, lowGrayValue, grayNumber);
                    }
                    int[] result = new int[count];
                    for (int i = 0; i < count; i++)
                    {
                        // The last slope entry compares the final point with itself, so it is 0:
                        // values 10, 14, 20 give slopes 4, 6, 0.
                        result[i] = slope ? (int)(values[Math.Min(i + 1, count - 1)] - values[i]) : (int)values[i];
                    }
                    variants[compensated] = result;
                }
                return variants;
            };

            return new Dictionary<GammaSource, List<Dictionary<bool, int[]>>>()
            {
                { GammaSource.Source8Bit, new List<Dictionary<bool, int[]>>() { table(256, lowGrayValue, false), table(256, 1, false) } },
                { GammaSource.Source10Bit, new List<Dictionary<bool, int[]>>() { table(1024, lowGrayValue, false), table(1024, 1, false), table(1024, 1, true) } }
            };
        }
    }
}

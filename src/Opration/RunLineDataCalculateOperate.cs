/*
 * Encodes where each cabinet module sits into a flat byte list for the card, ordered by data
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using Nova.DMLayer.Object.ScanBoard;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// 走线数据计算
    /// </summary>
    public class RunLineDataCalculateOperate
    {
        public static RunLineDataCalculateOperate Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<RunLineDataCalculateOperate>.Instance; }
        }

        /// <summary>
        /// 按数据组从小到大、组内按级联顺序排列模组，开头为模组数，
        /// 每个模组10字节：数据组、组内序号、X、Y、宽、高（各16位，低位在前）
        /// </summary>
        /// <param name="info">箱体结构信息</param>
        /// <returns>走线数据</returns>
        public byte[] CalculateRunLines(CabinetConstructionInfo info)
        {
            // The leading count covers all modules and is truncated to one byte.
            List<byte> data = new List<byte>() { (byte)info.ModuleInfos.Count };
            // GroupBy keeps the original module order inside each group, and that order becomes
            // the cascade index. Two modules in group 1 and one in group 0 give 1 + 3 × 10 = 31
            // bytes, with group 0 written first.
            foreach (IGrouping<int, ModuleInfo> group in info.ModuleInfos.GroupBy(m => m.DataGroup).OrderBy(g => g.Key))
            {
                int index = 0;
                foreach (ModuleInfo module in group)
                {
                    data.Add((byte)group.Key);
                    data.Add((byte)index++);
                    foreach (int value in new[] { module.X, module.Y, module.Width, module.Height })
                    {
                        data.Add((byte)value);
                        data.Add((byte)(value >> 8));
                    }
                }
            }
            return data.ToArray();
        }
    }
}

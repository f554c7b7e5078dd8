/*
 * Packs receiver card constant data and cabinet layout into the byte blocks sent to the card. The
 * group-based outputs share GetDataGroups, so for the same cabinet info the physical group list
 * and the output mask name the same sorted set of data groups. The RAM and table getters hand back
 * the card's stored arrays, while Scanboard02Data returns a clone. IC data comes from
 * ScanBoardOperate's register group packing.
 */
using System.Collections.Generic;
using System.Linq;
using Nova.DMLayer.Object.ModuleFlash;
using Nova.DMLayer.Object.ScanBoard;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// 接收卡数据块
    /// </summary>
    public class ReceiverCardOperate
    {
        public static ReceiverCardOperate Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ReceiverCardOperate>.Instance; }
        }

        /// <summary>
        /// 物理组：组数，再按从小到大的顺序列出模组用到的数据组
        /// </summary>
        /// <param name="groups">物理组数据</param>
        /// <param name="info">箱体结构信息</param>
        public void GetRealPhysicalGroup(out List<byte> groups, CabinetConstructionInfo info)
        {
            List<int> used = GetDataGroups(info);
            // Modules in groups 3, 0, 3 and 5 produce the bytes 3, 0, 3, 5: the count 3 followed
            // by groups 0, 3 and 5. Counts and group numbers above 255 are truncated by the byte
            // casts.
            groups = new List<byte>() { (byte)used.Count };
            groups.AddRange(used.Select(g => (byte)g));
        }

        /// <summary>
        /// 0x02000000组数据（512字节）的副本
        /// </summary>
        /// <param name="card">接收卡</param>
        /// <param name="iscabinetchl">是否箱体通道</param>
        public byte[] Scanboard02Data(ReceiverCard card, bool iscabinetchl)
        {
            // Throws when the card has no group data. The clone lets callers edit the block
            // without changing the card.
            return (byte[])card.ConstData.GroupDataList[0].Data.Clone();
        }

        /// <summary>
        /// 异形箱体的数据组输出掩码：有模组的数据组g置第g位
        /// </summary>
        public byte[] GetIrCabinetGroupDataOutputInfo(CabinetConstructionInfo info)
        {
            List<int> used = GetDataGroups(info);
            // An empty layout gives an empty mask, which also keeps Max away from an empty list.
            // Groups 0, 3 and 9 need 9/8+1 = 2 bytes, set to 0x09 then 0x02.
            byte[] mask = new byte[used.Count == 0 ? 0 : used.Max() / 8 + 1];
            foreach (int group in used)
            {
                mask[group / 8] |= (byte)(1 << (group % 8));
            }
            return mask;
        }

        /// <summary>
        /// 红、绿、蓝亮度
        /// </summary>
        public byte[] RGBBrightnessData(ReceiverCard card)
        {
            DisplayParamInfo display = card.VarData.DisplayParam;
            return new byte[] { display.RedBrightness, display.GreenBrightness, display.BlueBrightness };
        }

        /// <summary>
        /// 四代灯板Flash数据：16字节头（有效位低、高，有效总线数），每条记录16字节
        /// （存在标志、总线号、X、总线上的个数、12个数据组，不足补0xFF），按X、Y排序
        /// </summary>
        public byte[] GetLightPlankFlashDataFourth(ReceiverCard card)
        {
            ModuleFlashInfo flash = card.ConstData.ModuleFlashInfo;
            List<FlashMessageInfo> records = (flash.FlashMessages ?? new List<FlashMessageInfo>()).OrderBy(r => r.FlashX).ThenBy(r => r.FlashY).ToList();
            byte[] data = new byte[16 + records.Count * 16];
            data[0] = (byte)flash.TopOInfoValidL;
            data[1] = (byte)flash.TopOInfoValidH;
            // Unlike the record count implied by the array length, this count skips records whose
            // bus is 0xFF.
            data[2] = (byte)records.Count(r => r.BusIndex != 0xFF);
            for (int i = 0; i < records.Count; i++)
            {
                // Records start after the 16-byte header, so record i begins at 16(i+1). Header
                // bytes 3 to 15 stay zero.
                int start = 16 * (i + 1);
                data[start] = (byte)(records[i].FlashExist ? 0x05 : 0x00);
                data[start + 1] = (byte)records[i].BusIndex;
                data[start + 2] = (byte)records[i].FlashX;
                data[start + 3] = (byte)records[i].NumOnThisBus;
                for (int j = 0; j < 12; j++)
                {
                    // Data groups past the twelfth are dropped.
                    data[start + 4 + j] = j < records[i].AllDataGroups.Count ? (byte)records[i].AllDataGroups[j] : (byte)0xFF;
                }
            }
            return data;
        }

        /// <summary>
        /// DCLK RAM
        /// </summary>
        public byte[] GetDclkRam(ReceiverCard card)
        {
            // No copy is made here, unlike Scanboard02Data.
            return card.ConstData.DclkRam;
        }

        /// <summary>
        /// 锁存RAM
        /// </summary>
        public byte[] GetLatchRAM(ReceiverCard card)
        {
            return card.ConstData.LatchRam;
        }

        /// <summary>
        /// GCLK RAM
        /// </summary>
        public byte[] GetGclkRAM(ReceiverCard card)
        {
            return card.ConstData.GclkRam;
        }

        /// <summary>
        /// IC数据：芯片寄存器组
        /// </summary>
        public byte[] GetICData(ReceiverCard card)
        {
            return ScanBoardOperate.Instance.GetRegGroups(card);
        }

        /// <summary>
        /// 模组用到的数据组，从小到大
        /// </summary>
        private static List<int> GetDataGroups(CabinetConstructionInfo info)
        {
            // Distinct removes groups shared by several modules before sorting.
            return info.ModuleInfos.Select(m => m.DataGroup).Distinct().OrderBy(g => g).ToList();
        }
    }
}

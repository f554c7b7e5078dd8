/*
 * Collects a receiver card's group data and RAM tables for a bulk send and queues them as
 * address/data records. GetAllScanDBSendData takes copies through GetGroupDataList and GetRamTable
 * and turns the RAM dictionary into a list indexed by table number. ScanDBSendPackageList then
 * fills the two shared pending lists on ThirdGenerationScanBoardAccessorNew, mapping each non-null
 * slot back to that table's address on the same card. GetRegGroups also supplies
 * ReceiverCardOperate's IC data.
 */
using System.Collections.Generic;
using System.Linq;
using Nova.DMLayer.Object.ScanBoard;
using Nova.DMLayer.Object.ScanBoard.Mode;
using ScanBoardAccessor.CommonMode;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// 接收卡大发送数据
    /// </summary>
    public class ScanBoardOperate
    {
        public static ScanBoardOperate Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ScanBoardOperate>.Instance; }
        }

        /// <summary>
        /// 取大发送的全部数据：组数据和按编号排列的RAM表（没有的编号为null），均为副本
        /// </summary>
        /// <param name="card">接收卡</param>
        /// <param name="isNCP">是否NCP</param>
        /// <param name="isSmart">是否进行智能化设置</param>
        /// <param name="isAll">是否全部组数据，否则只取0x02000000组</param>
        /// <param name="isSmartSend">是否智能化参数发送</param>
        public AllScanBoardObjectSendParam GetAllScanDBSendData(ReceiverCard card, bool isNCP, bool isSmart, bool isAll, bool isSmartSend = false)
        {
            AllScanBoardObjectSendParam allData = new AllScanBoardObjectSendParam();
            allData.GroupDataList = GetGroupDataList(card, false, isSmart, isAll);
            Dictionary<int, byte[]> rams = GetRamTable(card);
            // RAM numbers 0 and 2 give the list r0, null, r2. Tables numbered below zero are left
            // out.
            int count = rams.Count == 0 ? 0 : rams.Keys.Max() + 1;
            for (int i = 0; i < count; i++)
            {
                allData.RamTable.Add(rams.ContainsKey(i) ? rams[i] : null);
            }
            return allData;
        }

        /// <summary>
        /// 把大发送数据排入待发送列表：组数据进记录列表；RAM表模式切换时进记录列表，
        /// 否则进大数据列表，智能化参数发送不做智能化设置时不发RAM表
        /// </summary>
        /// <param name="allData">大发送数据</param>
        /// <param name="card">接收卡，提供RAM表地址</param>
        /// <param name="isSmart">是否进行智能化设置</param>
        /// <param name="isMode">是否模式切换</param>
        /// <param name="isSmartSend">是否智能化参数发送</param>
        public void ScanDBSendPackageList(AllScanBoardObjectSendParam allData, ReceiverCard card, bool isSmart, bool isMode, bool isSmartSend)
        {
            ThirdGenerationScanBoardAccessorNew lists = ThirdGenerationScanBoardAccessorNew.Instance;
            // Both shared lists are emptied first, so each call replaces whatever an earlier call
            // queued.
            lists.ScanBoardRecordNoSendParamsList.Clear();
            lists.BigDataNoSendParamsList.Clear();
            foreach (GroupData group in allData.GroupDataList)
            {
                lists.ScanBoardRecordNoSendParamsList.Add(new ScanBoardRecordNoSendParams() { ScanBdAddr = group.Address, ParamsData = group.Data });
            }
            // Group data is already queued when this returns early.
            if (isSmartSend && !isSmart)
            {
                return;
            }
            // In a mode switch the RAM tables follow the group records in the same list.
            List<ScanBoardRecordNoSendParams> ramList = isMode ? lists.ScanBoardRecordNoSendParamsList : lists.BigDataNoSendParamsList;
            for (int i = 0; i < allData.RamTable.Count; i++)
            {
                if (allData.RamTable[i] != null)
                {
                    // The slot index is the table number, and First throws if the card has no
                    // table with that number.
                    uint address = card.ConstData.RamTables.First(r => r.Number == i).Address;
                    // The queued records point at allData's arrays without copying them.
                    ramList.Add(new ScanBoardRecordNoSendParams() { ScanBdAddr = address, ParamsData = allData.RamTable[i] });
                }
            }
        }

        /// <summary>
        /// 接收卡组数据的副本，调用方可改写
        /// </summary>
        /// <param name="card">接收卡</param>
        /// <param name="isFreq">是否频率切换</param>
        /// <param name="isSmart">是否智能化</param>
        /// <param name="isAll">是否全部组，否则只取第一组（0x02000000）</param>
        public List<GroupData> GetGroupDataList(ReceiverCard card, bool isFreq, bool isSmart, bool isAll)
        {
            IEnumerable<GroupData> groups = isAll ? card.ConstData.GroupDataList : card.ConstData.GroupDataList.Take(1);
            // Data?.Clone keeps a null block null. Without isAll, an empty group list stays empty.
            return groups.Select(g => new GroupData() { Address = g.Address, Data = (byte[])g.Data?.Clone() }).ToList();
        }

        /// <summary>
        /// OE表
        /// </summary>
        public byte[] GetOETable(ReceiverCard card)
        {
            return card.ConstData.OETable;
        }

        /// <summary>
        /// RAM表，按编号
        /// </summary>
        public Dictionary<int, byte[]> GetRamTable(ReceiverCard card)
        {
            // ToDictionary throws on duplicate table numbers.
            return card.ConstData.RamTables.ToDictionary(r => r.Number, r => (byte[])r.Data?.Clone());
        }

        /// <summary>
        /// 芯片寄存器组：每组红、绿、蓝各16位，低位在前
        /// </summary>
        public byte[] GetRegGroups(ReceiverCard card)
        {
            List<byte> data = new List<byte>();
            foreach (ChipRegisterGroup group in card.ConstData.ChipRegisterGroups)
            {
                foreach (int value in new[] { group.Red, group.Green, group.Blue })
                {
                    // Red 0x1234 is written as 34 12, so each group takes 6 bytes; values above 16
                    // bits lose their high bits.
                    data.Add((byte)value);
                    data.Add((byte)(value >> 8));
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// 场频1.0参数
        /// </summary>
        public byte[] GetAutoAdjustRefreshRateData(ReceiverCard card)
        {
            return card.ConstData.AutoAdjustRefreshRateData;
        }
    }
}

using System;
using System.Collections.Generic;
using Nova.DMLayer.Object.ScanBoard;
using Nova.DMLayer.Object.ScanBoard.Mode;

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

        public AllScanBoardObjectSendParam GetAllScanDBSendData(ReceiverCard card, bool isNCP, bool isSmart, bool isAll, bool isSmartSend = false)
        {
            throw new NotImplementedException();
        }

        public void ScanDBSendPackageList(AllScanBoardObjectSendParam allData, ReceiverCard card, bool isSmart, bool isMode, bool isSmartSend)
        {
            throw new NotImplementedException();
        }

        public List<GroupData> GetGroupDataList(ReceiverCard card, bool isFreq, bool isSmart, bool isAll)
        {
            throw new NotImplementedException();
        }

        public byte[] GetOETable(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, byte[]> GetRamTable(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetRegGoups(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetAutoAdjustRefreshRateData(ReceiverCard card)
        {
            throw new NotImplementedException();
        }
    }
}

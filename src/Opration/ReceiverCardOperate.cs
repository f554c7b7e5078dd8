using System;
using System.Collections.Generic;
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

        public void GetRealPhysicalGroup(out List<byte> groups, CabinetConstructionInfo info)
        {
            throw new NotImplementedException();
        }

        public byte[] Scanboard02Data(ReceiverCard card, bool iscabinetchl)
        {
            throw new NotImplementedException();
        }

        public byte[] GetIrCabinetGroupDataOutputOnfo(CabinetConstructionInfo info)
        {
            throw new NotImplementedException();
        }

        public byte[] RGBBrightnessData(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetLightPlankFlashDataFourth(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetDclkRam(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetLatchRAM(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetGclkRAM(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public byte[] GetICData(ReceiverCard card)
        {
            throw new NotImplementedException();
        }
    }
}

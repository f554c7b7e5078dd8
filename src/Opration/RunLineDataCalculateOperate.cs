using System;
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

        public byte[] CalculateRunLines(CabinetConstructionInfo info)
        {
            throw new NotImplementedException();
        }
    }
}

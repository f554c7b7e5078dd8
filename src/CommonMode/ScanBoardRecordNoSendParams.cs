/*
 * One pending receiver-card write: the data bytes, the scan-board address, and three millisecond
 * timings.
 */
namespace ScanBoardAccessor.CommonMode
{
    /// <summary>
    /// 一条待发送的接收卡参数
    /// </summary>
    public class ScanBoardRecordNoSendParams
    {
        public byte[] ParamsData { get; set; }

        public uint ScanBdAddr { get; set; }

        public int DelayMillisecond { get; set; }

        public int OverMillisecond { get; set; }

        public int AfterOverMillisecond { get; set; }
    }
}

/*
 * Pending third-generation receiver-card writes, kept in a NormalSingleton instance as two lists,
 * one for ordinary parameters and one for big data. Both lists start empty and have public
 * setters.
 */
using System.Collections.Generic;

namespace ScanBoardAccessor.CommonMode
{
    /// <summary>
    /// 三代接收卡待发送的参数
    /// </summary>
    public class ThirdGenerationScanBoardAccessorNew
    {
        public static ThirdGenerationScanBoardAccessorNew Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ThirdGenerationScanBoardAccessorNew>.Instance; }
        }

        /// <summary>
        /// 接收卡记录参数
        /// </summary>
        public List<ScanBoardRecordNoSendParams> ScanBoardRecordNoSendParamsList { get; set; } = new List<ScanBoardRecordNoSendParams>();

        /// <summary>
        /// 大数据参数
        /// </summary>
        public List<ScanBoardRecordNoSendParams> BigDataNoSendParamsList { get; set; } = new List<ScanBoardRecordNoSendParams>();
    }
}

namespace Common.Params
{
    /// <summary>
    /// 点表发送状态
    /// </summary>
    public static class ConstValue
    {
        /// <summary>
        /// 是否第一次发送点表
        /// </summary>
        public static bool IsFirstSendBigTable { get; set; } = true;

        /// <summary>
        /// 是否要求发送点表
        /// </summary>
        public static bool IsSendBigTable { get; set; }

        /// <summary>
        /// 点表数据是否改变
        /// </summary>
        public static bool IsPointTableDataChange { get; set; }

        /// <summary>
        /// 上次发送的温度校正表
        /// </summary>
        public static byte[] TempCalibrationData { get; set; }
    }
}

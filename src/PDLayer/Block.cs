namespace PDLayer.Bin
{
    /// <summary>
    /// 芯片寄存器块
    /// </summary>
    public class Block
    {
        /// <summary>
        /// 数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 寄存器地址
        /// </summary>
        public uint RegisterAddr { get; set; }

        public int SleepTime { get; set; }

        public int OverTime { get; set; }

        public int AfterOverTime { get; set; }
    }
}

namespace TBSGamma
{
    /// <summary>
    /// 新22bit Gamma参数
    /// </summary>
    public static class NewGammaParam
    {
        /// <summary>
        /// 低灰补偿数
        /// </summary>
        public static int gamma_comp = 0;

        /// <summary>
        /// 数据通路位深
        /// </summary>
        public static int data_path_bit_depth = 18;

        /// <summary>
        /// 低灰档位
        /// </summary>
        public static int lowgray_set = 2;
    }
}

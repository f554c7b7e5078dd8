namespace Nova.DMLayer.Object.DisplayParam
{
    /// <summary>
    /// Gamma信息
    /// </summary>
    public class GammaInfo
    {
        /// <summary>
        /// Gamma值
        /// </summary>
        public float Value { get; set; } = 2.8f;

        /// <summary>
        /// Gamma表
        /// </summary>
        public uint[] GammaTable { get; set; }
    }
}

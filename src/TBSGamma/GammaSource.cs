namespace TBSGamma
{
    /// <summary>
    /// 高位深Gamma表按源位深分组
    /// </summary>
    public enum GammaSource
    {
        /// <summary>
        /// 8bit源：低灰段表、全段表，各256点
        /// </summary>
        Source8Bit,

        /// <summary>
        /// 10bit源：低灰段表、全段表、全段斜率表，各1024点
        /// </summary>
        Source10Bit
    }
}

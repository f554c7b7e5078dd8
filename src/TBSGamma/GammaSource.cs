namespace TBSGamma
{
    /// <summary>
    /// Gamma表来源
    /// </summary>
    public enum GammaSource
    {
        Red,
        Green,
        Blue,
        White,
        LowGray
    }
}

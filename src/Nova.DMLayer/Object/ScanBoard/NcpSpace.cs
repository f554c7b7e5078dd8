namespace Nova.DMLayer.Object.ScanBoard
{
    /// <summary>
    /// NCP空间
    /// </summary>
    public class NcpSpace
    {
        public ushort Open22bitGrayCoefficient { get; set; }

        public ushort Open22bitGrayNumber { get; set; }
    }
}

/*
 * Serialises a GammaInfo table to little-endian bytes at n bytes per entry, with ToByte as the
 * 4-byte case.
 */
using Nova.DMLayer.Object.DisplayParam;

namespace Commom.Helper
{
    /// <summary>
    /// Gamma表转换
    /// </summary>
    public static class GammaInfoExtension
    {
        /// <summary>
        /// 每个点n个字节，低位在前
        /// </summary>
        public static byte[] TwoToByte(this GammaInfo info, int n)
        {
            byte[] data = new byte[info.GammaTable.Length * n];
            for (int i = 0; i < info.GammaTable.Length; i++)
            {
                for (int j = 0; j < n && j < 4; j++)
                {
                    // The low byte comes first. With n = 2, entry 0x01020304 becomes 04 03. With n
                    // greater than 4, the extra bytes stay zero.
                    data[i * n + j] = (byte)(info.GammaTable[i] >> (j * 8));
                }
            }
            return data;
        }

        /// <summary>
        /// 每个点4个字节，低位在前
        /// </summary>
        public static byte[] ToByte(this GammaInfo info)
        {
            return info.TwoToByte(4);
        }
    }
}

using System;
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// 每个点4个字节，低位在前
        /// </summary>
        public static byte[] ToByte(this GammaInfo info)
        {
            throw new NotImplementedException();
        }
    }
}

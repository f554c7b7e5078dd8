/*
 * Extracts a float's first two decimal places as a byte.
 */
using System;

namespace Commom.Helper
{
    /// <summary>
    /// 浮点数帮助
    /// </summary>
    public static class FloatHelper
    {
        /// <summary>
        /// 小数部分（两位）转为字节，如40.5得50
        /// </summary>
        public static byte DecimalToByte(this float value)
        {
            // For example, 3.07f gives a fraction of about 0.0699, times 100 is 6.99, which rounds
            // to 7.
            return (byte)Math.Round((value - Math.Truncate(value)) * 100);
        }
    }
}

/*
 * Shared helpers: choosing the image-quality config for a card's selected mode, comparing byte
 * arrays with null handling, and zero-padding to a multiple of 16.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ImageQuality.CommonData;
using Nova.DMLayer.Object.ScanBoard;

namespace Commom.Helper
{
    /// <summary>
    /// 通用帮助
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 当前模式的图像质量
        /// </summary>
        public static KeyValuePair<CollectModelParent, ImageEngineCollectInfo> GetImageQualityList(ReceiverCard card)
        {
            // ElementAtOrDefault yields null for an out-of-range index. Then only a config with a
            // null ModeName matches, and with no match the default pair of two nulls is returned.
            string modeName = card.Modes.ElementAtOrDefault(card.SelectChipModelIndex);
            return ImageQuiltyHelper.GetConfigByJson(card).FirstOrDefault(x => x.Key.ModeName == modeName);
        }

        /// <summary>
        /// 两个数组内容是否相同
        /// </summary>
        public static bool ByteArraysEqual(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                // Two nulls count as equal; a null against an array does not.
                return first == second;
            }
            return first.AsSpan().SequenceEqual(second);
        }

        /// <summary>
        /// 补齐到16字节的整数倍
        /// </summary>
        public static byte[] GetAppend16Data(byte[] data)
        {
            data = data ?? new byte[0];
            // Rounds up: 17 bytes gives 32, 16 stays 16, and 0 or null gives an empty array.
            byte[] result = new byte[(data.Length + 15) / 16 * 16];
            Array.Copy(data, result, data.Length);
            return result;
        }
    }
}

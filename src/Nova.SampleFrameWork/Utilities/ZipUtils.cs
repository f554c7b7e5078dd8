/*
 * Unpacks an in-memory zip archive into a dictionary mapping each entry's full path to its bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Nova.SampleFrameWork.Utilities
{
    /// <summary>
    /// 压缩工具
    /// </summary>
    public static class ZipUtils
    {
        /// <summary>
        /// 解压zip数据，返回每个条目的名字和内容
        /// </summary>
        /// <param name="data">zip数据</param>
        /// <param name="password">密码（不支持加密条目）</param>
        /// <returns>条目</returns>
        public static Dictionary<string, byte[]> DecompressionData(byte[] data, string password = null)
        {
            Dictionary<string, byte[]> result = new Dictionary<string, byte[]>();
            // Null or empty input returns an empty dictionary instead of throwing.
            if (data == null || data.Length == 0)
            {
                return result;
            }
            // Disposing the archive also disposes the MemoryStream it reads from.
            using (ZipArchive archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            {
                // Entries are copied fully into memory in archive order, so memory use grows with
                // the total unpacked size.
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    using (Stream stream = entry.Open())
                    using (MemoryStream memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        // Indexer assignment means a later entry with a repeated FullName
                        // overwrites the earlier one instead of throwing.
                        result[entry.FullName] = memory.ToArray();
                    }
                }
            }
            return result;
        }
    }
}

/*
 * Serializes package lists into flat byte pages for download, written little-endian by
 * BinaryWriter. Each entry is an address header followed by a shared tail from WriteEntry: sleep,
 * timeout, after-timeout, data length, then the data. Third-generation entries start with the scan
 * board address, and fourth-generation ones with a tag and an offset. Entries follow list order
 * with no page header or padding between them.
 */
using System.Collections.Generic;
using System.IO;
using FourthGenProtocolLib;
using ThirdGenProtocolLib;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// 把一组包打成一页bin数据，每个条目：地址（或TAG和偏移）、延时、超时、成功后延时、长度、数据，低位在前
    /// </summary>
    public class BinOperate
    {
        /// <summary>
        /// 三代包打成bin页
        /// </summary>
        public byte[] GetBinPage(List<PackageRequestV3> packages)
        {
            // An empty package list yields an empty array.
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                foreach (PackageRequestV3 package in packages)
                {
                    writer.Write(package.ScanboardAddr);
                    WriteEntry(writer, package.SleepTime, package.Timeout, package.AfterTimeout, package.DataThree);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// 四代包打成TLV页
        /// </summary>
        public byte[] GetTlvBinPage(List<PackageRequestV4> packages)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                foreach (PackageRequestV4 package in packages)
                {
                    writer.Write(package.TagAddr);
                    writer.Write(package.Offset);
                    WriteEntry(writer, package.SleepTime, package.Timeout, package.AfterTimeout, package.DataFour);
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Each int takes 4 bytes, so the tail is 16 bytes plus the data: 3 data bytes make a
        /// 19-byte tail. A null data array is written as length 0 with no data bytes.
        /// </summary>
        private static void WriteEntry(BinaryWriter writer, int sleepTime, int timeout, int afterTimeout, byte[] data)
        {
            data = data ?? new byte[0];
            writer.Write(sleepTime);
            writer.Write(timeout);
            writer.Write(afterTimeout);
            writer.Write(data.Length);
            writer.Write(data);
        }
    }
}

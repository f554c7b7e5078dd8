// Stand-in for the real receiver card and the controller it sits behind: a simulated
// device that keeps the card's register memory in this process. No hardware is reached.
using System;
using System.Collections.Generic;
using System.IO;
using FourthGenProtocolLib;
using Nova.SILayer.InternalObject;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;
using ThirdGenProtocolLib;

namespace Stubs
{
    /// <summary>
    /// 一次写入：三代为地址，四代为TAG和偏移
    /// </summary>
    public class DeviceWrite
    {
        public bool IsTag { get; set; }

        public uint Address { get; set; }

        public int Offset { get; set; }

        public byte[] Data { get; set; }

        public override string ToString()
        {
            string target = IsTag ? string.Format("TAG 0x{0:X2} +0x{1:X}", Address, Math.Max(Offset, 0)) : string.Format("0x{0:X8}", Address);
            return string.Format("{0,-20} {1}", target, BitConverter.ToString(Data, 0, Math.Min(Data.Length, 16)) + (Data.Length > 16 ? string.Format(" ... ({0} bytes)", Data.Length) : ""));
        }
    }

    /// <summary>
    /// 模拟接收卡：寄存器内存、写入顺序、离线开关
    /// </summary>
    public class SimulatedReceiverCard : AbstractEquipment
    {
        private readonly Dictionary<long, byte> memory = new Dictionary<long, byte>();
        private readonly Dictionary<uint, Dictionary<long, byte>> tagMemory = new Dictionary<uint, Dictionary<long, byte>>();

        /// <summary>
        /// 按顺序收到的写入
        /// </summary>
        public List<DeviceWrite> Writes { get; } = new List<DeviceWrite>();

        /// <summary>
        /// 是否在线，离线时收发都失败
        /// </summary>
        public bool IsOnline { get; set; } = true;

        public override PackageResult SendData(IPackage package, bool isBin, int clientTimeout)
        {
            if (!IsOnline)
            {
                return PackageResult.ConnectionDialog;
            }
            if (package is PackageRequestV3 v3)
            {
                if (isBin)
                {
                    ApplyPage(v3.DataThree, false);
                }
                else
                {
                    Apply(false, v3.ScanboardAddr, 0, v3.DataThree);
                }
            }
            else if (package is PackageRequest v4)
            {
                if (isBin)
                {
                    ApplyPage(v4.DataFour, true);
                }
                else
                {
                    Apply(true, v4.TagAddr, v4.Offset, v4.DataFour);
                }
            }
            else
            {
                return PackageResult.PackageError;
            }
            return PackageResult.Success;
        }

        public override ReadResult ReadData(IPackage package, int clientTimeout)
        {
            if (!IsOnline)
            {
                return new ReadResult() { State = PackageResult.ConnectionDialog };
            }
            if (package is PackageRequest v4)
            {
                return new ReadResult() { State = PackageResult.Success, Data = ReadTag(v4.TagAddr, v4.Offset, v4.Length) };
            }
            PackageRequestV3 v3 = (PackageRequestV3)package;
            return new ReadResult() { State = PackageResult.Success, Data = Read(v3.ScanboardAddr, v3.DataThree.Length) };
        }

        /// <summary>
        /// 读三代地址，未写过的为0
        /// </summary>
        public byte[] Read(uint address, int length)
        {
            return ReadFrom(memory, address, length);
        }

        /// <summary>
        /// 读四代TAG，偏移-1为起始位置
        /// </summary>
        public byte[] ReadTag(uint tag, int offset, int length)
        {
            tagMemory.TryGetValue(tag, out Dictionary<long, byte> space);
            return ReadFrom(space ?? new Dictionary<long, byte>(), Math.Max(offset, 0), length);
        }

        private static byte[] ReadFrom(Dictionary<long, byte> space, long start, int length)
        {
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                space.TryGetValue(start + i, out data[i]);
            }
            return data;
        }

        private void Apply(bool isTag, uint address, int offset, byte[] data)
        {
            data = data ?? new byte[0];
            Writes.Add(new DeviceWrite() { IsTag = isTag, Address = address, Offset = offset, Data = (byte[])data.Clone() });
            Dictionary<long, byte> space = memory;
            long start = address;
            if (isTag)
            {
                if (!tagMemory.TryGetValue(address, out space))
                {
                    space = new Dictionary<long, byte>();
                    tagMemory[address] = space;
                }
                start = Math.Max(offset, 0);
            }
            for (int i = 0; i < data.Length; i++)
            {
                space[start + i] = data[i];
            }
        }

        /// <summary>
        /// 拆开bin页（或TLV页），按顺序写入每个条目
        /// </summary>
        private void ApplyPage(byte[] page, bool isTlv)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(page ?? new byte[0])))
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    uint address = reader.ReadUInt32();
                    int offset = isTlv ? reader.ReadInt32() : 0;
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    int length = reader.ReadInt32();
                    Apply(isTlv, address, offset, reader.ReadBytes(length));
                }
            }
        }
    }
}

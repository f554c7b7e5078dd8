/*
 * Lays out an NCP space as a fixed 512-byte image and cuts that image back into register segments.
 * UpdateCardSoft first copies the card's live display values into the space, and
 * ConvertSpacetoData then packs it. The getters slice the packed image using the same offset
 * constants, so moving one offset means changing both the writer and the matching slice.
 */
using System;
using System.Text;
using Nova.DMLayer.Object.ScanBoard;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// NCP空间转换：空间序列化为512字节，再按寄存器分段
    /// </summary>
    public static class CovertOperate
    {
        /// <summary>
        /// Offsets into the 512-byte image. Each segment ends where the next one starts, and bytes
        /// 0x1D5 to 0x1FE are never written, so they stay zero.
        /// </summary>
        private const int SpaceLength = 0x200;
        private const int UTFOffset = 0x1CA;
        private const int BrightnessOffset = 0x1CC;
        private const int New22bitOffset = 0x1D1;
        private const int New22bitEnd = 0x1D5;
        private const int CommonOffset = 0x1FF;

        /// <summary>
        /// 把接收卡当前的亮度和模式写入NCP空间
        /// </summary>
        public static void UpdateCardSoft(ReceiverCard card)
        {
            DisplayParamInfo display = card.VarData.DisplayParam;
            // The percent scales to a 10-bit value and the cast truncates: 50 gives 511.5, stored
            // as 511, and 100 gives 1023.
            card.NcpSpace.Brightness = (ushort)(display.BrightPercent * 1023 / 100d);
            card.NcpSpace.RedBrightness = display.RedBrightness;
            card.NcpSpace.GreenBrightness = display.GreenBrightness;
            card.NcpSpace.BlueBrightness = display.BlueBrightness;
            card.NcpSpace.ModeIndex = (byte)card.SelectChipModelIndex;
        }

        /// <summary>
        /// NCP空间序列化，多字节值低位在前，箱体信息超出0x1CA字节时截断
        /// </summary>
        public static byte[] ConvertSpacetoData(NcpSpace space)
        {
            byte[] data = new byte[SpaceLength];
            byte[] text = Encoding.UTF8.GetBytes(space.CabinetText ?? string.Empty);
            // The stored length is the number of bytes actually copied, not the full encoded text
            // length.
            int textLength = Math.Min(text.Length, UTFOffset);
            Array.Copy(text, data, textLength);
            WriteUInt16(data, UTFOffset, textLength);
            WriteUInt16(data, BrightnessOffset, space.Brightness);
            data[BrightnessOffset + 2] = space.RedBrightness;
            data[BrightnessOffset + 3] = space.GreenBrightness;
            data[BrightnessOffset + 4] = space.BlueBrightness;
            WriteUInt16(data, New22bitOffset, space.Open22bitGrayCoefficient);
            WriteUInt16(data, New22bitOffset + 2, space.Open22bitGrayNumber);
            data[CommonOffset] = space.ModeIndex;
            return data;
        }

        /// <summary>
        /// 箱体信息（0到0x1C9）
        /// </summary>
        public static byte[] GetCabinetData(byte[] data)
        {
            return Slice(data, 0, UTFOffset);
        }

        /// <summary>
        /// 公共数据（0x1FF）
        /// </summary>
        public static byte[] CommonData(byte[] data)
        {
            return Slice(data, CommonOffset, SpaceLength);
        }

        /// <summary>
        /// 箱体信息的UTF-8字节数（0x1CA）
        /// </summary>
        public static byte[] UTFData(byte[] data)
        {
            return Slice(data, UTFOffset, BrightnessOffset);
        }

        /// <summary>
        /// 亮度信息（0x1CC）
        /// </summary>
        public static byte[] GetBrightnessInfo(byte[] data)
        {
            return Slice(data, BrightnessOffset, New22bitOffset);
        }

        /// <summary>
        /// 新22bit参数（0x1D1）
        /// </summary>
        public static byte[] Get22bitNewInfo(byte[] data)
        {
            return Slice(data, New22bitOffset, New22bitEnd);
        }

        private static byte[] Slice(byte[] data, int start, int end)
        {
            // AsSpan throws when the array is shorter than end, so every slice expects the full
            // 512-byte image.
            return data.AsSpan(start, end - start).ToArray();
        }

        private static void WriteUInt16(byte[] data, int offset, int value)
        {
            // The low byte comes first, and only the low 16 bits of value are kept, so 0x12345 is
            // written as 45 23.
            data[offset] = (byte)value;
            data[offset + 1] = (byte)(value >> 8);
        }
    }
}

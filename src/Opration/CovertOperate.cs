using System;
using Nova.DMLayer.Object.ScanBoard;

namespace ScanBoardAccessor.Opration
{
    /// <summary>
    /// NCP空间转换
    /// </summary>
    public static class CovertOperate
    {
        public static void UpdateCardSoft(ReceiverCard card)
        {
            throw new NotImplementedException();
        }

        public static byte[] ConvertSpacetoData(NcpSpace space)
        {
            throw new NotImplementedException();
        }

        public static byte[] GetCabnietData(byte[] data)
        {
            throw new NotImplementedException();
        }

        public static byte[] CommonData(byte[] data)
        {
            throw new NotImplementedException();
        }

        public static byte[] UTFData(byte[] data)
        {
            throw new NotImplementedException();
        }

        public static byte[] GetBrightnessInfo(byte[] data)
        {
            throw new NotImplementedException();
        }

        public static byte[] Get22bitNewInfo(byte[] data)
        {
            throw new NotImplementedException();
        }
    }
}

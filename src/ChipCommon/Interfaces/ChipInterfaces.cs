/*
 * Optional capabilities a chip plugin may implement: generic package lists (plain, per-card for BP
 * extension, IC special), cbb hooks for screen chips, RAM-table decoding for decode chips, and
 * replacement of 02 address data. The caller picks the package element type through T.
 */
using System.Collections.Generic;
using Nova.DMLayer.Object.ScanBoard;

namespace ChipCommon.Interfaces
{
    /// <summary>
    /// 芯片寄存器包
    /// </summary>
    public interface ICommunication2
    {
        List<T> GetPackages<T>();
    }

    /// <summary>
    /// BP拓展芯片的包
    /// </summary>
    public interface IChipBPExtendCommunication
    {
        List<T> GetPackages<T>(ReceiverCard card);
    }

    /// <summary>
    /// IC扩展的特殊包
    /// </summary>
    public interface IGetICSpecialPackages
    {
        List<T> GetICSpecialPackages<T>();
    }

    /// <summary>
    /// 屏体芯片的cbb接口
    /// </summary>
    public interface ICommonCbbInterface
    {
        void SetRegisterBadPoint(bool isSmart);

        void IReplacecbbAddress(byte[] data, bool isCabinet);
    }

    /// <summary>
    /// 解码芯片的cbb接口
    /// </summary>
    public interface IDecodeCbbInterface
    {
        byte[] GetDecodeRamTable(byte[] ramTable, bool isSmart = false);
    }

    /// <summary>
    /// 替换02地址数据
    /// </summary>
    public interface IReplace02Address
    {
        /// <summary>
        /// Because data is passed by ref, an implementation may swap in a new array rather than
        /// only edit the old one.
        /// </summary>
        void IReplace02Address(ref byte[] data, bool isCabinet);
    }
}

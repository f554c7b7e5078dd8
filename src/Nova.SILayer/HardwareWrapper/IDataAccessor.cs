using System.Collections.Generic;
using Nova.SILayer.InternalObject;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;

namespace Nova.SILayer.HardwareWrapper
{
    /// <summary>
    /// 硬件数据收发接口
    /// </summary>
    public interface IDataAccessor
    {
        /// <summary>
        /// 发送一个包
        /// </summary>
        PackageResult SendData(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000);

        /// <summary>
        /// 发送一页bin数据
        /// </summary>
        PackageResult SendBinData(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000);

        /// <summary>
        /// 读数据
        /// </summary>
        ReadResult ReadData(IPackage package, bool isPublicDevice, AbstractEquipment equipment, int clientTimeout = 30000);
    }
}

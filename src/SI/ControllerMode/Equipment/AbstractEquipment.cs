using Nova.SILayer.InternalObject;
using ProtocalLibComomon;

namespace SI.ControllerMode.Equipment
{
    /// <summary>
    /// 设备（接收卡所在的控制器）
    /// </summary>
    public abstract class AbstractEquipment
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 控制器地址，可带端口
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// 写一个包到接收卡
        /// </summary>
        /// <param name="package">数据包</param>
        /// <param name="isBin">是否为bin页</param>
        /// <param name="clientTimeout">超时时间</param>
        public abstract PackageResult SendData(IPackage package, bool isBin, int clientTimeout);

        /// <summary>
        /// 读接收卡寄存器
        /// </summary>
        public abstract ReadResult ReadData(IPackage package, int clientTimeout);
    }
}

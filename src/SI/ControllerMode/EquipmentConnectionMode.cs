/*
 * Ways the selected equipment can be connected. Unspecified, the first member, is the default
 * value 0.
 */
namespace SI.ControllerMode
{
    /// <summary>
    /// 设备连接方式
    /// </summary>
    public enum EquipmentConnectionMode
    {
        Unspecified,
        Serial,
        Ethernet,
        ECO,
        Online
    }
}

namespace FourthGenProtocolLib
{
    /// <summary>
    /// 四代接收卡数据包
    /// </summary>
    public class PackageRequestV4 : PackageRequest
    {
    }
}

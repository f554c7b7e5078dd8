/*
 * Probes one receiver card by reading a single register byte through the shared data accessor.
 */
using Nova.SILayer.InternalObject;
using ScanBoardAccessor;
using SI.ControllerMode.Equipment;
using ThirdGenProtocolLib;

namespace ProtocalLibComomon.Logic
{
    /// <summary>
    /// 接收卡轮询
    /// </summary>
    public class PollingScannerLogic
    {
        /// <summary>
        /// 读一个接收卡寄存器，读到应答即为已连接
        /// </summary>
        /// <param name="scanboardAddr">寄存器地址</param>
        /// <param name="clientTimeout">超时时间</param>
        /// <param name="scanBoardIndex">模组的下标索引</param>
        /// <param name="equipment">设备，为null时为选中的设备</param>
        /// <returns>是否连接</returns>
        public bool CheckOneScannerState(uint scanboardAddr, int clientTimeout, int scanBoardIndex, AbstractEquipment equipment)
        {
            PackageRequestV3 package = new PackageRequestV3() { ScanboardAddr = scanboardAddr, DataThree = new byte[1], ScanBoardIndex = scanBoardIndex };
            // The timeout is passed through unchanged, and the flag argument is true exactly when
            // equipment is null.
            ReadResult result = SendScanBoardParameters.Instance.Accessor.ReadData(package, equipment == null, equipment, clientTimeout);
            // A null result or any state other than Success (0, which Normal shares) counts as not
            // connected.
            return result != null && result.State == PackageResult.Success;
        }
    }
}

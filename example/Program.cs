/*
 * Drives one simulated receiver card through both command generations. It makes the card the only
 * selected equipment and sets the connection mode to Ethernet. It then sends brightness,
 * test-frame and frequency commands with the V3 and V4 commands. After switching to ECO mode it
 * pushes a receiver-card refresh and a gamma through the simulated controller, then runs a full
 * send with each generation. Last, it prints every write the card recorded. The selection,
 * connection mode and ReceiverCardInstance are process-wide singletons, so the chip, mode and RAM
 * setup must be in place before the full sends read them.
 */
using System;
using System.Collections.Generic;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.ScanBoard;
using ScanBoardAccessor;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using SI.ControllerMode.XxController;
using Stubs;

namespace Example
{
    /// <summary>
    /// 调用方示例：选中模拟接收卡，设置亮度、测试帧和刷新频率，经模拟控制器刷新接收卡和Gamma，再打印接收卡寄存器
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using SimulatedController controller = new SimulatedController(new ulong[] { 1 }, 2.2f, 1920, 1080);
            // The card's IpAddress is the controller's address because ControlBase.GetGammaUrl
            // builds its URL from the first selected device's IpAddress.
            SimulatedReceiverCard device = new SimulatedReceiverCard() { Id = 1, IpAddress = controller.Address };
            // Later steps change this same shared object in place rather than replacing it.
            CommonConstValue.Instance.ReceiverCardInstance = new ReceiverCard();
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>() { device };
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Ethernet;

            foreach (IParamCommand command in new IParamCommand[] { new ProtocolLibV3Command(), new ProtocolLibV4Command() })
            {
                // C# evaluates arguments left to right, so brightness, then test frame, then
                // frequency are sent in that order for each command.
                Console.WriteLine("{0}: brightness {1}, test frame {2}, 3840 Hz {3}",
                    command.GetType().Name,
                    command.SendNomalBright(50),
                    command.SendTestFrame(0x05),
                    command.SendFrequency(3840));
            }

            // 控制器刷新：ECO连接下接收卡刷新和Gamma经HTTP发到选中设备的控制器
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.ECO;
            ProtocolLibV3Command v3 = new ProtocolLibV3Command();
            Console.WriteLine("Controller at {0}: UpdateState {1}, UpdateGamma(2.5) {2}", controller.Address, v3.UpdateState(), v3.UpdateGamma(2.5f));
            // The cast throws InvalidCastException unless the returned object really is a
            // List<XServerDisplayParams>.
            foreach (XServerDisplayParams cabinet in (List<XServerDisplayParams>)v3.GetDisplayParamsOfTopologicalScreen(controller.Address))
            {
                // The count is the controller's total refresh count, so every cabinet line prints
                // the same number.
                Console.WriteLine("  receiver card {0}: gamma {1}, refreshed {2} time(s)", cabinet.ReceiverCardId, cabinet.Gamma, controller.ReceiverCardUpdates.Count);
            }

            // 大发送：选中模式的芯片插件；App.config的SaveCommand为true，批次记入程序目录下的CMD文件夹
            CommonConstValue.Instance.ReceiverCardInstance.ChipList.Add(new SimulatedChipPlugin());
            CommonConstValue.Instance.ReceiverCardInstance.Modes.Add("Normal");
            // ModuleInfos must already hold index 0; NextStepParam.ChipType reads the same slot.
            CommonConstValue.Instance.ReceiverCardInstance.ConstData.CabinetConstructionInfo.ModuleInfos[0].DriverChipType = (int)Nova.DMLayer.Common.ModuleChipType.Chip_Common;
            // 配置好的接收卡带有防死机数据和四代DCLK、锁存、GCLK RAM，两种大发送都发送它们
            CommonConstValue.Instance.ReceiverCardInstance.Scanboard02Info.SendDataDisplay = new byte[0x100];
            CommonConstValue.Instance.ReceiverCardInstance.ConstData.DclkRam = new byte[0x100];
            CommonConstValue.Instance.ReceiverCardInstance.ConstData.LatchRam = new byte[0x100];
            CommonConstValue.Instance.ReceiverCardInstance.ConstData.GclkRam = new byte[0x100];
            // The V3 full send is evaluated before the V4 one, and the connection mode is still
            // ECO for both.
            Console.WriteLine("Full send (ECO): V3 {0}, V4 {1}, command log in {2}", v3.SendScanBord(), new ProtocolLibV4Command().SendScanBord(), Common.Params.ConstPathValue.CMDFilePath);

            Console.WriteLine("Registers written to the simulated receiver card, in order:");
            foreach (DeviceWrite write in device.Writes)
            {
                Console.WriteLine("  " + write);
            }
        }
    }
}

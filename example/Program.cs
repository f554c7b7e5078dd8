using System;
using System.Collections.Generic;
using Nova.DMLayer.Object;
using Nova.DMLayer.Object.ScanBoard;
using ScanBoardAccessor;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using Stubs;

namespace Example
{
    /// <summary>
    /// 调用方示例：选中模拟接收卡，设置亮度、测试帧和刷新频率，再打印接收卡寄存器
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SimulatedReceiverCard device = new SimulatedReceiverCard() { Id = 1 };
            CommonConstValue.Instance.ReceiverCardInstance = new ReceiverCard();
            SelectedEquipmentManager.Instance.SelectedEquipmentList = new List<AbstractEquipment>() { device };
            SelectedEquipmentManager.Instance.SelectedEquipmentConnectionMode = EquipmentConnectionMode.Ethernet;

            foreach (IParamCommand command in new IParamCommand[] { new ProtocolLibV3Command(), new ProtocolLibV4Command() })
            {
                Console.WriteLine("{0}: brightness {1}, test frame {2}, 3840 Hz {3}",
                    command.GetType().Name,
                    command.SendNomalBright(50),
                    command.SendTestFrame(0x05),
                    command.SendFrequency(3840));
            }

            Console.WriteLine("Registers written to the simulated receiver card, in order:");
            foreach (DeviceWrite write in device.Writes)
            {
                Console.WriteLine("  " + write);
            }
        }
    }
}

/*
 * Sends and reads protocol packages through equipment objects, taking targets from the globally
 * selected equipment list or from a list the caller passes. Both send methods share one loop that
 * differs only in the bin flag handed to each device. The loop sends to every target, keeps the
 * first non-success result, and for V3 requests stores the elapsed time on the package. Reads go
 * only to the first target.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Nova.SILayer.InternalObject;
using ProtocalLibComomon;
using SI.ControllerMode.Equipment;
using ThirdGenProtocolLib;

namespace Nova.SILayer.HardwareWrapper
{
    /// <summary>
    /// 通过选中的设备收发数据
    /// </summary>
    public class DataAccessor : IDataAccessor
    {
        public PackageResult SendData(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000)
        {
            return Send(package, false, isPublicDevice, listEquipment, clientTimeout);
        }

        public PackageResult SendBinData(IPackage package, bool isPublicDevice = true, List<AbstractEquipment> listEquipment = null, bool isBroadcast = false, int clientTimeout = 30000)
        {
            return Send(package, true, isPublicDevice, listEquipment, clientTimeout);
        }

        public ReadResult ReadData(IPackage package, bool isPublicDevice, AbstractEquipment equipment, int clientTimeout = 30000)
        {
            // A null equipment forces the selected list, so ReadData(pkg, false, null) still reads
            // from the first selected device.
            List<AbstractEquipment> targets = GetTargets(isPublicDevice || equipment == null, equipment == null ? null : new List<AbstractEquipment>() { equipment });
            if (targets.Count == 0)
            {
                return new ReadResult() { State = PackageResult.ParameterException };
            }
            return targets[0].ReadData(package, clientTimeout);
        }

        /// <summary>
        /// 公共设备为选中的设备，否则为给定的设备列表
        /// </summary>
        private static List<AbstractEquipment> GetTargets(bool isPublicDevice, List<AbstractEquipment> listEquipment)
        {
            // A null list from either source becomes an empty one, so callers test Count instead
            // of null.
            return (isPublicDevice ? SelectedEquipmentManager.Instance.SelectedEquipmentList : listEquipment) ?? new List<AbstractEquipment>();
        }

        private static PackageResult Send(IPackage package, bool isBin, bool isPublicDevice, List<AbstractEquipment> listEquipment, int clientTimeout)
        {
            List<AbstractEquipment> targets = GetTargets(isPublicDevice, listEquipment);
            if (package == null || targets.Count == 0)
            {
                return PackageResult.ParameterException;
            }
            Stopwatch watch = Stopwatch.StartNew();
            PackageResult result = PackageResult.Success;
            foreach (AbstractEquipment equipment in targets)
            {
                PackageResult equipmentResult = equipment.SendData(package, isBin, clientTimeout);
                // Later targets are still sent to after a failure; results Success, failure A,
                // failure B return A.
                if (result == PackageResult.Success)
                {
                    result = equipmentResult;
                }
            }
            if (package is PackageRequestV3 packageV3)
            {
                // The time covers the sends to all targets together, not one device.
                packageV3.SpendTime = watch.ElapsedMilliseconds;
            }
            return result;
        }
    }
}

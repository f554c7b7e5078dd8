// Stand-in for the driver-chip plug-in that the configuration program loads for each mode
// (and for its decode chip): it holds the register blocks it is given and hands them back as
// V3 Blocks or V4 PackageRequests. No real chip algorithm is run.
using System.Collections.Generic;
using System.Linq;
using ChipCommon.Enums;
using ChipCommon.Interfaces;
using Common.SmartSetting.Interface;
using FourthGenProtocolLib;
using Nova.DMLayer.Object.ScanBoard;
using Nova.PDLayer.Plugins.ChipCommon;
using PDLayer.Bin;

namespace Stubs
{
    /// <summary>
    /// 芯片插件替身：返回给定的寄存器块
    /// </summary>
    public class SimulatedChipPlugin : IChipCommon, ICommunication2, IChipBPExtendCommunication, IGetICSpecialPackages, ICommonCbbInterface, IReplace02Address
    {
        /// <summary>
        /// 三代芯片块
        /// </summary>
        public List<Block> Blocks { get; set; } = new List<Block>();

        /// <summary>
        /// 四代芯片包
        /// </summary>
        public List<PackageRequest> Packages { get; set; } = new List<PackageRequest>();

        /// <summary>
        /// BP拓展块
        /// </summary>
        public List<Block> BPExtendBlocks { get; set; } = new List<Block>();

        /// <summary>
        /// IC扩展特殊块
        /// </summary>
        public List<Block> SpecialBlocks { get; set; } = new List<Block>();

        /// <summary>
        /// 替换地址数据时写入的字节：偏移和值
        /// </summary>
        public Dictionary<int, byte> AddressPatches { get; set; } = new Dictionary<int, byte>();

        /// <summary>
        /// 收到的传输状态，按顺序
        /// </summary>
        public List<TransferState> States { get; } = new List<TransferState>();

        /// <summary>
        /// 最后一次设置的坏点寄存器标志
        /// </summary>
        public bool? RegisterBadPoint { get; private set; }

        public List<object> CodeChipList { get; set; } = new List<object>();

        public int SelectIndex { get; set; }

        public ChipPluginInfo ChipPlugin { get; set; } = new ChipPluginInfo();

        public List<FrequencyDefault> FrequencyDefaults { get; set; } = new List<FrequencyDefault>();

        public double VsFreqVersion { get; set; }

        public void InitParam(TransferState state)
        {
            States.Add(state);
        }

        public List<T> GetPackages<T>()
        {
            return Pick<T>(Blocks, Packages);
        }

        public List<T> GetPackages<T>(ReceiverCard card)
        {
            return Pick<T>(BPExtendBlocks, null);
        }

        public List<T> GetICSpecialPackages<T>()
        {
            return Pick<T>(SpecialBlocks, null);
        }

        public void SetRegisterBadPoint(bool isSmart)
        {
            RegisterBadPoint = isSmart;
        }

        public void IReplacecbbAddress(byte[] data, bool isCabinet)
        {
            foreach (KeyValuePair<int, byte> patch in AddressPatches)
            {
                data[patch.Key] = patch.Value;
            }
        }

        public void IReplace02Address(ref byte[] data, bool isCabinet)
        {
            IReplacecbbAddress(data, isCabinet);
        }

        /// <summary>
        /// 按请求的类型返回三代块或四代包
        /// </summary>
        internal static List<T> Pick<T>(List<Block> blocks, List<PackageRequest> packages)
        {
            IEnumerable<object> items = typeof(T) == typeof(Block) ? blocks : packages;
            return items?.Cast<T>().ToList();
        }
    }

    /// <summary>
    /// 带智能设置步骤的芯片插件替身
    /// </summary>
    public class SimulatedSmartChipPlugin : SimulatedChipPlugin, IChipSmartSettingStepFactory
    {
        /// <summary>
        /// 进入赶点前的块
        /// </summary>
        public List<Block> DistributeBlocks { get; set; } = new List<Block>();

        public List<T> GetPackagesEnterDistributePoint<T>()
        {
            return Pick<T>(DistributeBlocks, null);
        }
    }

    /// <summary>
    /// 解码芯片替身：返回给定的寄存器块和解码RAM表
    /// </summary>
    public class SimulatedDecodeChip : ICommunication2, IDecodeCbbInterface
    {
        public List<Block> Blocks { get; set; } = new List<Block>();

        public List<PackageRequest> Packages { get; set; } = new List<PackageRequest>();

        /// <summary>
        /// 解码后的RAM表
        /// </summary>
        public byte[] DecodeRamTable { get; set; }

        public List<T> GetPackages<T>()
        {
            return SimulatedChipPlugin.Pick<T>(Blocks, Packages);
        }

        public byte[] GetDecodeRamTable(byte[] ramTable, bool isSmart = false)
        {
            return DecodeRamTable;
        }
    }
}

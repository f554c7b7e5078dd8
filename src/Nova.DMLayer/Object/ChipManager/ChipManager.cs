/*
 * Loads a chip property table from the embedded resource ChipTable.json, keyed by ModuleChipType,
 * and answers per-type lookups of base properties and Xbit data. Instances are made through the
 * shared singleton, so the resource is read and parsed on the first access to Instance.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Nova.DMLayer.Common;

namespace Nova.DMLayer.Object.ChipManager
{
    /// <summary>
    /// 芯片表，来自库内嵌入的ChipTable.json，按芯片类型取属性
    /// </summary>
    public class ChipManager
    {
        public static ChipManager Instance
        {
            // All callers share this one object; constructing ChipManager directly rereads and
            // reparses the resource.
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ChipManager>.Instance; }
        }

        /// <summary>
        /// 芯片表的一项
        /// </summary>
        private class ChipEntry
        {
            public ChipBaseProp BaseProp { get; set; }

            public ChipXBitData XBitData { get; set; }
        }

        private readonly Dictionary<ModuleChipType, ChipEntry> chips;

        public ChipManager()
        {
            using (Stream stream = typeof(ChipManager).Assembly.GetManifestResourceStream("ChipTable.json"))
            using (StreamReader reader = new StreamReader(stream))
            {
                chips = JsonConvert.DeserializeObject<Dictionary<ModuleChipType, ChipEntry>>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// 按芯片类型取基本属性，表中没有的芯片为null
        /// </summary>
        public ChipBaseProp GetChipBaseProp(ModuleChipType chipType)
        {
            // A chip type missing from the table gives null instead of throwing, so callers must
            // check the result before reading its flags.
            return chips.TryGetValue(chipType, out ChipEntry entry) ? entry.BaseProp : null;
        }

        /// <summary>
        /// 按芯片类型取Xbit数据，表中没有的芯片或无Xbit的芯片为null
        /// </summary>
        public ChipXBitData GetChipXBitData(ModuleChipType chipType)
        {
            return chips.TryGetValue(chipType, out ChipEntry entry) ? entry.XBitData : null;
        }
    }
}

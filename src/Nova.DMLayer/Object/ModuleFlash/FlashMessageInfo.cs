/*
 * Holds one module flash record: coordinates, bus index, a presence flag, NumOnThisBus and a list
 * of data groups that starts empty rather than null.
 */
using System.Collections.Generic;

namespace Nova.DMLayer.Object.ModuleFlash
{
    /// <summary>
    /// 模组Flash记录
    /// </summary>
    public class FlashMessageInfo
    {
        public int FlashX { get; set; }

        public int FlashY { get; set; }

        public int BusIndex { get; set; }

        public bool FlashExist { get; set; }

        public int NumOnThisBus { get; set; }

        public List<int> AllDataGroups { get; set; } = new List<int>();
    }
}

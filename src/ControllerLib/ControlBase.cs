using System;
using System.Collections.Generic;
using ProtocalLibComomon;

namespace ControllerLib
{
    /// <summary>
    /// 控制器接口
    /// </summary>
    public class ControlBase
    {
        /// <summary>
        /// Gamma的JSON
        /// </summary>
        public string GetGamamJsonStr(List<ulong> ids, float gamma, int type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gamma的地址，来自选中设备
        /// </summary>
        public string GetGamamUrl()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 发送JSON到地址
        /// </summary>
        public PackageResult SendURLData(string json, string url)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Extension that turns a list of V3 packages into a single package whose data is the bin page
 * BinOperate.GetBinPage builds from them, sent with register address 0.
 */
using System.Collections.Generic;
using ScanBoardAccessor.Opration;

namespace ThirdGenProtocolLib.Common
{
    /// <summary>
    /// 数据包扩展
    /// </summary>
    public static class PackageExtension
    {
        /// <summary>
        /// 把一组包打成一页bin数据，放在地址0的包里
        /// </summary>
        /// <param name="packages">数据包</param>
        /// <returns>bin包</returns>
        public static PackageRequestV3 ToBinPackage(this List<PackageRequestV3> packages)
        {
            return new PackageRequestV3() { DataThree = new BinOperate().GetBinPage(packages), ScanboardAddr = 0 };
        }
    }
}

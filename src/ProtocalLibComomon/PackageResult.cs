/*
 * Result codes for a package send; several names are aliases of the same value.
 */
namespace ProtocalLibComomon
{
    /// <summary>
    /// 发送结果
    /// </summary>
    public enum PackageResult
    {
        /// <summary>
        /// Success and Normal are both 0, and Undefined and UnDefined are both 1, so comparisons
        /// cannot tell the names apart.
        /// </summary>
        Success = 0,
        Normal = 0,
        Undefined = 1,
        UnDefined = 1,
        PackageError = 2,
        ParameterException = 3,
        OtherException = 4,
        UnsupportInCabinetSetGammaZero = 5,
        ConnectionDialog = 6,
        Exception = 7,
        DataNullException = 8,
        UnSendException = 9
    }
}

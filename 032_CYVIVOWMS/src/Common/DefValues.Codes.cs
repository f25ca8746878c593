/*
 * Extension that turns placeholder codes, the star and the default lot code, into an empty string;
 * any other code comes back unchanged.
 */
namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 占位编码的处理
    /// </summary>
    public static class DefValueExtensions
    {
        /// <summary>
        /// 占位编码（"*"、默认批次 LotDefault）视为空，其他编码原样返回
        /// </summary>
        public static string NoneCodeToEmpty(this string code)
        {
            return code == DefValues.Star || code == CYVIVO.Inventory.Commom.Lot.DefaultLotCode ? string.Empty : code;
        }
    }
}

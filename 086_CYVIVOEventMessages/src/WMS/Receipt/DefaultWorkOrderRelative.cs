/*
 * Reports zero returned quantity for any reservation number and line, including null or empty
 * ones.
 */
using CYVIVO.Core.Interfases.Datas;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    /// <summary>
    /// 计划已送VMI退料的数量
    /// </summary>
    internal class DefaultWorkOrderRelative : IReceiptAsnRelative
    {
        public decimal getAsnMaterialReturnQty(string reservationNo, string reservationLineNo)
        {
            return decimal.Zero;
        }
    }

}

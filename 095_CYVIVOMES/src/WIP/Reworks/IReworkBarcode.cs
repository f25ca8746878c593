using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders.Reworks;

namespace CYVIVO.MES.WIP.Reworks
{
    /// <summary>
    /// 返工条码服务
    /// </summary>
    public interface IReworkBarcode
    {
        /// <summary>
        /// 获取来源关联条码视图
        /// </summary>
        EntityList GetUnionBarcodeViews(UnionBarcodeViewCriteria criteria);
    }
}

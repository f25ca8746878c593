/*
 * Adds a chainable setter that stores the child list's order number on this instance and returns
 * the same instance.
 */
namespace CYVIVO.MetaModel.View
{
    public partial class WPFChildrenPropertyViewMeta
    {
        /// <summary>顺序号（子列表按它排放）</summary>
        public WPFChildrenPropertyViewMeta HasOrderNo(double orderNo)
        {
            this.OrderNo = orderNo;
            return this;
        }
    }
}

/*
 * Product categories, each with a display label, given explicit values 0 through 12 so stored
 * numbers stay fixed if members are reordered.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.DeliveryPlans
{
    public enum ProductType
    {
        /// <summary>
        /// 标准产品
        /// </summary>
        [Label("标准产品")]
        Standard = 0,

        /// <summary>
        /// 套件父项
        /// </summary>
        [Label("套件父项")]
        ParentSuite = 1,

        /// <summary>
        /// 套件子项
        /// </summary>
        [Label("套件子项")]
        ChildSuite = 2,

        [Label("纸箱包装下层")]
        CartonPackLowLevel = 3,

        [Label("销售品")]
        Sale = 4,

        [Label("产品")]
        Product = 5,

        [Label("预售品")]
        presale = 6,

        [Label("联产品")]
        Co_production = 7,

        [Label("样品")]
        样品 = 8,

        [Label("成品")]
        Finished = 9,

        [Label("散货")]
        BulkyCargo = 10,

        [Label("其他")]
        Other = 11,

        /// <summary>
        /// 制造品
        /// </summary>
        [Label("制造品")]
        制造品 = 12,

        /// <summary>
        /// NormalProduct shares value 0 with Standard, so converting 0 back to a name may return
        /// either one.
        /// </summary>
        NormalProduct = Standard,

        /// <summary>
        /// Suite shares value 1 with ParentSuite, so a test against Suite also matches parent suite
        /// items.
        /// </summary>
        Suite = ParentSuite
    }
}

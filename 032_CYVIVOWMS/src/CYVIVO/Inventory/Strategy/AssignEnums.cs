/*
 * Labelled enumerations for inventory assignment strategy settings: how stock is sorted, which lot
 * field drives turnover sorting, how rule details relate, and how LPN quantities and packaging
 * shape an assignment. Every member has an explicit value, so reordering members leaves their
 * numbers unchanged.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// None is 0, so an unset SortType field defaults to no sorting.
        /// </summary>
        [Label("不排序")]
        None = 0,
        [Label("升序")]
        Ascending = 1,
        [Label("降序")]
        Descending = 2,
    }

    /// <summary>
    /// 周转规则排序字段：成员名即批次（Lot）上的属性名
    /// </summary>
    public enum SortField
    {
        [Label("批次号")]
        Code = 0,
        [Label("生产日期")]
        ProductDate = 1,
        [Label("生效日期")]
        EffectiveDate = 2,
        [Label("失效日期")]
        ExpirationDate = 3,
        /// <summary>
        /// LotAtt04 to LotAtt12 have values equal to their numeric suffixes; for example, LotAtt07
        /// is 7.
        /// </summary>
        [Label("批属性04")]
        LotAtt04 = 4,
        [Label("批属性05")]
        LotAtt05 = 5,
        [Label("批属性06")]
        LotAtt06 = 6,
        [Label("批属性07")]
        LotAtt07 = 7,
        [Label("批属性08")]
        LotAtt08 = 8,
        [Label("批属性09")]
        LotAtt09 = 9,
        [Label("批属性10")]
        LotAtt10 = 10,
        [Label("批属性11")]
        LotAtt11 = 11,
        [Label("批属性12")]
        LotAtt12 = 12,
        [Label("批次数")]
        LotCount0 = 13,
        [Label("最大批次数")]
        MaxLotCount = 14,
        /// <summary>
        /// Alias of Code with value 0 and no label of its own; both names map to the same value, so
        /// they cannot be told apart once converted to a number.
        /// </summary>
        LotCode = Code,
    }

    /// <summary>
    /// 分配规则明细的库存排序方式
    /// </summary>
    public enum AssignSortType
    {
        /// <summary>
        /// TurnOver is 0 and so is the default when no sort type is set.
        /// </summary>
        [Label("按周转规则")]
        TurnOver = 0,
        [Label("先进先出")]
        FirstIn = 1,
        [Label("按LPN数量")]
        LpnQty = 2,
        [Label("LPN优先")]
        LpnFirst = 3,
        [Label("无LPN优先")]
        NoneLpnFirst = 4,
        [Label("自动化库区优先")]
        AreaAutomated = 5,
        [Label("非自动化库区优先")]
        NonAreaAutomated = 6,
    }

    /// <summary>
    /// 分配规则明细之间的关系
    /// </summary>
    public enum RelationType
    {
        [Label("相互独立")]
        Independence = 0,
        [Label("相互配合")]
        Cooperation = 1,
    }

    /// <summary>
    /// LPN 数量与需求数的匹配方式
    /// </summary>
    public enum LpnQtyMatchType
    {
        [Label("等于需求")]
        EqualDemand = 0,
        [Label("大于需求")]
        OverDemand = 1,
        [Label("只取大于")]
        OnlyLarge = 2,
        [Label("只取小于")]
        OnlySmall = 3,
    }

    /// <summary>
    /// 库存是否带 LPN
    /// </summary>
    public enum WithLpnType
    {
        [Label("带LPN")]
        WithLpn = 0,
        [Label("不带LPN")]
        WithoutLpn = 1,
    }

    /// <summary>
    /// 分配依据
    /// </summary>
    public enum AssignBase
    {
        /// <summary>
        /// Qty is 0, making quantity-based assignment the default value.
        /// </summary>
        [Label("按数量")]
        Qty = 0,
        [Label("按包装")]
        Package = 1,
    }
}

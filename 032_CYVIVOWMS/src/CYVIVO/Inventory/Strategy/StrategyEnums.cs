/*
 * Enumerations for on-shelf strategies, on-shelf scenes, location space and storage limits, a
 * location stock condition and lot attributes; each member carries a Label with its display text.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 上架策略：成员名即策略类名（CYVIVO.WMS.Strategy 下同名类）
    /// </summary>
    public enum StrategyType
    {
        /// <summary>
        /// Values run from 1 to 13 with no member for 0, so an unset StrategyType (default 0) names
        /// no strategy.
        /// </summary>
        [Label("来源库位、目标库位")]
        Strategy01 = 1,
        [Label("来源库位、目标库区")]
        Strategy02 = 2,
        [Label("来源站台、目标库区")]
        Strategy03 = 3,
        [Label("来源站台、目标库位")]
        Strategy04 = 4,
        [Label("物料默认缓存库区")]
        Strategy05 = 5,
        [Label("物料默认上架库位")]
        Strategy06 = 6,
        [Label("目标逻辑分区")]
        Strategy07 = 7,
        [Label("来源逻辑分区、目标逻辑分区")]
        Strategy08 = 8,
        [Label("目标站台")]
        Strategy09 = 9,
        [Label("目标站台组")]
        Strategy10 = 10,
        /// <summary>
        /// The last three members drop the StrategyNN naming and use their label text as the member
        /// name.
        /// </summary>
        [Label("均分巷道")]
        均分巷道 = 11,
        [Label("均分巷道手持")]
        均分巷道手持 = 12,
        [Label("均分巷道设备")]
        均分巷道设备 = 13,
    }

    /// <summary>
    /// 上架场景
    /// </summary>
    public enum SceneType
    {
        [Label("平库上架")]
        平库上架 = 0,
        [Label("立库上架")]
        立库上架 = 1,
        /// <summary>
        /// StationStatus has no label of its own and shares value 1 with 立库上架, so the two compare
        /// equal and cannot be told apart once stored.
        /// </summary>
        StationStatus = 立库上架,
        [Label("备货")]
        备货 = 2,
    }

    /// <summary>
    /// 库位空间限制
    /// </summary>
    public enum SpaceLimit
    {
        /// <summary>
        /// Starts at 0, so a default SpaceLimit is 重量.
        /// </summary>
        [Label("重量")]
        重量 = 0,
        [Label("容积")]
        容积 = 1,
        [Label("箱数")]
        箱数 = 2,
        [Label("托数")]
        托数 = 3,
        [Label("数量")]
        数量 = 4,
        [Label("库位尺寸")]
        库位尺寸 = 5,
    }

    /// <summary>
    /// 库位存储限制
    /// </summary>
    public enum StorageLimit
    {
        /// <summary>
        /// Numbered 0 to 8 in label order; a default StorageLimit is 保税仓标识.
        /// </summary>
        [Label("保税仓标识")]
        保税仓标识 = 0,
        [Label("专储物料")]
        专储物料 = 1,
        [Label("单一SKU储存")]
        单一SKU储存 = 2,
        [Label("禁止混放控制")]
        禁止混放控制 = 3,
        [Label("仅限湿敏器件")]
        仅限湿敏器件 = 4,
        [Label("RoHS环保等级")]
        RoHS环保等级 = 5,
        [Label("仅限静电敏感物料")]
        仅限静电敏感物料 = 6,
        [Label("批属性09混放控制")]
        批属性09混放控制 = 7,
        [Label("批属性10混放控制")]
        批属性10混放控制 = 8,
    }

    /// <summary>
    /// 库位库存状态条件
    /// </summary>
    public enum LocationState
    {
        /// <summary>
        /// Only two conditions, with 为空 as the default value 0.
        /// </summary>
        [Label("为空")]
        为空 = 0,
        [Label("不为空")]
        不为空 = 1,
    }

    /// <summary>
    /// 批属性：成员名即批次（Lot）上的属性名
    /// </summary>
    public enum LotAttName
    {
        /// <summary>
        /// Numbered from 1 so the value equals the number in the member name; 0 is not a member.
        /// </summary>
        [Label("批属性01")]
        LotAtt01 = 1,
        [Label("批属性02")]
        LotAtt02 = 2,
        [Label("批属性03")]
        LotAtt03 = 3,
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
    }
}

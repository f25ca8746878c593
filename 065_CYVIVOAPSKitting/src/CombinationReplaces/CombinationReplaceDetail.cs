using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.CombinationReplaces 
{
    /// <summary>
    /// 组合替代规则明细
    /// </summary>
    [Serializable]
	[ChildEntity]
	[Label("组合替代规则明细")]
	public class CombinationReplaceDetail : DataEntity 
	{
        #region 属性
        /// <summary>
        /// 组合替代列表
        /// </summary>
        [Label("组合替代列表")]
		public static readonly IRefIdProperty CombinationReplaceIdProperty = P<CombinationReplaceDetail>.RegisterRefId(e => e.CombinationReplaceId, ReferenceType.Parent);
        /// <summary>
        /// 组合替代列表Id
        /// </summary>
        public double CombinationReplaceId { get { return GetRefId(CombinationReplaceIdProperty); } set { SetRefId(CombinationReplaceIdProperty, value); } }

        /// <summary>
        /// 组合替代列表
        /// </summary>
        public static readonly RefEntityProperty<CombinationReplace> CombinationReplaceProperty = P<CombinationReplaceDetail>.RegisterRef(e => e.CombinationReplace, CombinationReplaceIdProperty);
        /// <summary>
        /// 组合替代列表
        /// </summary>
        public CombinationReplace CombinationReplace { get { return GetRefEntity(CombinationReplaceProperty); } set { SetRefEntity(CombinationReplaceProperty, value); } }

        /// <summary>
        /// 组合分组
        /// </summary>
        [Required]
        [Label("组合分组")]
		public static readonly Property<string> CombinationGroupProperty = P<CombinationReplaceDetail>.Register(e => e.CombinationGroup);
        /// <summary>
        /// 组合分组
        /// </summary>
        public string CombinationGroup { get { return GetProperty(CombinationGroupProperty); } set { SetProperty(CombinationGroupProperty, value); } }
        /// <summary>
        /// 主物料Id
        /// </summary>
		public static readonly IRefIdProperty ItemIdProperty = P<CombinationReplaceDetail>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 主物料Id
        /// </summary>
        public double ItemId { get { return GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }

        /// <summary>
        /// 主物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CombinationReplaceDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 主物料
        /// </summary>
        public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        /// <summary>
        /// 主物料属性
        /// </summary>
        [Label("主物料属性")]
        public static readonly Property<string> ItemExtPropProperty = P<CombinationReplaceDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 主物料属性
        /// </summary>
        public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { SetProperty(ItemExtPropProperty, value); } }

        /// <summary>
        /// 主物料属性值
        /// </summary>
        [Label("主物料属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<CombinationReplaceDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 主物料属性值
        /// </summary>
        public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { SetProperty(ItemExtPropNameProperty, value); } }
        /// <summary>
        /// 替代物料Id
        /// </summary>
        public static readonly IRefIdProperty ReplaceItemIdProperty = P<CombinationReplaceDetail>.RegisterRefId(e => e.ReplaceItemId);
        /// <summary>
        /// 替代物料Id
        /// </summary>
        public double ReplaceItemId { get { return GetRefId(ReplaceItemIdProperty); } set { SetRefId(ReplaceItemIdProperty, value); } }

        /// <summary>
        /// 替代物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ReplaceItemProperty = P<CombinationReplaceDetail>.RegisterRef(e => e.ReplaceItem, ReplaceItemIdProperty);
        /// <summary>
        /// 替代物料
        /// </summary>
        public Item ReplaceItem { get { return GetRefEntity(ReplaceItemProperty); } set { SetRefEntity(ReplaceItemProperty, value); } }

        /// <summary>
        /// 替代物料属性
        /// </summary>
        [Label("替代物料属性")]
        public static readonly Property<string> ReplaceItemExtPropProperty = P<CombinationReplaceDetail>.Register(e => e.ReplaceItemExtProp);
        /// <summary>
        /// 替代物料属性
        /// </summary>
        public string ReplaceItemExtProp { get { return GetProperty(ReplaceItemExtPropProperty); } set { SetProperty(ReplaceItemExtPropProperty, value); } }

        /// <summary>
        /// 替代物料属性值
        /// </summary>
        [Label("替代物料属性值")]
        public static readonly Property<string> ReplaceItemExtPropNameProperty = P<CombinationReplaceDetail>.Register(e => e.ReplaceItemExtPropName);
        /// <summary>
        /// 替代物料属性值
        /// </summary>
        public string ReplaceItemExtPropName { get { return GetProperty(ReplaceItemExtPropNameProperty); } set { SetProperty(ReplaceItemExtPropNameProperty, value); } }

        /// <summary>
        /// 替代系数
        /// </summary>
        [Required]
        [Label("替代系数")]
        public static readonly Property<decimal> ReplaceRateProperty = P<CombinationReplaceDetail>.Register(e => e.ReplaceRate);
        /// <summary>
        /// 替代系数
        /// </summary>
        public decimal ReplaceRate { get { return GetProperty(ReplaceRateProperty); } set { SetProperty(ReplaceRateProperty, value); } }

        /// <summary>
        /// 替代优先级
        /// </summary>
        [Required]
        [Label("替代优先级")]
        public static readonly Property<int> PriorityProperty = P<CombinationReplaceDetail>.Register(e => e.Priority);
        /// <summary>
        /// 替代优先级
        /// </summary>
        public int Priority { get { return GetProperty(PriorityProperty); } set { SetProperty(PriorityProperty, value); } }

        /// <summary>
        /// 主物料名称
        /// </summary>
        [Label("主物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CombinationReplaceDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 主物料名称
        /// </summary>
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

        /// <summary>
        /// 替代物料名称
        /// </summary>
        [Label("替代物料名称")]
        public static readonly Property<string> ReplaceItemNameProperty = P<CombinationReplaceDetail>.RegisterView(e => e.ReplaceItemName, p => p.ReplaceItem.Name);
        /// <summary>
        /// 替代物料名称
        /// </summary>
        public string ReplaceItemName { get { return GetProperty(ReplaceItemNameProperty); } }

        /// <summary>
        /// 成品Id
        /// </summary>
        [Label("成品Id（不映射数据库）")]
        public static readonly Property<double> ProductIdProperty = P<CombinationReplaceDetail>.Register(e => e.ProductId);

        /// <summary>
        /// 成品Id
        /// </summary>
        public double ProductId { get { return GetProperty(ProductIdProperty); } set { SetProperty(ProductIdProperty, value); } }
        #endregion
    }
}

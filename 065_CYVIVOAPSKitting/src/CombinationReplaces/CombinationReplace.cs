using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.CombinationReplaces 
{
    /// <summary>
    /// 组合替代
    /// </summary>
    [Serializable]
	[RootEntity]
	[Label("组合替代规则")]
    [ConditionQueryType(typeof(CombinationReplaceCriteria))]
	public class CombinationReplace : DataEntity, IStateEntity
	{
        #region 属性
        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<CombinationReplace>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp { get { return GetProperty(ItemExtPropProperty); } set { SetProperty(ItemExtPropProperty, value); } }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<CombinationReplace>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName { get { return GetProperty(ItemExtPropNameProperty); } set { SetProperty(ItemExtPropNameProperty, value); } }

        /// <summary>
        /// 替代组数
        /// </summary>
        [Required]
        [Label("替代组数")]
        public static readonly Property<int> MaxItemCountProperty = P<CombinationReplace>.Register(e => e.MaxItemCount);
        /// <summary>
        /// 替代组数
        /// </summary>
        public int MaxItemCount { get { return GetProperty(MaxItemCountProperty); } set { SetProperty(MaxItemCountProperty, value); } }
        /// <summary>
        /// 工厂Id
        /// </summary>
		public static readonly IRefIdProperty PlantIdProperty = P<CombinationReplace>.RegisterRefId(e => e.PlantId);
        /// <summary>
        /// 工厂Id
        /// </summary>
        public double? PlantId { get { return GetRefNullableId(PlantIdProperty); } set { SetRefNullableId(PlantIdProperty, value); } }

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> PlantProperty = P<CombinationReplace>.RegisterRef(e => e.Plant, PlantIdProperty);
        /// <summary>
        /// 工厂
        /// </summary>
        public Enterprise Plant { get { return GetRefEntity(PlantProperty); } set { SetRefEntity(PlantProperty, value); } }
        /// <summary>
        /// 客户Id
        /// </summary>
		public static readonly IRefIdProperty CustomerIdProperty = P<CombinationReplace>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId { get { return GetRefNullableId(CustomerIdProperty); } set { SetRefNullableId(CustomerIdProperty, value); } }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<CombinationReplace>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer { get { return GetRefEntity(CustomerProperty); } set { SetRefEntity(CustomerProperty, value); } }
        /// <summary>
        /// 成品Id
        /// </summary>
        [Required]
		public static readonly IRefIdProperty ProductIdProperty = P<CombinationReplace>.RegisterRefId(e => e.ProductId);
        /// <summary>
        /// 成品Id
        /// </summary>
        public double ProductId { get { return GetRefId(ProductIdProperty); } set { SetRefNullableId(ProductIdProperty, value); } }

        /// <summary>
        /// 成品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<CombinationReplace>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 成品
        /// </summary>
        public Item Product { get { return GetRefEntity(ProductProperty); } set { SetRefEntity(ProductProperty, value); } }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<CombinationReplace>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State { get { return GetProperty(StateProperty); } set { SetProperty(StateProperty, value); } }

        /// <summary>
        /// 组合替代规则明细列表
        /// </summary>
        public static readonly ListProperty<EntityList<CombinationReplaceDetail>> CombinationReplaceDetailListProperty = P<CombinationReplace>.RegisterList(e => e.CombinationReplaceDetailList);
        /// <summary>
        /// 组合替代规则明细列表
        /// </summary>
        public EntityList<CombinationReplaceDetail> CombinationReplaceDetailList { get { return GetLazyList(CombinationReplaceDetailListProperty); } }

        /// <summary>
        /// 工厂编码
        /// </summary>
        [Label("工厂编码")]
        public static readonly Property<string> PlantCodeProperty = P<CombinationReplace>.RegisterView(e => e.PlantCode, p => p.Plant.Code);
        /// <summary>
        /// 工厂编码
        /// </summary>
        public string PlantCode { get { return GetProperty(PlantCodeProperty); } }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<CombinationReplace>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get { return GetProperty(CustomerNameProperty); } }

        /// <summary>
        /// 成品名称
        /// </summary>
        [Label("成品名称")]
        public static readonly Property<string> ProductNameProperty = P<CombinationReplace>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// 成品名称
        /// </summary>
        public string ProductName { get { return GetProperty(ProductNameProperty); } }
        #endregion
    }
}

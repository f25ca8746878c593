/*
 * Defines the stored production lead-time rule: a cycle length in hours for an order-quantity
 * range of one process tech, optionally narrowed by factory, product model, item and item extended
 * property. Each field is a static property descriptor plus an instance accessor that reads and
 * writes through DataEntity, and the DAO queries and validation rules work against these members.
 * Each reference pairs an id descriptor with an entity descriptor registered against it.
 * ProcessTechName, Sam and ItemName are read-only view properties drawn from the referenced
 * ProcessTech and Item. LoadingAssignRuleConfig maps the class to its table, and three EntityRule
 * classes check quantities, cycle and overlapping ranges.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    /// <summary>
    /// 生产提前期规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产提前期规则")]
    [ConditionQueryType(typeof(LoadingAssignRuleCriteria))]
    public partial class LoadingAssignRule : DataEntity
    {
    }

    #region Code Meta
    public partial class LoadingAssignRule
    {
        #region Factory工厂

        /// <summary>
        /// 工厂ID
        /// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty =
            P<LoadingAssignRule>.RegisterRefId<double>(e => e.FactoryId);

        /// <summary>
        /// 工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty =
            P<LoadingAssignRule>.RegisterRef<Enterprise>(e => e.Factory, FactoryIdProperty);

        /// <summary>
        /// 获取或设置 工厂ID
        /// </summary>
        public Double? FactoryId
        {
            // The stored id comes back from GetRefNullableId and is cast to double?, and null
            // means the rule names no factory. It is one of the five keys
            // LoadingAssignRuleNotDuplicate passes to LoadingAssignRuleService when collecting
            // rules to compare against.
            get { return (double?) GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 工厂
        /// </summary>
        public Enterprise Factory
        {
            // Reads the Enterprise through FactoryProperty, which was registered with
            // FactoryIdProperty as its id descriptor, so this accessor and FactoryId address the
            // same reference.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        #endregion Factory

        #region ProductModel产品机型

        /// <summary>
        /// 产品机型ID
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty =
            P<LoadingAssignRule>.RegisterRefId<double>(e => e.ProductModelId);

        /// <summary>
        /// 产品机型
        /// </summary>
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty =
            P<LoadingAssignRule>.RegisterRef<ProductModel>(e => e.ProductModel, ProductModelIdProperty);

        /// <summary>
        /// 获取或设置 产品机型ID
        /// </summary>
        public Double? ProductModelId
        {
            // Null means no product model. In the DAO's five-argument lookup this id is compared
            // for equality with the requested model id, alongside factory, process tech and item.
            get { return (double?) GetRefNullableId(ProductModelIdProperty); }
            set { SetRefNullableId(ProductModelIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 产品机型
        /// </summary>
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        #endregion ProductModel

        #region Item物料

        /// <summary>
        /// 物料ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty =
            P<LoadingAssignRule>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<LoadingAssignRule>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取或设置 物料ID
        /// </summary>
        public Double? ItemId
        {
            // When the rule has no item, the DAO's five-argument lookup returns the query result
            // as it stands and applies no extended-property filtering. A non-null id switches that
            // filtering on.
            get { return (double?) GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 获取或设置 物料
        /// </summary>
        public Item Item
        {
            // Resolved through ItemProperty, and the ItemName view property reads Name from this
            // same reference.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #endregion Item

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty =
            P<LoadingAssignRule>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 获取或设置 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // The DAO turns this text into a property group with ItemExtPropToList and intersects
            // it with the requested group. When a request gives no extended property, only rules
            // whose value is null or empty are kept.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性名称
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty =
            P<LoadingAssignRule>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 获取或设置 扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            // GetLoadingAssignRuleExList copies this value into LoadingAssignRuleEx. It plays no
            // part in the DAO's matching or in the validation rules.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        #region ProcessTech制程

        /// <summary>
        /// 制程ID
        /// </summary>
        [Label("制程")]
        public static readonly IRefIdProperty ProcessTechIdProperty =
            P<LoadingAssignRule>.RegisterRefId<double>(e => e.ProcessTechId);

        /// <summary>
        /// 制程
        /// </summary>
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty =
            P<LoadingAssignRule>.RegisterRef<ProcessTech>(e => e.ProcessTech, ProcessTechIdProperty);

        /// <summary>
        /// 获取或设置 制程ID
        /// </summary>
        public Double ProcessTechId
        {
            // Read with GetRefId and cast to a non-nullable double, unlike the other three ids.
            // LoadingAssignRuleCriteria exposes its process tech id as nullable so a search can
            // leave it out.
            get { return (double) GetRefId(ProcessTechIdProperty); }
            set { SetRefId(ProcessTechIdProperty, value); }
        }


        /// <summary>
        /// 获取或设置 制程
        /// </summary>
        public ProcessTech ProcessTech
        {
            // The ProcessTechName and Sam view properties read Name and SAM from this referenced
            // ProcessTech.
            get { return GetRefEntity(ProcessTechProperty); }
            set { SetRefEntity(ProcessTechProperty, value); }
        }

        #endregion ProcessTech

        /// <summary>
        /// 开始数量
        /// </summary>
        [Label("开始数量")]
        public static readonly Property<decimal> OrderQtyLowerProperty =
            P<LoadingAssignRule>.Register(e => e.OrderQtyLower);

        /// <summary>
        /// 获取或设置 开始数量
        /// </summary>
        public decimal OrderQtyLower
        {
            // Lower bound of the quantity range. LoadingAssignRuleRule rejects values below 0,
            // LoadingQtyRule requires it not to exceed OrderQtyUpper, and
            // LoadingAssignRuleNotDuplicate compares it against other rules' bounds.
            get { return GetProperty(OrderQtyLowerProperty); }
            set { SetProperty(OrderQtyLowerProperty, value); }
        }

        /// <summary>
        /// 结束数量
        /// </summary>
        [Label("结束数量")]
        public static readonly Property<decimal> OrderQtyUpperProperty =
            P<LoadingAssignRule>.Register(e => e.OrderQtyUpper);

        /// <summary>
        /// 获取或设置 结束数量
        /// </summary>
        public decimal OrderQtyUpper
        {
            // Upper bound of the range. LoadingAssignRuleRule requires it to be above 0, and it
            // may equal OrderQtyLower, so a range of 5 to 5 passes LoadingQtyRule.
            get { return GetProperty(OrderQtyUpperProperty); }
            set { SetProperty(OrderQtyUpperProperty, value); }
        }

        /// <summary>
        /// 周期(时)
        /// </summary>
        [Label("周期(时)")]
        public static readonly Property<decimal> CycleProperty =
            P<LoadingAssignRule>.Register(e => e.Cycle);

        /// <summary>
        /// 获取或设置 周期(时)
        /// </summary>
        public decimal Cycle
        {
            // Lead-time length in hours, per its label. LoadingAssignRuleRule rejects 0 and
            // negative values, but checks this only after both quantity bounds pass.
            get { return GetProperty(CycleProperty); }
            set { SetProperty(CycleProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<LoadingAssignRule>.Register(e => e.Remark);

        /// <summary>
        /// 获取或设置 备注
        /// </summary>
        public string Remark
        {
            // The MaxLength attribute caps it at 2000 characters, while LoadingAssignRuleConfig
            // sets the mapped column length to 4000.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 制程名称
        /// </summary>
        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty =
            P<LoadingAssignRule>.RegisterView(p => p.ProcessTechName, p => p.ProcessTech.Name);

        /// <summary>
        /// 获取或设置 制程名称
        /// </summary>
        public string ProcessTechName => GetProperty(ProcessTechNameProperty);

        /// <summary>
        /// 工艺定额
        /// </summary>
        [Label("工艺定额")]
        public static readonly Property<decimal?> SamProperty =
            P<LoadingAssignRule>.RegisterView(p => p.Sam, p => p.ProcessTech.SAM);

        /// <summary>
        /// 获取或设置 工艺定额
        /// </summary>
        public decimal? Sam => GetProperty(SamProperty);


        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<LoadingAssignRule>.RegisterView(p => p.ItemName, p =>p.Item.Name);

        /// <summary>
        /// 获取或设置 物料名称
        /// </summary>
        public string ItemName =>  GetProperty(ItemNameProperty);
    }
    #endregion
}

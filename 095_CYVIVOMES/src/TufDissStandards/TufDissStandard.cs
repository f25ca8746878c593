/*
 * Defines the root entity of a tufting loss standard: a numbered record tied to a factory and a
 * customer. It holds upper and lower limit values with their symbol enums, a loss quantity with
 * its unit, flags, and a list of matching-rule children. Every value sits in a statically
 * registered managed property, and the instance accessors forward to the base class, so reads and
 * writes go through those keys. Factory and customer are each stored as a nullable Double id with
 * a paired entity accessor, and two read-only view properties project their names.
 * TufLargeCategory and TufClassify are registered here too, but the configuration keeps them out
 * of the table's columns.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Core;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Configs;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.CSM.Customers;
using CYVIVO.ESop;
using CYVIVO.Tech;
using CYVIVO.Warehouses;
using CYVIVO.Rbac;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.DataAuth;
using RequiredAttribute = CYVIVO.Domain.RequiredAttribute;

namespace CYVIVO.MES.TufDissStandards
{
    /// <summary>
    /// 簇绒放耗标准实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(NoConfig), "簇绒放耗标准单号配置项", "簇绒放耗标准单号配置规则")]
    [CriteriaQuery]
    [Label("簇绒放耗标准")]
    [DisplayMember("StandardNo")]
    public class TufDissStandard : DataEntity
    {

        #region 属性

        /// <summary>
        /// 属性 放耗标准编码 对应字段 [MES_TUFDISS_STANDARDNO]
        /// </summary>
        [Label("放耗标准编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> StandardNoProperty = P<TufDissStandard>.Register(e => e.StandardNo);

        /// <summary>
        /// 放耗标准编码
        /// </summary>
        public string StandardNo
        {
            // StandardNoProperty carries Required and NotDuplicate, so the value written here is
            // the one those rules check. The class also names it as the entity's display member.
            get { return GetProperty(StandardNoProperty); }
            set { SetProperty(StandardNoProperty, value); }
        }


        /// <summary>
        /// 属性 放耗标准名称 对应字段 [MES_TUFDISS_STANDARDNAME]
        /// </summary>
        [Label("放耗标准名称")]
        public static readonly Property<string> StandardNameProperty = P<TufDissStandard>.Register(e => e.StandardName);

        /// <summary>
        /// 放耗标准名称
        /// </summary>
        public string StandardName
        {
            get { return GetProperty(StandardNameProperty); }
            set { SetProperty(StandardNameProperty, value); }
        }


        /// <summary>
        /// 属性 工厂名称 对应字段 [FACTORYID]
        /// </summary>
        [Label("工厂名称")]
        public static readonly IRefIdProperty FactoryIdProperty = P<TufDissStandard>.RegisterRefId<Double>(e => e.FactoryId, ReferenceType.Default);

        /// <summary>
        /// 工厂名称
        /// </summary>
        public Double? FactoryId
        {
            // Casting to Double? means a null from GetRefId reads back as null instead of failing
            // to unbox. ReferenceType.Default marks this as an ordinary reference rather than the
            // parent link used by TufDetail.
            get { return (Double?)GetRefId(FactoryIdProperty); }
            set { SetRefId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 实体属性 工厂名称
        /// </summary>
        public static readonly RefEntityProperty<InvOrg> FactoryProperty = P<TufDissStandard>.RegisterRef(e => e.Factory, FactoryIdProperty);

         /// <summary>
        /// 工厂名称
        /// </summary>
        public InvOrg Factory
        {
            // FactoryProperty is registered against FactoryIdProperty, so this accessor and
            // FactoryId describe the same link, and FactoryName is projected through it.
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 属性 客户 对应字段 [CUSTOMERID]
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<TufDissStandard>.RegisterRefId<Double>(e => e.CustomerId, ReferenceType.Default);

        /// <summary>
        /// 客户
        /// </summary>
        public Double? CustomerId
        {
            // Follows the same nullable-id pattern as FactoryId, so a missing customer reads as
            // null through the Double? cast.
            get { return (Double?)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 实体属性 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<TufDissStandard>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            // CustomerProperty is bound to CustomerIdProperty, and CustomerName is projected from
            // this reference's Name.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 属性 高密 对应字段 [MES_TUFDISS_GAOMI]
        /// </summary>
        [Label("高密")]
        public static readonly Property<YesNo?> GaoMiProperty = P<TufDissStandard>.Register(e => e.GaoMi);

        /// <summary>
        /// 高密
        /// </summary>
        public YesNo? GaoMi
        {
            // Typed as a nullable YesNo, so the flag can also be left unset as null.
            get { return GetProperty(GaoMiProperty); }
            set { SetProperty(GaoMiProperty, value); }
        }


        /// <summary>
        /// 属性 上限数值 对应字段 [MAXLIMIT]
        /// </summary>
        [Label("上限数值")]
        public static readonly Property<Decimal> MaxLimitProperty = P<TufDissStandard>.Register(e => e.MaxLimit);

        /// <summary>
        /// 上限数值
        /// </summary>
        public Decimal MaxLimit
        {
            // The limit value is a non-nullable decimal while its symbol in MaxFuhao is nullable,
            // so a numeric bound can be stored without a symbol. The two are kept in separate
            // properties.
            get { return GetProperty(MaxLimitProperty); }
            set { SetProperty(MaxLimitProperty, value); }
        }


        /// <summary>
        /// 属性 上限符号 对应字段 [MAXFUHAO]
        /// </summary>
        [Label("上限符号")]
        public static readonly Property<MaxFuhaoEnum?> MaxFuhaoProperty = P<TufDissStandard>.Register(e => e.MaxFuhao);

        /// <summary>
        /// 上限符号
        /// </summary>
        public MaxFuhaoEnum? MaxFuhao
        {
            // Holds the comparison symbol paired with MaxLimit, and null leaves that bound without
            // a symbol.
            get { return GetProperty(MaxFuhaoProperty); }
            set { SetProperty(MaxFuhaoProperty, value); }
        }


        /// <summary>
        /// 属性 下限数值 对应字段 [MINLIMIT]
        /// </summary>
        [Label("下限数值")]
        public static readonly Property<Decimal> MinLimitProperty = P<TufDissStandard>.Register(e => e.MinLimit);

        /// <summary>
        /// 下限数值
        /// </summary>
        public Decimal MinLimit
        {
            // Works as the lower-bound counterpart of MaxLimit and pairs with the nullable
            // MinFuhao symbol in the same way.
            get { return GetProperty(MinLimitProperty); }
            set { SetProperty(MinLimitProperty, value); }
        }


        /// <summary>
        /// 属性 下限符号 对应字段 [MINFUHAO]
        /// </summary>
        [Label("下限符号")]
        public static readonly Property<MinFuhaoEnum?> MinFuhaoProperty = P<TufDissStandard>.Register(e => e.MinFuhao);

        /// <summary>
        /// 下限符号
        /// </summary>
        public MinFuhaoEnum? MinFuhao
        {
            // Holds the symbol for MinLimit, typed with its own MinFuhaoEnum rather than
            // MaxFuhaoEnum, so assigning an upper-bound symbol here needs an explicit cast.
            get { return GetProperty(MinFuhaoProperty); }
            set { SetProperty(MinFuhaoProperty, value); }
        }


        /// <summary>
        /// 属性 放耗数量 对应字段 [TUFQTY]
        /// </summary>
        [Label("放耗数量")]
        public static readonly Property<Decimal> TufQtyProperty = P<TufDissStandard>.Register(e => e.TufQty);

        /// <summary>
        /// 放耗数量
        /// </summary>
        public Decimal TufQty
        {
            // Holds the loss quantity as a non-nullable decimal. Its unit is kept separately as
            // free text in Unit, so nothing here converts between units.
            get { return GetProperty(TufQtyProperty); }
            set { SetProperty(TufQtyProperty, value); }
        }

        /// <summary>
        /// 属性 单位 对应字段 [UNIT]
        /// </summary>
        [Label("单位")]
        public static readonly Property<String> UnitProperty = P<TufDissStandard>.Register(e => e.Unit);

        /// <summary>
        /// 单位
        /// </summary>
        public String Unit
        {
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// 属性 条件数 对应字段 [CONDITIONSUM]
        /// </summary>
        [Label("条件数")]
        public static readonly Property<Decimal> ConditionSumProperty = P<TufDissStandard>.Register(e => e.ConditionSum);

        /// <summary>
        /// 条件数
        /// </summary>
        public Decimal ConditionSum
        {
            // A decimal labelled as the number of conditions. It is stored as set and is not
            // computed from TufDetailList within this entity.
            get { return GetProperty(ConditionSumProperty); }
            set { SetProperty(ConditionSumProperty, value); }
        }

        /// <summary>
        /// 属性 CYP 对应字段 [ISCYP]
        /// </summary>
        [Label("CYP")]
        public static readonly Property<YesNo?> IsCypProperty = P<TufDissStandard>.Register(e => e.IsCyp);

        /// <summary>
        /// CYP
        /// </summary>
        public YesNo? IsCyp
        {
            // Typed as a nullable YesNo like GaoMi, so the CYP flag can be left unset as null.
            get { return GetProperty(IsCypProperty); }
            set { SetProperty(IsCypProperty, value); }
        }

        /// <summary>
        /// 属性 说明 对应字段 [DESCRIPTION]
        /// </summary>
        [Label("说明")]
        public static readonly Property<String> DescriptionProperty = P<TufDissStandard>.Register(e => e.Description);

        /// <summary>
        /// 说明
        /// </summary>
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty,value); }
        }

        /// <summary>
        /// 属性 匹配规则明细集
        /// </summary>
        [Label("匹配规则")]
        public static readonly ListProperty<EntityList<TufDetail>> TufDetailListProperty =
            P<TufDissStandard>.RegisterList(e => e.TufDetailList);

        /// <summary>
        /// 匹配规则
        /// </summary>
        public EntityList<TufDetail> TufDetailList
        {
            // There is no setter: GetLazyList supplies the list of TufDetail rows, whose
            // TufDissStandardId holds the parent reference. Callers therefore add or remove rows
            // on the returned list instead of replacing it.
            get { return GetLazyList(TufDetailListProperty); }
        }


        #endregion
        /// <summary>
        /// 工厂名称
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<String> FactoryNameProperty = P<TufDissStandard>.RegisterView(e => e.FactoryName, p => p.Factory.Name);

        /// <summary>
        /// 工厂名称
        /// </summary>
        public String FactoryName
        {
            // A read-only view value registered with the path Factory.Name, so it follows the
            // referenced factory rather than being written on this entity.
            get { return GetProperty(FactoryNameProperty); }
        }

         /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<String> CustomerNameProperty = P<TufDissStandard>.RegisterView(e => e.CustomerName, p => p.Customer.Name);

        /// <summary>
        /// 客户名称
        /// </summary>
        public String CustomerName
        {
            // A read-only view of Customer.Name, with no setter for the same reason as
            // FactoryName.
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 大类
        /// </summary>
        [Label("大类")]
        public static readonly Property<TufLargeCategory?> TufLargeCategoryProperty = P<TufDissStandard>.Register(e => e.TufLargeCategory);

        /// <summary>
        /// 大类
        /// </summary>
        public TufLargeCategory? TufLargeCategory
        {
            // Nullable here, unlike the non-nullable TufLargeCategory on TufDetail. The
            // configuration excludes this property from the standard table's columns, so a value
            // set here is not written to that table.
            get { return GetProperty(TufLargeCategoryProperty); }
            set { SetProperty(TufLargeCategoryProperty, value); }
        }

        /// <summary>
        /// 分类
        /// </summary>
        [Label("分类")]
        public static readonly Property<string> TufClassifyProperty = P<TufDissStandard>.Register(e => e.TufClassify);

        /// <summary>
        /// 分类
        /// </summary>
        public string TufClassify
        {
            // The configuration also excludes this one from the table's columns, while TufDetail
            // keeps its own mapped TufClassify.
            get { return GetProperty(TufClassifyProperty); }
            set { SetProperty(TufClassifyProperty, value); }
        }
    }
}

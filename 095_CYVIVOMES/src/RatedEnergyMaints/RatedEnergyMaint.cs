/*
 * Defines the persisted rated energy consumption record. It holds a business type, a machine, an
 * optional product and process, an energy type, a unit, a decimal quantity and an enable flag.
 * Every value is registered once as a static property through P<RatedEnergyMaint> and read or
 * written through the DataEntity property accessors rather than backing fields. Reference
 * properties pair an id property with an entity property bound to it. Two view properties project
 * the product and machine names through those references.
 */
using EnergyTypeEnum = CYVIVO.MES.Instruments.Enum.EnergyType;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources;
using CYVIVO.Tech.Processs;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductFeedRecords;

namespace CYVIVO.MES.RatedEnergyMaints
{
    /// <summary>
    /// 额定能耗维护实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(RatedEnergyMaintCriteria))]
    [Label("额定能耗维护")]
    [DisplayMember("BusinessType")]
    public class RatedEnergyMaint : DataEntity
    {
        #region 业务分类
        /// <summary>
        /// 业务分类属性
        /// </summary>
        [Label("业务分类")]
        public static readonly Property<BusinessTypeEnum> BusinessTypeProperty = P<RatedEnergyMaint>.Register<BusinessTypeEnum>(e => e.BusinessType);
        /// <summary>
        /// 业务分类
        /// </summary>
        public BusinessTypeEnum BusinessType
        {
            // Stored as the enum value; the DisplayMember attribute names this property as the
            // entity's display member.
            get { return GetProperty(BusinessTypeProperty); }
            set { this.SetProperty(BusinessTypeProperty, value); }
        }
        #endregion 业务分类

        #region 产品编码
        /// <summary>
        /// 产品属性
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<RatedEnergyMaint>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<RatedEnergyMaint>.RegisterRef<CYVIVO.Items.Item>(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品Id
        /// </summary>
        public double? ProductId
        {
            // ProductId goes through GetRefId and SetRefId, while the machine, unit and process
            // ids use the nullable accessors. The importer assigns it only for the zero business
            // type with a resolved product.
            get { return (double?)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public CYVIVO.Items.Item Product
        {
            // Reference getters and setters work through the entity property, which is registered
            // against the paired id property.
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        #endregion

        #region 机台
        /// <summary>
        /// 机台属性
        /// </summary>
        [Label("机台")]
        public static readonly IRefIdProperty WipResourceIdProperty = P<RatedEnergyMaint>.RegisterRefId<double>(e => e.WipResourceId);
        /// <summary>
        /// 机台
        /// </summary>
        public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<RatedEnergyMaint>.RegisterRef<WipResource>(e => e.WipResource, WipResourceIdProperty);
        /// <summary>
        /// 机台Id
        /// </summary>
        public double? WipResourceId
        {
            // Nullable id that the importer always assigns, using 0 when the machine code was not
            // cached.
            get { return (double?)GetRefNullableId(WipResourceIdProperty); }
            set { SetRefNullableId(WipResourceIdProperty, value); }
        }
        /// <summary>
        /// 机台
        /// </summary>
        public WipResource WipResource
        {
            get { return GetRefEntity(WipResourceProperty); }
            set { SetRefEntity(WipResourceProperty, value); }
        }
        #endregion 机台

        #region 能源类型
        /// <summary>
        /// 能源类型属性
        /// </summary>
        [Label("能源类型")]
        public static readonly Property<EnergyTypeEnum> EnergyTypeProperty = P<RatedEnergyMaint>.Register<EnergyTypeEnum>(e => e.EnergyType);
        /// <summary>
        /// 能源类型
        /// </summary>
        public EnergyTypeEnum EnergyType
        {
            get { return GetProperty(EnergyTypeProperty); }
            set { this.SetProperty(EnergyTypeProperty, value); }
        }
        #endregion 能源类型

        #region 额定能耗单位
        /// <summary>
        /// 额定能耗单位属性
        /// </summary>
        [Label("额定能耗单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<RatedEnergyMaint>.RegisterRefId<double>(e => e.UnitId);
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Unit> UnitProperty = P<RatedEnergyMaint>.RegisterRef<CYVIVO.Items.Unit>(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 额定能耗单位Id
        /// </summary>
        public double UnitId
        {
            // Non-nullable wrapper over a nullable reference id; reading it when no unit is set
            // returns 0.
            get { return (double?)GetRefNullableId(UnitIdProperty) ?? 0; }
            // The setter takes a plain double; the importer assigns 0 here when the unit code was
            // not resolved.
            set { SetRefNullableId(UnitIdProperty, value); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public CYVIVO.Items.Unit Unit
        {
            get { return GetRefEntity(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }
        #endregion 额定能耗单位

        #region 额定能耗数量
        /// <summary>
        /// 额定能耗属性
        /// </summary>
        [Label("额定能耗")]
        public static readonly Property<decimal> EnergyQtyProperty = P<RatedEnergyMaint>.Register<decimal>(e => e.EnergyQty);
        /// <summary>
        /// 额定能耗
        /// </summary>
        public decimal EnergyQty
        {
            // Rated quantity; the importer fills it with Convert.ToDecimal after ValidEnergyQty
            // has checked that the text parses.
            get { return GetProperty(EnergyQtyProperty); }
            set { this.SetProperty(EnergyQtyProperty, value); }
        }
        #endregion 额定能耗数量

        #region 是否启用
        /// <summary>
        /// 是否启用属性
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<YesNo> YesNoProperty = P<RatedEnergyMaint>.Register<YesNo>(e => e.YesNo);
        /// <summary>
        /// 是否启用
        /// </summary>
        public YesNo YesNo
        {
            // Enable flag stored as the YesNo value matched from its label during import.
            get { return GetProperty(YesNoProperty); }
            set { this.SetProperty(YesNoProperty, value); }
        }
        #endregion 是否启用

        #region 工序
        /// <summary>
        /// 工序属性
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<RatedEnergyMaint>.RegisterRefId<double>(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<RatedEnergyMaint>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序Id
        /// </summary>
        public double? ProcessId
        {
            // Stays as the importer found it unless the imported process resolves to a non-zero
            // id, so a new record without a process keeps its initial value.
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        #endregion 工序


        #region 投影属性
        #region 产品名称
        /// <summary>
        /// View property registered over Product.Name through the product reference; it has a
        /// getter only.
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<RatedEnergyMaint>.RegisterView<string>(e => e.ProductName, (p) => p.Product.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }
        #endregion
        #region 机台名称
        /// <summary>
        /// Same projection for the machine, over WipResource.Name through the machine reference.
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> ResourceNameProperty = P<RatedEnergyMaint>.RegisterView<string>(e => e.ResourceName, (p) => p.WipResource.Name);
        /// <summary>
        /// 机台名称
        /// </summary>
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
        }
        #endregion
        #endregion
    }
}

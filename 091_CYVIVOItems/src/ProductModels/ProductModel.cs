/*
 * Defines the product model root entity: a required code and name, a description, and optional
 * links to a product family and to a registration record, all held through registered properties.
 * It also stores a flow node mode string, an aging test setting string, a work-hours figure, and a
 * child list of critical component collection rows. The config class maps the entity to
 * PRODUCT_MODEL with phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Commom.Entities;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品机型
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("产品机型")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ProductModel : DataEntity
    {
        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty = P<ProductModel>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            // Code and Name are both marked Required, and Name is the display member shown for the
            // model.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty = P<ProductModel>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  描述 Property
        /// </summary>
        [Label("描述")]
        public static readonly Property<String> DescriptionProperty = P<ProductModel>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public String Description
        {
            // Description is optional free text with no validation attribute.
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        ///  产品族 Property
        /// </summary>
        [Label("产品族")]
        public static readonly IRefIdProperty ProductFamilyIdProperty = P<ProductModel>.RegisterRefId(e => e.ProductFamilyId);
        /// <summary>
        /// 产品族
        /// </summary>
        public static readonly RefEntityProperty<ProductFamily> ProductFamilyProperty = P<ProductModel>.RegisterRef(e => e.ProductFamily, ProductFamilyIdProperty);
        /// <summary>
        /// 产品族
        /// </summary>
        public Double? ProductFamilyId
        {
            // The nullable accessors mean a model need not belong to a family, and null means
            // none.
            get { return GetRefNullableId(ProductFamilyIdProperty); }
            set { SetRefNullableId(ProductFamilyIdProperty, value); }
        }
        /// <summary>
        /// 产品族
        /// </summary>
        public ProductFamily ProductFamily
        {
            // ProductFamilyProperty is bound to ProductFamilyIdProperty, so this entity and
            // ProductFamilyId address the same reference.
            get { return GetRefEntity(ProductFamilyProperty); }
            set { SetRefEntity(ProductFamilyProperty, value); }
        }

        /// <summary>
        ///  流程节点模式 Property
        /// </summary>
        [Label("流程节点模式")]
        public static readonly Property<String> FlowNodeModeProperty = P<ProductModel>.Register(e => e.FlowNodeMode);
        /// <summary>
        /// 流程节点模式（数据追溯按它匹配工单流程定义）
        /// </summary>
        public String FlowNodeMode
        {
            // The value is a plain string, and nothing in this class checks it against flow
            // definitions.
            get { return GetProperty(FlowNodeModeProperty); }
            set { SetProperty(FlowNodeModeProperty, value); }
        }

        /// <summary>
        /// 老化测试状态设置
        /// </summary>
        [Label("老化测试状态设置")]
        public static readonly Property<String> AgingSettingProperty = P<ProductModel>.Register(e => e.AgingSetting);
        /// <summary>
        /// AgingSetting is a plain string with no format enforced here.
        /// </summary>
        public String AgingSetting
        {
            get { return GetProperty(AgingSettingProperty); }
            set { SetProperty(AgingSettingProperty, value); }
        }

        /// <summary>
        ///  注册证 Property
        /// </summary>
        [Label("注册证")]
        public static readonly IRefIdProperty RegisterInfoIdProperty = P<ProductModel>.RegisterRefId(e => e.RegisterInfoId, ReferenceType.Normal);
        /// <summary>
        /// This reference is bound to RegisterInfoIdProperty, which is registered with
        /// ReferenceType.Normal rather than the Parent kind used by the BOM child entities.
        /// </summary>
        public static readonly RefEntityProperty<RegisterInfoBase> RegisterInfoProperty = P<ProductModel>.RegisterRef(e => e.RegisterInfo, RegisterInfoIdProperty);
        /// <summary>
        /// 注册证
        /// </summary>
        public Double? RegisterInfoId
        {
            // The nullable id means a model may have no registration record.
            get { return GetRefNullableId(RegisterInfoIdProperty); }
            set { SetRefNullableId(RegisterInfoIdProperty, value); }
        }
        /// <summary>
        /// 注册证（注册证号、有效期）
        /// </summary>
        public RegisterInfoBase RegisterInfo
        {
            get { return GetRefEntity(RegisterInfoProperty); }
            set { SetRefEntity(RegisterInfoProperty, value); }
        }

        /// <summary>
        ///  关重件采集 Property
        /// </summary>
        [Label("关重件采集")]
        public static readonly ListProperty<EntityList<CriticalComponentCollect>> CriticalComponentCollectListProperty = P<ProductModel>.RegisterList(e => e.CriticalComponentCollectList);
        /// <summary>
        /// 关重件采集
        /// </summary>
        public EntityList<CriticalComponentCollect> CriticalComponentCollectList
        {
            // Having only a getter, the list comes from GetLazyList on the registered list
            // property and cannot be replaced through this property.
            get { return this.GetLazyList(CriticalComponentCollectListProperty); }
        }

        /// <summary>
        /// 工时（节拍）
        /// </summary>
        [Label("工时")]
        public static readonly Property<decimal?> WorkingHoursProperty = P<ProductModel>.Register(e => e.WorkingHours);
        /// <summary>
        /// The type is a nullable decimal, so null and zero are distinct values.
        /// </summary>
        public decimal? WorkingHours
        {
            get { return GetProperty(WorkingHoursProperty); }
            set { SetProperty(WorkingHoursProperty, value); }
        }
    }

    /// <summary>
    /// 产品机型配置
    /// </summary>
    internal class ProductModelConfig : EntityConfig<ProductModel>
    {
        protected override void ConfigMeta()
        {
            // The table name must match the database; MapAllProperties maps the properties
            // registered above.
            Meta.MapTable("PRODUCT_MODEL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * View model for the popup that picks the front or back object of a set time. Item, secondary
 * resource, mould and extended property value are each a nullable id property plus a reference
 * property registered against that id. Parameter category, value, logic symbol and display text
 * are plain properties. Display is the DisplayMember, so its text is what a selection shows. Mould
 * and secondary resource both reference SubResourceBar, just as the importer looks both up in one
 * dictionary.
 */
using CYVIVO.APS.SetTimes.Enums;
using CYVIVO.APS.SubResources;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.SetTimes.ViewModels
{
    /// <summary>
    /// 前/后对象弹出选择视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("前/后对象弹出选择视图模型")]
    [DisplayMember("Display")]

    public class ObjectSelectViewModel : ViewModel
    {
        /// <summary>
        /// 物料标识属性定义
        /// </summary>
        [Label("物料")]
        public static readonly Domain.IRefIdProperty ItemIdProperty = P<ObjectSelectViewModel>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// 物料 EXT_ITEM
        /// </summary>
        public double? ItemId
        {
            // Stored as a nullable reference id read through ItemIdProperty.
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料属性定义、EXT_ITEM
        /// </summary>
        public static readonly Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<ObjectSelectViewModel>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // Resolved through ItemProperty, which is registered against ItemIdProperty, so
            // setting Item and setting ItemId address the same stored reference.
            get { return this.GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 副资源标识属性定义
        /// </summary>
        [Label("副资源")]
        public static readonly Domain.IRefIdProperty SubResourceBarIdProperty = P<ObjectSelectViewModel>.RegisterRefId<double>(e => e.SubResourceBarId);

        /// <summary>
        /// 副资源 EXT_APS_SUBRESOURCEBAR
        /// </summary>
        public double? SubResourceBarId
        {
            // Same nullable id pattern as ItemId, here for the secondary resource.
            get { return (double?)this.GetRefNullableId(SubResourceBarIdProperty); }
            set { this.SetRefNullableId(SubResourceBarIdProperty, value); }
        }

        /// <summary>
        /// 副资源属性定义、EXT_APS_SUBRESOURCEBAR
        /// </summary>
        public static readonly Domain.RefEntityProperty<CYVIVO.APS.SubResources.SubResourceBar> SubResourceBarProperty = P<ObjectSelectViewModel>.RegisterRef<CYVIVO.APS.SubResources.SubResourceBar>(e => e.SubResourceBar, SubResourceBarIdProperty);

        /// <summary>
        /// 副资源
        /// </summary>
        public CYVIVO.APS.SubResources.SubResourceBar SubResourceBar
        {
            // Bound to SubResourceBarIdProperty, so assigning an entity here also sets
            // SubResourceBarId.
            get { return this.GetRefEntity<CYVIVO.APS.SubResources.SubResourceBar>(SubResourceBarProperty); }
            set { this.SetRefEntity(SubResourceBarProperty, value); }
        }

        /// <summary>
        /// 模具标识属性定义
        /// </summary>
        [Label("模具")]
        public static readonly Domain.IRefIdProperty MouldBarIdProperty = P<ObjectSelectViewModel>.RegisterRefId<double>(e => e.MouldBarId);

        /// <summary>
        /// 模具 EXT_MES_MOULDBAR
        /// </summary>
        public double? MouldBarId
        {
            // The mould has its own id property even though it references SubResourceBar, so a
            // mould and a secondary resource can be held at the same time.
            get { return (double?)this.GetRefNullableId(MouldBarIdProperty); }
            set { this.SetRefNullableId(MouldBarIdProperty, value); }
        }

        /// <summary>
        /// 模具属性定义、EXT_APS_SUBRESOURCEBAR
        /// </summary>
        public static readonly Domain.RefEntityProperty<CYVIVO.APS.SubResources.SubResourceBar> MouldBarProperty = P<ObjectSelectViewModel>.RegisterRef<CYVIVO.APS.SubResources.SubResourceBar>(e => e.MouldBar, MouldBarIdProperty);

        /// <summary>
        /// 模具
        /// </summary>
        public CYVIVO.APS.SubResources.SubResourceBar MouldBar
        {
            // Resolved through MouldBarProperty and its own id, separately from SubResourceBar.
            get { return this.GetRefEntity<CYVIVO.APS.SubResources.SubResourceBar>(MouldBarProperty); }
            set { this.SetRefEntity(MouldBarProperty, value); }
        }

        /// <summary>
        /// 工艺参数分类属性定义
        /// </summary>
        [Label("工艺参数分类")]
        public static readonly Domain.Property<string> TechParamCategoryProperty = P<ObjectSelectViewModel>.Register(e => e.TechParamCategory);

        /// <summary>
        /// 工艺参数分类
        /// </summary>
        public string TechParamCategory
        {
            // Plain text rather than a reference; the importer likewise stores a category as text
            // with no id.
            get { return this.GetProperty(TechParamCategoryProperty); }
            set { this.SetProperty(TechParamCategoryProperty, value); }
        }

        /// <summary>
        /// 扩展属性标识属性定义
        /// </summary>
        [Label("扩展属性")]
        public static readonly Domain.IRefIdProperty ItemPropertyValueIdProperty = P<ObjectSelectViewModel>.RegisterRefId<double>(e => e.ItemPropertyValueId);

        /// <summary>
        /// 扩展属性 EXT_ITEM_PROPERTYVALUE
        /// </summary>
        public double? ItemPropertyValueId
        {
            // Nullable reference id for the extended property value, read through
            // ItemPropertyValueIdProperty.
            get { return (double?)this.GetRefNullableId(ItemPropertyValueIdProperty); }
            set { this.SetRefNullableId(ItemPropertyValueIdProperty, value); }
        }

        /// <summary>
        /// 扩展属性属性定义、EXT_ITEM_PROPERTYVALUE
        /// </summary>
        public static readonly Domain.RefEntityProperty<CYVIVO.Items.ItemPropertyValue> ItemPropertyValueProperty = P<ObjectSelectViewModel>.RegisterRef<CYVIVO.Items.ItemPropertyValue>(e => e.ItemPropertyValue, ItemPropertyValueIdProperty);

        /// <summary>
        /// 扩展属性
        /// </summary>
        public CYVIVO.Items.ItemPropertyValue ItemPropertyValue
        {
            // Bound to ItemPropertyValueIdProperty, so the entity and the id stay the same
            // reference.
            get { return this.GetRefEntity<CYVIVO.Items.ItemPropertyValue>(ItemPropertyValueProperty); }
            set { this.SetRefEntity(ItemPropertyValueProperty, value); }
        }

        /// <summary>
        /// 值属性定义
        /// </summary>
        [Label("值")]
        public static readonly Domain.Property<string> ValueProperty = P<ObjectSelectViewModel>.Register(e => e.Value);

        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            // Plain string; nothing in this class ties it to the other properties.
            get { return this.GetProperty(ValueProperty); }
            set { this.SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 逻辑符号属性定义
        /// </summary>
        [Label("逻辑符号")]
        public static readonly Domain.Property<SetTimeObjectLogic?> LogicProperty = P<ObjectSelectViewModel>.Register(e => e.Logic);

        /// <summary>
        /// 逻辑符号
        /// </summary>
        public SetTimeObjectLogic? Logic
        {
            // Nullable, so "no logic symbol" is kept apart from every SetTimeObjectLogic member.
            get { return this.GetProperty(LogicProperty); }
            set { this.SetProperty(LogicProperty, value); }
        }

        /// <summary>
        /// 显示属性定义
        /// </summary>
        [Label("显示值")]
        public static readonly Domain.Property<string> DisplayProperty = P<ObjectSelectViewModel>.Register(e => e.Display);

        /// <summary>
        /// 显示
        /// </summary>
        public string Display
        {
            // Not computed here; whatever is assigned is the text DisplayMember exposes for the
            // selection.
            get { return this.GetProperty(DisplayProperty); }
            set { this.SetProperty(DisplayProperty, value); }
        }

    }
}

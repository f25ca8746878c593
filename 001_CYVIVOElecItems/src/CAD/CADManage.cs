/*
 * Defines a root data entity that ties one material Item to a CAD version number and a list of
 * CadAttachment children, and maps it to the ELEC_CAD_MANAGE table. The item link is stored twice:
 * as the numeric ItemId key and as the Item reference, which is registered against that same key.
 * Name, SpecificationModel, UnitName, Type, ItemSourceType and State are view properties whose
 * paths start at Item, so they show the referenced item's fields on this row. Conditional queries
 * use the CadManageCriteria type.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD数据维护
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("CAD数据维护")]
    [ConditionQueryType(typeof(CadManageCriteria))]
    public class CadManage : DataEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<CadManage>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// The key is read through GetRefId and cast to double, which matches the double given to
        /// RegisterRefId.
        /// </summary>
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<CadManage>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// ItemProperty is bound to ItemIdProperty, so this reference and ItemId describe the same
        /// link.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// CAD版本
        /// </summary>
        [Label("版本")]
        public static readonly Property<int> VersionProperty = P<CadManage>.Register(e => e.Version);

        /// <summary>
        /// An int version kept on this row. CadImportRecord keeps its own Version next to its own
        /// Item link.
        /// </summary>
        public int Version
        {
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 附件信息
        /// </summary>
        [Label("CAD附件")]
        public static readonly ListProperty<EntityList<CadAttachment>> AttachmentsProperty = P<CadManage>.RegisterList<EntityList<CadAttachment>>(e => e.Attachments);

        /// <summary>
        /// There is no setter, so callers change attachments by editing the returned EntityList,
        /// not by replacing it.
        /// </summary>
        public EntityList<CadAttachment> Attachments
        {
            get
            {
                return GetLazyList(AttachmentsProperty);
            }
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> NameProperty = P<CadManage>.RegisterView<string>(e => e.Name, p => p.Item.Name);
        /// <summary>
        /// The view path p.Item.Name makes this value follow the referenced Item.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<CadManage>.RegisterView<string>(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// 基本计量单位
        /// </summary>
        [Label("基本计量单位")]
        public static readonly Property<string> UnitNameProperty = P<CadManage>.RegisterView<string>(e => e.UnitName, p => p.Item.Unit.Name);

        /// <summary>
        /// This path goes two references deep, Item and then Unit, before it reads Name.
        /// </summary>
        public string UnitName
        {
            get { return this.GetProperty(UnitNameProperty); }
            set { this.SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 基础分类
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> TypeProperty = P<CadManage>.RegisterView<ItemType>(e => e.Type, p => p.Item.Type);

        public ItemType Type
        {
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<CadManage>.RegisterView<ItemSourceType?>(e => e.ItemSourceType, p => p.Item.ItemSourceType);

        /// <summary>
        /// Declared nullable, as is the view registered from p.Item.ItemSourceType, so null is a
        /// valid value.
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            get { return this.GetProperty(ItemSourceTypeProperty); }
            set { this.SetProperty(ItemSourceTypeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<CYVIVO.Domain.State> StateProperty = P<CadManage>.RegisterView<CYVIVO.Domain.State>(e => e.State, p => p.Item.State);

        /// <summary>
        /// 状态
        /// </summary>
        public CYVIVO.Domain.State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
    }

    internal class CadManageConfig : EntityConfig<CadManage>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is chained onto the table mapping, so the registered properties are
            // mapped as a whole instead of column by column.
            this.Meta.MapTable("ELEC_CAD_MANAGE").MapAllProperties();
            // EnablePhantoms is applied to the same Meta after the table is mapped, as in the
            // other two configs in this namespace.
            Meta.EnablePhantoms();
        }
    }
}

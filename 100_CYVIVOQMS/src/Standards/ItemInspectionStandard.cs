/*
 * Defines the item inspection standard. It is a root entity that links the inspection type, name
 * and version it inherits to a logically referenced item, a product model, or both. It owns a
 * lazily loaded list of detail rows and shows the item's code, name and description through view
 * properties. Its config class adds validation rules that require a model or an item and reject
 * duplicate type/item/name/version combinations. It also maps the entity to a table with an index
 * on inspection type.
 */
using CYVIVO.Core.Inspections;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;

namespace CYVIVO.QMS.Standards
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ItemInspectionStandardCriteria))]
    [CYVIVO.ObjectModel.Label("物料检验标准")]
    [DisplayMember(nameof(ItemInspectionStandard.Version))]
    public class ItemInspectionStandard : InspectionStandardBase
    {

        public ItemInspectionStandard()
        {

            // New standards start in the form-filling state; the State property comes from the
            // inherited base.
            State = State.FormFilling;
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemInspectionStandard>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Logic);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemInspectionStandard>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("产品型号"), MaxLength(240)]
        public static readonly Property<string> ModelProperty = P<ItemInspectionStandard>.Register(e => e.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }

        [Label("检验项目明细")]
        public static readonly ListProperty<EntityList<ItemInspectionStandardDetail>> ItemDetailListProperty = P<ItemInspectionStandard>.RegisterList(e => e.ItemDetailList);
        /// <summary>
        /// The list loads on first access, and detail rows point back here through their
        /// tree-parent reference.
        /// </summary>
        public EntityList<ItemInspectionStandardDetail> ItemDetailList { get { return GetLazyList(ItemDetailListProperty); } }

        [CYVIVO.ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemInspectionStandard>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemInspectionStandard>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName { get { return GetProperty(ItemNameProperty); } }


        [Label("物料描述")]
        public static readonly Property<string> ItemDescriptionProperty = P<ItemInspectionStandard>.RegisterView(e => e.ItemDescription, p => p.Item.Description);
        public string ItemDescription { get { return GetProperty(ItemDescriptionProperty); } }

    }
    #region Meta
    internal class ItemInspectionStandardConfig : EntityConfig<ItemInspectionStandard>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new HandlerRule()//当检验类型为出货或在制的时候 产品型号或者物料必填一个
            {
                Handler = (o, e) =>
                {
                    ItemInspectionStandard entity = o.CastTo<ItemInspectionStandard>();
                    if (entity != null)
                    {
                        // A null type sets this message, but every branch below also assigns
                        // BrokenDescription. A null type differs from both enum values, so the
                        // later else-if matches it too and overwrites this message when model and
                        // item are both empty.
                        if (entity.InspectionType == null)
                        {
                            e.BrokenDescription = "检验类型不能为空".L10N();
                        }
                        // Outbound and Virtual types get a message naming the type. For example,
                        // Outbound with Model "" and ItemId null fails, while Model "X" with no
                        // item passes.
                        if ((entity.InspectionType == InspectionType.Outbound || entity.InspectionType == InspectionType.Virtual) && entity.Model.IsNullOrEmpty() && !entity.ItemId.HasValue)
                        {
                            e.BrokenDescription = "检验类型等于{0}时，产品型号或物料至少必填一个".L10nFormat(entity.InspectionType.ToLabel());
                        }
                        else if (entity.InspectionType != InspectionType.Outbound && entity.InspectionType != InspectionType.Virtual && entity.Model.IsNullOrEmpty() && !entity.ItemId.HasValue)
                        {
                            e.BrokenDescription = "产品型号或物料不能为空,至少必填一个".L10N();
                        }
                    }
                }
            });
            // Model is not part of this key, so standards that differ only in model count as
            // duplicates.
            rules.Add(new NotDuplicateRule()//检验类型，物料，检验标准名称，检验标准版本不能重复
            {
                Properties = { ItemInspectionStandard.InspectionTypeProperty, ItemInspectionStandard.ItemIdProperty, ItemInspectionStandard.NameProperty, ItemInspectionStandard.VersionProperty },
                MessageBuilder = entity => "【检验类型】、【物料编码】、【检验标准名称】、【检验标准版本】  不能重复".L10N()
            });
        }

        protected override void ConfigMeta()
        {

            Meta.MapTable("QMS_INSP_ITEM_STD").MapAllProperties();

            Meta.EnablePhantoms();
            Meta.Property(ItemInspectionStandard.InspectionTypeProperty).ColumnMeta.HasIndex();

        }
    }
    #endregion
}

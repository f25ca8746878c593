/*
 * Stores which item from which supplier is exempt from inspection, and from when until when. Item
 * and supplier are held as strong references by double ids. Read-only view properties expose the
 * supplier's name and state and the item's name through those references. The config adds a rule
 * that rejects a second record with the same item and supplier pair, and maps the entity to table
 * QMS_INSP_FREE. Searches go through InspectionFreeListCriteria, and an expired or unexpired
 * record is told apart only by its start and end times.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel; 

namespace CYVIVO.QMS.InspectionFreeLists
{
    [Serializable, RootEntity]
    [Label("免检清单"), ConditionQueryType(typeof(InspectionFreeListCriteria))]
    public class InspectionFreeList : DataEntity
    {
        public InspectionFreeList()
        {
            // The start defaults to today at midnight, so a new record counts as effective at once
            // in CountInspectionFreeItems. The end stays null, which that count treats as
            // open-ended.
            EffectiveStartTime = DateTime.Today;
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = RegisterRefId<InspectionFreeList, double>(e => e.ItemId, ReferenceType.Strong);
        /// <summary>
        /// Pairs the Item navigation property with ItemIdProperty, which holds the key it is
        /// resolved through.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = RegisterRef<InspectionFreeList, Item>(e => e.Item, ItemIdProperty);
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
        public Item Item { get { return GetRefEntity<Item>(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        [Label("供应商编码")]
        public static readonly IRefIdProperty SupplierIdProperty = RegisterRefId<InspectionFreeList, double>(e => e.SupplierId, ReferenceType.Strong);
        public static readonly RefEntityProperty<Supplier> SupplierProperty = RegisterRef<InspectionFreeList, Supplier>(e => e.Supplier, SupplierIdProperty);
        public double SupplierId { get { return (double)GetRefId(SupplierIdProperty); } set { SetRefId(SupplierIdProperty, value); } }
        public Supplier Supplier { get { return GetRefEntity<Supplier>(SupplierProperty); } set { SetRefEntity(SupplierProperty, value); } }

        [Label("生效时间")]
        public static readonly Property<DateTime> EffectiveStartTimeProperty = P<InspectionFreeList>.Register(e => e.EffectiveStartTime);
        public DateTime EffectiveStartTime { get { return GetProperty(EffectiveStartTimeProperty); } set { SetProperty(EffectiveStartTimeProperty, value); } }

        [Label("失效时间")]
        public static readonly Property<DateTime?> EffectiveEndTimeProperty = P<InspectionFreeList>.Register(e => e.EffectiveEndTime);
        /// <summary>
        /// Nullable: a null end time means the exemption has no end date. The controller's count
        /// keeps such records effective on any day after the start.
        /// </summary>
        public DateTime? EffectiveEndTime { get { return GetProperty(EffectiveEndTimeProperty); } set { SetProperty(EffectiveEndTimeProperty, value); } }


        [Label("供应商名称")]
        public static readonly Property<string> SupplierNameProperty = P<InspectionFreeList>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
        public string SupplierName { get { return GetProperty(SupplierNameProperty); } }

        [Label("供应商状态")]
        public static readonly Property<State> SupplierStateProperty = P<InspectionFreeList>.RegisterView(e => e.SupplierState, p => p.Supplier.State);
        public State SupplierState { get { return GetProperty(SupplierStateProperty); } }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InspectionFreeList>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName { get { return GetProperty(ItemNameProperty); } }

    }

    class InspectionFreeListConfig : EntityConfig<InspectionFreeList>
    {

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // Checks ItemId and SupplierId together, so the same item may appear under several
            // suppliers but each pair only once. The import handler updates an existing pair
            // instead of adding one to stay within this rule.
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { InspectionFreeList.ItemIdProperty, InspectionFreeList.SupplierIdProperty },
                MessageBuilder = e => "【物料】、【供应商】不能重复添加".L10N()
            });
            base.AddValidations(rules);
        }
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_INSP_FREE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

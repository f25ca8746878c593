/*
 * Defines a root data entity that links an item to a process tech route, with a default flag and a
 * pair of free-text extension fields. Every value is registered as a managed property through
 * P<ItemPlanEx> and read or written through GetProperty/SetProperty, or GetRefId/GetRefEntity for
 * references. The name, type and source-type properties are views read through the Item reference
 * rather than stored fields of this entity. ItemPlanExConfig maps the entity onto the ItemPlan
 * table with all properties and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Common;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 物料制程路线表
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(ItemPlanExCriteria))]
    [RootEntity]
    [Label("物料制程路线")]
    public class ItemPlanEx : DataEntity
    {
        [NonSerialized]
        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty = P<ItemPlanEx>.Register(e => e.IsDefault);
        public bool IsDefault
        {
            get { return this.GetProperty(IsDefaultProperty); }
            set { this.SetProperty(IsDefaultProperty, value); }
        }

        [NonSerialized]
        [Label("制程工艺路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ItemPlanEx>.RegisterRefId(e => e.ProcessTechRouteId, ReferenceType.Normal);
        /// <summary>
        /// The reference id is exposed as a double, so the getter casts whatever GetRefId returns
        /// to double.
        /// </summary>
        public double ProcessTechRouteId
        {
            get { return (double)GetRefId(ProcessTechRouteIdProperty); }
            set { SetRefId(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// Registered against ProcessTechRouteIdProperty, so setting the entity and setting the id
        /// act on the same reference.
        /// </summary>
        public readonly static RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<ItemPlanEx>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);

        public ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }



        [NonSerialized]
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemPlanEx>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Same id-plus-entity pairing as the route reference, here for the item; the getter casts
        /// the stored id to double.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public readonly static RefEntityProperty<Item> ItemProperty = P<ItemPlanEx>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName are plain stored strings; nothing in this entity checks
        /// or relates their contents.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ItemPlanEx>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get
            {
                return this.GetProperty(ItemExtPropProperty);
            }
            set
            {
                this.SetProperty(ItemExtPropProperty, value);
            }
        }

        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ItemPlanEx>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get
            {
                return this.GetProperty(ItemExtPropNameProperty);
            }
            set
            {
                this.SetProperty(ItemExtPropNameProperty, value);
            }
        }

        /// <summary>
        /// A view property: its value comes from Item.Name through the Item reference, so it
        /// depends on ItemId pointing at an item.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemPlanEx>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// View over Item.Type, read through the same Item reference as ItemName.
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> TypeProperty = P<ItemPlanEx>.RegisterView(e => e.Type, p => p.Item.Type);
        public ItemType Type
        {
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// View over Item.ItemSourceType; the type is nullable, so null is a valid value.
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<ItemPlanEx>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        public ItemSourceType? ItemSourceType
        {
            get { return this.GetProperty(ItemSourceTypeProperty); }
            set { this.SetProperty(ItemSourceTypeProperty, value); }
        }

    }

    internal class ItemPlanExConfig:EntityConfig<ItemPlanEx>
    {
        protected override void ConfigMeta()
        {
            // The table name ItemPlan differs from the class name; MapAllProperties maps every
            // registered property of this entity in one call.
            Meta.MapTable("ItemPlan").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

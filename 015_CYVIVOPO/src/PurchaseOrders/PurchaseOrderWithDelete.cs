/*
 * Defines a root-entity type for purchase orders on the PO table, labelled as able to query
 * phantom-deleted data. It keeps the order-number and ASN-creation configs and the criteria query
 * type, adds a string IsPhantom property, and disables phantoms in its mapping.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;

// ReSharper disable BitwiseOperatorOnEnumWithoutFlags

namespace CYVIVO.PO.PurchaseOrders
{
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(PurchaseOrderNoConfig))]
    [EntityWithConfig(typeof(PoCreateAsnConfig))]
    [ConditionQueryType(typeof(PurchaseOrderCriteria))]
    [ObjectModel.Label("采购订单(可查询到幽灵删除的数据)")]
    [DisplayMember(nameof(PurchaseOrder.No))]
    public class PurchaseOrderWithDelete : PurchaseOrder
    {
        /// <summary>
        /// IsPhantom exists only on this subclass and is read and written through the same property
        /// store as other registered properties.
        /// </summary>
        [ObjectModel.Label("幽灵属性")]
        public static readonly Property<string> IsPhantomProperty = P<PurchaseOrderWithDelete>.Register(e => e.IsPhantom);
        public string IsPhantom
        {
            get { return this.GetProperty(IsPhantomProperty); }
            set { this.SetProperty(IsPhantomProperty, value); }
        }
    }

    internal class PurchaseOrderWithDeleteConfig : EntityConfig<PurchaseOrderWithDelete>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PO").MapAllProperties();
            this.Meta.DisablePhantoms();
        }
    }
}

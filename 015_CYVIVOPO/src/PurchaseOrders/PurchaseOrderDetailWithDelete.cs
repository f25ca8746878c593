/*
 * Declares a root-entity type for purchase order lines on the same PO_DTL table as
 * PurchaseOrderDetail. It adds a string IsPhantom property and maps the table with phantoms
 * disabled.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using CYVIVO.ObjectModel;

// ReSharper disable BitwiseOperatorOnEnumWithoutFlags

namespace CYVIVO.PO.PurchaseOrders
{
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("采购订单明细")]
    [DisplayMember(nameof(PurchaseOrderDetail.LineNo))]
    public class PurchaseOrderDetailWithDelete : PurchaseOrderDetail
    {
        /// <summary>
        /// IsPhantom is registered on this subclass only, so the base line type does not carry it.
        /// </summary>
        [ObjectModel.Label("幽灵属性")]
        public static readonly Property<string> IsPhantomProperty = P<PurchaseOrderDetailWithDelete>.Register(e => e.IsPhantom);
        public string IsPhantom
        {
            get { return this.GetProperty(IsPhantomProperty); }
            set { this.SetProperty(IsPhantomProperty, value); }
        }
    }

    internal class PurchaseOrderDetailWithDeleteConfig : EntityConfig<PurchaseOrderDetailWithDelete>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PO_DTL").MapAllProperties();

            Meta.Property(PurchaseOrderDetail.ItemExtPropProperty).ColumnMeta
                .HasLength(480);

            Meta.Property(PurchaseOrderDetail.ItemExtPropNameProperty).ColumnMeta
                .HasLength(2000);

            // Unlike PurchaseOrderDetailConfig, no duplicate line-number rule is added and
            // phantoms are disabled. The column lengths repeat that config's values, so both
            // mappings describe PO_DTL alike.
            this.Meta.DisablePhantoms();
        }
    }
}

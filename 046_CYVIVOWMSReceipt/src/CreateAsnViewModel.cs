/*
 * Holds the inputs of an ASN creation form as a root view model: receiving warehouse, supplier id,
 * type, the delivery-detail flag and an optional existing ASN. These fields share names and types
 * with header members of CreateAsnData, but this view model carries no detail lines. Warehouse and
 * ASN are each an id property plus an entity property registered against that id.
 */
using System;
using E = CYVIVO.PO.PurchaseOrders;
using G = CYVIVO.Warehouses;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 按批次生成ASN的参数
    /// </summary>
    [Serializable]
    [RootEntity]
    [LabelAttribute("创建ASN单")]
    public class CreateAsnViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// The warehouse is a non-nullable reference: WarehouseId goes through GetRefId and
        /// SetRefId and is a plain double.
        /// </summary>
        [LabelAttribute("收货仓库")]
        public static readonly Domain.IRefIdProperty WarehouseIdProperty = Domain.P<CreateAsnViewModel>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// Registered against WarehouseIdProperty, so Warehouse and WarehouseId read and write the
        /// same reference.
        /// </summary>
        public static readonly Domain.RefEntityProperty<G.Warehouse> WarehouseProperty = Domain.P<CreateAsnViewModel>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// 仓库
        /// </summary>
        public double WarehouseId
        {
            get { return this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }

        public G.Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 供应商Id
        /// </summary>
        [LabelAttribute("供应商Id")]
        public static readonly Domain.Property<double> SupplierIdProperty = Domain.P<CreateAsnViewModel>.Register(e => e.SupplierId);
        /// <summary>
        /// SupplierId is a plain double property, not a reference, so no supplier entity can be
        /// reached through this view model.
        /// </summary>
        public double SupplierId
        {
            get { return GetProperty(SupplierIdProperty); }
            set { SetProperty(SupplierIdProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [LabelAttribute("类型")]
        public static readonly Domain.Property<E.PsType> PsTypeProperty = Domain.P<CreateAsnViewModel>.Register(e => e.PsType);
        public E.PsType PsType
        {
            get { return GetProperty(PsTypeProperty); }
            set { SetProperty(PsTypeProperty, value); }
        }
        
        /// <summary>
        /// 是否启用了送货明细
        /// </summary>
        [LabelAttribute("是否启用送货明细")]
        public static readonly Domain.Property<Boolean> IsEnableDeliveryProperty = Domain.P<CreateAsnViewModel>.Register(e => e.IsEnableDelivery);
        public Boolean IsEnableDelivery
        {
            get { return GetProperty(IsEnableDeliveryProperty); }
            set { SetProperty(IsEnableDeliveryProperty, value); }
        }

        [LabelAttribute("Asn单据")]
        public static readonly CYVIVO.Domain.IRefIdProperty AsnIdProperty = CYVIVO.Domain.P<CreateAsnViewModel>.RegisterRefId(e => e.AsnId);

        public static readonly CYVIVO.Domain.RefEntityProperty<Asn> AsnProperty = CYVIVO.Domain.P<CreateAsnViewModel>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// AsnId goes through GetRefNullableId and SetRefNullableId, so null is a valid value here,
        /// unlike WarehouseId. The Asn entity below is bound to this same id.
        /// </summary>
        public double? AsnId
        {
            get { return this.GetRefNullableId(AsnIdProperty); }
            set { this.SetRefNullableId(AsnIdProperty, value); }
        }

        public Asn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }
    }
}

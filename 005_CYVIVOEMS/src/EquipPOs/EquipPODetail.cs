/*
 * Purchase order detail line bound to EquipPO. It redeclares the parent reference so PurchaseOrder
 * is typed as EquipPO, matching EquipPO's detail list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;

namespace CYVIVO.EMS.EquipPOs
{
    [Serializable]
    [RootEntity]
    [Label("采购订单明细")]
    [DisplayMember(nameof(LineNo))]
    public class EquipPODetail : PurchaseOrderDetail
    {
        /// <summary>  采购订单  </summary>
        /// 
        [Label("采购订单")]        
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<EquipPODetail>.RegisterRefId(e => e.PurchaseOrderId, ReferenceType.Parent);                
        /// <summary>
        /// Non-nullable: the raw reference id is cast straight to double.
        /// </summary>
        public double PurchaseOrderId { get => (double)GetRefId(PurchaseOrderIdProperty); set => SetRefId(PurchaseOrderIdProperty, value); }        
        /// <summary>
        /// Registered on PurchaseOrderIdProperty, so entity and id form one parent reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipPO> PurchaseOrderProperty = P<EquipPODetail>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);

        public EquipPO PurchaseOrder { get => GetRefEntity(PurchaseOrderProperty); set => SetRefEntity(PurchaseOrderProperty, value); }
    }
}

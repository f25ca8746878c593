/*
 * Link row that ties one WorkOrder to a PatrolInspBill. Each row holds two references, each stored
 * as an id property with an entity property registered over it. The bill reference uses
 * ReferenceType.Parent, which makes the row a child owned by the bill, as the ChildEntity
 * attribute also declares. The work order reference is a plain reference, so the row points at a
 * work order without owning it. The config maps all properties to PQC_WO_IN_PATROL_BILL and
 * enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.WorkFlow.Base.Common;
using System;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 巡检单与工单关系表
    /// </summary>
    [Label("巡检单与工单关系表")]
    [Serializable]
    [ChildEntity]
    public class WoNoInPatrolInspBill:DataEntity
    {
        #region WorkOrderId

        /// <summary>
        /// The Label attribute gives the work order id its display caption.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WoNoInPatrolInspBill>.RegisterRefId(e => e.WorkOrderId);
        public double WorkOrderId
        {
            get
            {
                // GetRefId returns an untyped value, which is cast to double to match the id type
                // used in these entities.
                return (double)this.GetRefId(WorkOrderIdProperty);
            }
            set
            {
                this.SetRefId(WorkOrderIdProperty, value);
            }
        }
        #endregion

        #region WorkOrder

        /// <summary>
        /// The work order entity is read and written through WorkOrderIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WoNoInPatrolInspBill>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get
            {
                return this.GetRefEntity(WorkOrderProperty);
            }
            set
            {
                this.SetRefEntity(WorkOrderProperty, value);
            }
        }
        #endregion

        #region PatrolInspBillId

        /// <summary>
        /// ReferenceType.Parent marks the owning bill, so this row belongs to that bill.
        /// </summary>
        [Label("巡检单")]
        public static readonly IRefIdProperty PatrolInspBillIdProperty = P<WoNoInPatrolInspBill>.RegisterRefId(e => e.PatrolInspBillId, ReferenceType.Parent);
        public double PatrolInspBillId
        {
            get
            {
                return (double)this.GetRefId(PatrolInspBillIdProperty);
            }
            set
            {
                this.SetRefId(PatrolInspBillIdProperty, value);
            }
        }
        #endregion

        #region PatrolInspBill

        /// <summary>
        /// The bill entity is resolved through PatrolInspBillIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<PatrolInspBill> PatrolInspBillProperty = P<WoNoInPatrolInspBill>.RegisterRef(e => e.PatrolInspBill, PatrolInspBillIdProperty);
        public PatrolInspBill PatrolInspBill
        {
            get
            {
                return this.GetRefEntity(PatrolInspBillProperty);
            }
            set
            {
                this.SetRefEntity(PatrolInspBillProperty, value);
            }
        }
        #endregion

    }

    /// <summary>
    /// 巡检单与工单关系表分配
    /// </summary>
    class WoNoInPatrolInspBillConfig : CYVIVO.MetaModel.EntityConfig<WoNoInPatrolInspBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps both ref ids to columns of PQC_WO_IN_PATROL_BILL.
            Meta.MapTable("PQC_WO_IN_PATROL_BILL").MapAllProperties();

            // Phantoms are enabled, as for the process link table.
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Link row that ties one Process to a PatrolInspBill. Each row holds two references, each stored
 * as an id property with an entity property registered over it. The bill reference uses
 * ReferenceType.Parent, which makes the row a child owned by the bill, as the ChildEntity
 * attribute also declares. The process reference is a plain reference, so the row points at a
 * process without owning it. The config maps all properties to PQC_PROCESS_IN_PATROL_BILL and
 * enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Processes;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.WorkFlow.Base.Common;
using System;

namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 巡检单与工序关系表
    /// </summary>
    [Label("巡检单与工序关系表")]
    [Serializable]
    [ChildEntity]
    public class ProcessInPatrolInspBill:DataEntity
    {
        #region ProcessId

        /// <summary>
        /// The Label attribute gives the process id its display caption.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessInPatrolInspBill>.RegisterRefId(e => e.ProcessId);
        public double ProcessId
        {
            get
            {
                // GetRefId returns an untyped value, which is cast to double to match the id type
                // used in these entities.
                return (double)this.GetRefId(ProcessIdProperty);
            }
            set
            {
                this.SetRefId(ProcessIdProperty, value);
            }
        }
        #endregion

        #region Process

        /// <summary>
        /// The process entity is read and written through ProcessIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessInPatrolInspBill>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get
            {
                return this.GetRefEntity(ProcessProperty);
            }
            set
            {
                this.SetRefEntity(ProcessProperty, value);
            }
        }
        #endregion

        #region PatrolInspBillId

        /// <summary>
        /// ReferenceType.Parent marks the owning bill, so this row belongs to that bill.
        /// </summary>
        [Label("巡检单")]
        public static readonly IRefIdProperty PatrolInspBillIdProperty = P<ProcessInPatrolInspBill>.RegisterRefId(e => e.PatrolInspBillId, ReferenceType.Parent);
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
        public static readonly RefEntityProperty<PatrolInspBill> PatrolInspBillProperty = P<ProcessInPatrolInspBill>.RegisterRef(e => e.PatrolInspBill, PatrolInspBillIdProperty);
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
    /// 巡检单与工序关系表分配
    /// </summary>
    class ProcessInPatrolInspBillConfig : CYVIVO.MetaModel.EntityConfig<ProcessInPatrolInspBill>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps both ref ids to columns of PQC_PROCESS_IN_PATROL_BILL.
            Meta.MapTable("PQC_PROCESS_IN_PATROL_BILL").MapAllProperties();

            // Phantoms are enabled, as for the work order link table.
            Meta.EnablePhantoms();
        }
    }
}

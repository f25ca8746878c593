/*
 * Holds the filter values for searching machine-repair material bills: MES number, ERP number,
 * state, repair, maintain plan and a creation date range. Fetch hands the whole criteria object to
 * MaterialBillController.GetMachineBills, which returns the matching list. Each value is kept
 * through a registered property rather than a backing field, so the framework can track and bind
 * it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EMS.Repairs.Manages;
using CYVIVO.EMS.Maintains.Plans;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.EMS.WMS.MaterialBills.MachineBills
{
    /// <summary>
    /// 机修单查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("领料单")]
    public class MachineBillCriteria : Criteria
    {
        /// <summary>
        /// No query is built here; the controller is resolved from the service container on every
        /// call, so how each filter is applied is decided entirely by GetMachineBills.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<MaterialBillController>().GetMachineBills(this);
        }

        /// <summary>
        /// MES单据号 mesNo
        /// </summary>
        [Label("MES单据号")]
        public static readonly Property<string> MesNoProperty = P<MachineBillCriteria>.Register(e => e.MesNo);
        public string MesNo
        {
            get { return GetProperty(MesNoProperty); }
            set { SetProperty(MesNoProperty, value); }
        }

        /// <summary>
        /// Erp单据号 erpNo
        /// </summary>
        [Label("ERP单据号")]
        public static readonly Property<string> ErpNoProperty = P<MachineBillCriteria>.Register(e => e.ErpNo);
        public string ErpNo
        {
            get { return GetProperty(ErpNoProperty); }
            set { SetProperty(ErpNoProperty, value); }
        }

        /// <summary>
        /// 单据状态 
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<MaterialBillState?> MateriaRquisitionStateProperty = P<MachineBillCriteria>.Register(e => e.MateriaRquisitionState);
        /// <summary>
        /// Nullable so that a state left unset can be told apart from every real MaterialBillState
        /// value.
        /// </summary>
        public MaterialBillState? MateriaRquisitionState
        {
            get { return GetProperty(MateriaRquisitionStateProperty); }
            set { SetProperty(MateriaRquisitionStateProperty, value); }
        }

        /// <summary>
        /// 维修单ID repairId
        /// </summary>
        [Label("维修单")]
        public static readonly IRefIdProperty RepairIdProperty = P<MachineBillCriteria>.RegisterRefId(e => e.RepairId);
        /// <summary>
        /// GetRefId returns the stored id untyped, so it is cast to a nullable double; null means
        /// no repair was chosen.
        /// </summary>
        public double? RepairId
        {
            get { return (double?)GetRefId(RepairIdProperty); }
            set { SetRefId(RepairIdProperty, value); }
        }
        /// <summary>
        /// Registered against RepairIdProperty, so Repair is the entity form of the same reference
        /// that RepairId holds as an id.
        /// </summary>
        public static readonly RefEntityProperty<Repair> RepairProperty = P<MachineBillCriteria>.RegisterRef(e => e.Repair, RepairIdProperty);
        public Repair Repair
        {
            get { return GetRefEntity(RepairProperty); }
            set { SetRefEntity(RepairProperty, value); }
        }

        /// <summary>
        /// 保养单ID maintainPlanId
        /// </summary>
        [Label("保养单")]
        public static readonly IRefIdProperty MaintainPlanIdProperty = P<MachineBillCriteria>.RegisterRefId(e => e.MaintainPlanId);
        /// <summary>
        /// Follows the same id-plus-entity pattern as the repair pair above, with null meaning no
        /// maintain plan was chosen.
        /// </summary>
        public double? MaintainPlanId
        {
            get { return (double?)GetRefId(MaintainPlanIdProperty); }
            set { SetRefId(MaintainPlanIdProperty, value); }
        }
        public static readonly RefEntityProperty<MaintainPlan> MaintainPlanProperty = P<MachineBillCriteria>.RegisterRef(e => e.MaintainPlan, MaintainPlanIdProperty);
        public MaintainPlan MaintainPlan
        {
            get { return GetRefEntity(MaintainPlanProperty); }
            set { SetRefEntity(MaintainPlanProperty, value); }
        }

        /// <summary>
        /// 创建时间createDate
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<MachineBillCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// A DateRange is used rather than a single date; how its bounds are compared against the
        /// creation time is decided by GetMachineBills.
        /// </summary>
        public ObjectModel.DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
    }
}

/*
 * Stores and reads review records for failed inspection bills. AddFailedListAuditRecord creates a
 * record from a bill, copies the bill's fields, sets the record to ToAudit and adds one child
 * auditor row for each configured auditor of that inspection type. GetFailedListAuditTaskCount
 * then counts unfinished records that have an auditor row for the current identity.
 * GetFailedListAudits serves the criteria object's Fetch, and GetFailedListAuditEntity looks up a
 * record by its bill. The remaining methods pass work to a process-mode data helper or to a
 * workflow event service resolved at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Core.Common.IService;
using CYVIVO.Core.Inspections;
using CYVIVO.EventMessages;
using CYVIVO.QMS.Common;
using CYVIVO.EventMessages.MES.Inspection;

namespace CYVIVO.QMS.AuditFailedList
{
    public class FailedListAuditController : DomainController
    {
        /// <summary>
        /// Repository factory used to create new entities and to save them, set once in the
        /// constructor.
        /// </summary>
        readonly IRepositoryFactoryService _rfs;

        public FailedListAuditController(IRepositoryFactoryService rfs)
        {
            this._rfs = rfs;
        }

        /// <summary>
        /// Builds a query from whichever criteria fields hold a value and returns one page of
        /// results with view properties loaded. If every field is empty, the page is drawn from all
        /// records. Called by FailedListAuditCriteria.Fetch.
        /// </summary>
        public virtual EntityList<FailedListAudit> GetFailedListAudits(FailedListAuditCriteria criteria)
        {
            if (criteria == null) throw new ArgumentNullException("criteria", "查询实体参数不能为空".L10N());

            var q = Query<FailedListAudit>();
            // Inspection number and batch number match as substrings, so "12" finds "A123". Every
            // other field must match exactly.
            if (criteria.InspNo.IsNotEmpty())
                q.Where(p => p.InspNo.Contains(criteria.InspNo));

            if (criteria.BatchNo.IsNotEmpty())
                q.Where(p => p.BatchNo.Contains(criteria.BatchNo));

            if (criteria.ItemId.HasValue)
                q.Where(p => p.ItemId == criteria.ItemId);

            if(criteria.AudittingState.HasValue)
                q.Where(p => p.AudittingState == criteria.AudittingState);
        
            if(criteria.InspectionType.HasValue)
                q.Where(p => p.InspectionType == criteria.InspectionType);

            if(criteria.ProcessMode.HasValue)
                q.Where(p => p.ProcessMode == criteria.ProcessMode);

            if(criteria.CreatorId.HasValue)
                q.Where(p => p.CreateBy == criteria.CreatorId);

            // Either date bound may be missing. Both bounds are inclusive, so a record created
            // exactly at the end value is kept.
            if (criteria.CreateDate?.BeginValue != null)
                q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);

            if (criteria.CreateDate?.EndValue != null)
                q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);

            // The auditor filter compares the record's own DecisionPensonId, not the
            // FailedListAuditEmployee rows assigned to it.
            if(criteria.AuditorId.HasValue)
                q.Where(p => p.DecisionPensonId == criteria.AuditorId);

            // Sorting is applied only when the caller gave at least one order entry.
            if (criteria.OrderInfoList!=null && criteria.OrderInfoList.Count>0)
                q.OrderBy(criteria.OrderInfoList);

            var list = q.ToList(criteria.PagingInfo,
                new EagerLoadOptions().LoadWithViewProperty());
            return list;
        }

        /// <summary>
        /// 添加不合格审核记录
        /// </summary>
        /// <param name="bill">单据</param>
        /// <param name="factoryId">工厂id</param>
        /// <param name="warehouseId">仓库id</param>
        /// <returns>不合格审核记录id</returns>
        public virtual double AddFailedListAuditRecord(BillBase bill,double? warehouseId = null,double? factoryId = null)
        {
            // The new record takes its number, quantity, batch, item and inspection type from the
            // bill and always starts in ToAudit. Warehouse and factory stay null unless they are
            // passed in.
            var audit = _rfs.Find<FailedListAudit>().New() as FailedListAudit;
            audit.GenerateId();
            audit.BillId = bill.Id;
            audit.InspNo = bill.No;
            audit.Qty = bill.Qty;
            audit.BatchNo = bill.BatchNo;
            audit.AudittingState = AudittingState.ToAudit;
            audit.ItemId = bill.ItemId;
            audit.InspectionType = bill.InspectionType;
            audit.InspectionModeName = bill.InspectionMode.Name;
            audit.WarehouseId = warehouseId;
            audit.FactoryId = factoryId;

            // Auditors come from every FailedListAuditors row whose settings have the bill's
            // inspection type, and each one becomes a child row of the audit. If none match, the
            // record is saved without auditors, so it never shows up in any user's task count.
            var list=Query<FailedListAuditors>().LeftJoin<FailedListAuditors, FailedListAuditSettings>((a, s) => a.FailedListAuditSettingsId == s.Id)
                .Where<FailedListAuditSettings>((e, s) => s.InspecitonType==bill.InspectionType).ToList();
            list.ForEach(p =>
            {
                var employee = _rfs.Find<FailedListAuditEmployee>().New() as FailedListAuditEmployee;
                employee.GenerateId();
                employee.SetParentEntity(audit);
                employee.AuditorId = p.AuditorId;
                audit.AuditorList.Add(employee);
            });

            _rfs.Save(audit);
            // The id returned is the one generated before saving.
            return audit.Id;
        }

        /// <summary>
        /// 根据单据类型获取待办任务数
        /// </summary>
        /// <returns></returns>
        public virtual int GetFailedListAuditTaskCount(InspectionType? type = null)
        {
            // Counts records not yet Auditted that have an auditor row for the current identity,
            // limited to one inspection type when one is given.
            var q = Query<FailedListAudit>();
            if(type.HasValue)
                q.Where(p=>p.InspectionType== type);

            q.Where(p => p.AudittingState != AudittingState.Auditted);
            q.Join<FailedListAuditEmployee>((x, y) => y.FailedListAuditId == x.Id)
                .Where<FailedListAuditEmployee>((x, y) => y.AuditorId == AppRuntime.IdentityId); 

            return q.Count();
        }

        /// <summary>
        /// 获取不合格审核数据
        /// </summary>
        /// <param name="inspectionType">检验类型</param>
        /// <param name="billId">单据Id</param>
        /// <returns></returns>
        public virtual FailedListAudit GetFailedListAuditEntity(InspectionType inspectionType, double billId)
        {
            // Returns the first record with the given inspection type and bill id, or null if
            // there is none.
            var q = Query<FailedListAudit>();
            q.Where(p=>p.InspectionType == inspectionType && p.BillId == billId);

            EagerLoadOptions eager = null;

            var audit = q.FirstOrDefault(eager);
            return audit;
        }

        /// <summary>
        /// 获取处理方式，用于不合格策略库关联
        /// </summary>
        /// <param name="inspType"></param>
        /// <returns></returns>
        public virtual List<ProcessMode> GetProcessModeEnumList(Core.Inspections.InspectionType inspType)
        {
            // Passes the inspection type on as its integer value inside a FailedBillEventArgs. The
            // list comes from a DefaultFailedListAuditData created for this call.
            var model = new FailedBillEventArgs { InspectionTypeInt = (int)inspType };
            var service = new DefaultFailedListAuditData();
            var result = service.GetProcessModeEnumList(model);
            return result;

        }

        /// <summary>
        /// 不合格策略库触发工作流
        /// </summary>
        /// <param name="model"></param>
        public virtual void ExecuteWorkflow(EventMessages.WorkFlows.QMS.UnqualifiedAudit.ExecuteWorkflowModel model)
        {
            // Resolves the workflow service on each call instead of keeping it in a field.
            // TriggerProcessingOpinion below does the same.
            var service = AppRuntime.Service.Resolve<EventMessages.WorkFlows.QMS.UnqualifiedAudit.IUnqualifiedAuditEventService>();
            service.ExecuteWorkflow(model);
        }

        public virtual void TriggerProcessingOpinion(EventMessages.WorkFlows.QMS.UnqualifiedAudit.ProcessingOpinionModel model)
        {
            var service = AppRuntime.Service.Resolve<EventMessages.WorkFlows.QMS.UnqualifiedAudit.IUnqualifiedAuditEventService>();
            service.TriggerProcessingOpinion(model);
        }
    }
}

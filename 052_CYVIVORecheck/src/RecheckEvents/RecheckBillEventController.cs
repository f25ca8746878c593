/*
 * Links incoming IQC recheck events and recheck inspection bills in both directions.
 * CreateRecheckBill resolves the configured overdue inspection mode and saves a new bill built
 * from the event. SubmitMethod and SubmitAuditMethod each turn a finished bill into a single
 * IqcRecheckData entry and pass it to IIqcRecheck.UpdateIqcRecheck to update the request status.
 * The two differ in where the approver, date and process mode come from: the inspector for
 * SubmitMethod, the failed-list audit for SubmitAuditMethod.
 */
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Recheck.Configs;
using CYVIVO.Recheck.RecheckInspBills;
using System.Collections.Generic;
using CYVIVO.QMS.Common;
using CYVIVO.Common.Configs;

namespace CYVIVO.Recheck.RecheckEvents
{
    public class RecheckBillEventController : DomainController
    {
        public virtual void CreateRecheckBill(IqcRecheckBillEvent data)
        {
            // No bill is built when the config or its name is null or empty, or when no inspection
            // mode with that name exists.
            var config = ConfigService.GetConfig<ExpiredInspModeConfigValue>(new ExpiredInspModeConfig(), typeof(RecheckInspBill));
            string inspModeName = config?.ExpiredInspMode;
            if (inspModeName.IsNullOrEmpty()) throw new ValidationException("未配置超期复检对应检验方式名称。".L10N());
            InspectionMode inspectionMode = AppRuntime.Service.Resolve<InspectionItemController>().GetInspectionMode(inspModeName);
            if (inspectionMode == null)
                throw new ValidationException("请配置类型为超期复检，名称为{0}的检验方式".L10nFormat(inspModeName));
            // Copies the event's ids, lot, quantity, warehouse and customer onto the bill and
            // draws a new number from RecheckInspBillController; InspLogId keeps the request id
            // that the submit methods later send back as IqcRecheckId.
            var recheckBill = new RecheckInspBill()
            {                
                InspLogId = data.IqcRecheckId,
                No = AppRuntime.Service.Resolve<RecheckInspBillController>().GetRecheckInspBillNo(),
                BatchNo = data?.Lot,
                SupplierId = data.SupplierId,
                ItemId = data.ItemId,
                Qty = data.Qty,
                InspectionMode = inspectionMode,
                ReceiveRecordNo = data.IqcRecheckNo,
                WarehouseId = data.WarehouseId,
                CustomerId=data.CustomerId,
            };
            RepositoryFactory.Save(recheckBill);
        }

        public virtual void SubmitMethod(RecheckInspBill bill)
        {
            // Unqualified bills are not reported here, so in this method UnQualifiedQty always
            // ends up zero; a null result passes this check and fails in the initializer below.
            if (bill.InspectionResult == CYVIVO.Common.InspectionResult.Unqualified) return;
            var data = new List<IqcRecheckData>();
            // Initializer members run in order, so the first missing value among InspLogId,
            // InspectionResult and InspectorId decides which message is thrown; no process mode is
            // sent from this path.
            var newModel = new IqcRecheckData
            {
                IqcRecheckNo = bill.ReceiveRecordNo,
                IqcRecheckId = bill.InspLogId ?? throw new ValidationException("报检ID不能为空".L10N()),
                InspectionResult = bill.InspectionResult ?? throw new ValidationException("检验结果不能为空。".L10N()),
                AuditById = bill.InspectorId ?? throw new ValidationException("检验人不能为空".L10N()),
                AuditDate = bill.InspectDateEnd,
                QualifiedQty = bill.InspectionResult == CYVIVO.Common.InspectionResult.Qualified ? bill.Qty.GetValueOrDefault() : decimal.Zero,
                UnQualifiedQty = bill.InspectionResult == CYVIVO.Common.InspectionResult.Unqualified ? bill.Qty.GetValueOrDefault() : decimal.Zero,
                QuaInspectionProcess =null
            };
            data.Add(newModel);
            //更新请检状态
            AppRuntime.Service.Resolve<IIqcRecheck>().UpdateIqcRecheck(data);
        }
        /// <summary>
        /// Runs from the failed-list audit: process mode, approver and decision date come from
        /// FailedListAudit, and a missing process mode or decision person stops the update with a
        /// validation error.
        /// </summary>
        public virtual void SubmitAuditMethod(RecheckInspBill bill)
        {
            var data = new List<IqcRecheckData>();
            // The whole quantity goes to one side by result: Qty 10 with Qualified gives
            // QualifiedQty 10 and UnQualifiedQty 0, while a null Qty gives 0 on both sides.
            var newModel = new IqcRecheckData
            {
                IqcRecheckNo = bill.ReceiveRecordNo,
                IqcRecheckId = bill.InspLogId ?? throw new ValidationException("报检ID不能为空".L10N()),
                InspectionResult = bill.InspectionResult ?? throw new ValidationException("检验结果不能为空。".L10N()),
                QualifiedQty = bill.InspectionResult == CYVIVO.Common.InspectionResult.Qualified ? bill.Qty.GetValueOrDefault() : decimal.Zero,
                UnQualifiedQty = bill.InspectionResult == CYVIVO.Common.InspectionResult.Unqualified ? bill.Qty.GetValueOrDefault() : decimal.Zero,
                
                QuaInspectionProcess = bill.FailedListAudit.ProcessMode ?? throw new ValidationException("处理方式不能为空。".L10N()),
                AuditById = bill.FailedListAudit.DecisionPensonId ?? throw new ValidationException("审核人不能为空。".L10N()),
                AuditDate = bill.FailedListAudit.DecisionDate
            };
            data.Add(newModel);
            //更新请检状态
            AppRuntime.Service.Resolve<IIqcRecheck>().UpdateIqcRecheck(data);
        }
    }
}

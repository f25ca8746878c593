/*
 * Builds a trace-subsystem snapshot of a sampling inspection bill and reads those snapshots back.
 * SynDataTrace opens a transaction on the data-trace connection and loads the bill by id. It then
 * has CreateDataTraceSamplingInspBill copy the bill's work order, standards, details, sample
 * values and equipment into a DataTraceSamplingInspBill with detail and value rows, and save it.
 * Finally it syncs a finished trace main detail record and commits.
 * SetDataTraceSamplingInspBillDtlValue spreads sample values into fixed columns, and
 * GetDataTraceSamplingInspBill loads the saved snapshots for one trace main data id.
 */
using CYVIVO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Data.Transaction;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.DataTrace.PushMsg.SamplingInspBill;
using CYVIVO.QMS.Common;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.Tech.Processs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.PQC.Configs;
using CYVIVO.Common.Signature;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.Items;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    /// <summary>
    /// A data trace sampling insp bill controller.
    /// </summary>
    public class DataTraceSamplingInspBillController : DomainController
    {
        /// <summary>
        /// 监听生成检验单事件推送给追溯子系统
        /// </summary>
        /// <param name="msg">A message.</param>
        /// <param name="mainData">The main data.</param>
        public virtual void SynDataTrace(SamplingInspBillMsg msg, TraceMainData mainData)
        {
            // The snapshot save and the main-detail sync share this scope, so either both commit
            // at Complete or neither does when an exception escapes.
            using (var scope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                var bill = ((IServiceResolver)AppRuntime.Service).Resolve<SamplingInspBillController>().GetSamplingInspBillById(msg.BillId);
                if (bill == null)
                {
                    // Returning here disposes the scope without Complete, so nothing is written
                    // for an unknown bill id.
                    return;
                }
                //生成追溯
                CreateDataTraceSamplingInspBill(bill, mainData);
                //同步表头
                var mainDtl = new TraceMainDtlMsg
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTraceSamplingInspBill).FullName,
                    IsFinish = false
                };
                // The net effect is that the synced main-detail record is marked finished.
                mainDtl.IsFinish = true;
                (((IServiceResolver)AppRuntime.Service).Resolve<TraceMainDtlController>()).SyncTraceMainDtl(mainDtl);
                // Committed only after the snapshot and the main-detail sync have both succeeded.
                scope.Complete();
            }
        }

        private DataTraceSamplingInspBill CreateDataTraceSamplingInspBill(SamplingInspBill bill, TraceMainData mainData)
        {
            // The work order is used below without null checks, so the rest of the method needs
            // this lookup to return one.
            var wo = (((IServiceResolver)AppRuntime.Service).Resolve<DataTraceBusinessController>()).GetWorkOrderByIdIgnoreFilter(bill.WorkOrderId);
            var itemStandard = Query<CYVIVO.QMS.Standards.ItemInspectionStandard>().Where(p => p.Id == bill.ItemStandardId).FirstOrDefault();
            var categoryStandard = Query<CYVIVO.QMS.Standards.CategoryInspectionStandard>().Where(p => p.Id == bill.CategoryStandardId).FirstOrDefault();
            // View properties are eager-loaded because the detail rows below copy names such as
            // InspectItemName, ProcessCode and ProcessName.
            var dtl = Query<SamplingInspBillDetail>().Where(p => p.SamplingInspBillId == bill.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var wprocess = Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == wo.Id && p.ProcessId == bill.ProcessId).FirstOrDefault();
            decimal samplingQty = 0;
            string inspectionBasis = "";
            // The header's sampling quantity and basis come from the first detail only; with no
            // details they stay 0 and "".
            if (dtl.Count() > 0)
            {
                samplingQty = dtl[0].SamplingQty;
                inspectionBasis = dtl[0].InspectionBasis;
            }
            var data = new DataTraceSamplingInspBill
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = ((IServiceResolver)AppRuntime.Service).Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "过程检验记录表")?.Name ?? "",
                No = bill.No,
                SamplingInspBillId = bill.Id,
                ProcessId = bill.ProcessId,
                SamplingQty = samplingQty,
                InspectionResult = bill.InspectionResult,
                InspectDate = bill.UpdateDate,
                InspectorId = bill.InspectorId,
                ResourceId = wo.ResourceId,
                ResourceName = wo.ResourceName,
                ItemId = wo.ProductId,
                ItemCode = wo.ProductCode,
                ItemName = wo.ProductName,
                ItemModel = wo.Product?.SpecificationModel,
                ProductModelCode = wo.ProductModelCode,
                ProductModelName = wo.ProductModelName,
                ErpWorkOrderNo = wo.ErpWorkOrderNo,
                ErpWorkOrderLineNo = wo.ErpWorkOrderLineNo,
                PlanQty = wo.PlanQty,
                AuditState = DataTraceAuditState.Saved,
                ItemInspectionName = itemStandard?.Name,
                CategoryName = categoryStandard?.Name,
                ItemInspectionVersion = itemStandard?.Version,
                CategoryVersion = categoryStandard?.Version,
                EngVersion = categoryStandard?.EngVersion,
                InspectionBasis = inspectionBasis,
                ProcessIndex = wprocess == null ? 9999: wprocess.Index,
            };
            // The id is generated before any child row is built, because each detail and value row
            // stores data.Id as SamplingBillId.
            data.GenerateId();
            // When the bill has a "提交" signature record, the signer replaces the bill's own
            // InspectorId; otherwise the bill's inspector is kept.
            var sign = Query<SignatureRecord>().Where(p => p.ModelType == typeof(SamplingInspBill).GetQualifiedName() && p.ModelId == bill.Id && p.CommandName == "提交").FirstOrDefault();
            if (sign != null)
            {
                data.InspectorId = sign.SignatureById;
            }
            var dtlIds = dtl.Select(p => p.Id).Distinct().ToList();
            //子表明细
            var valueList = Query<SamplingInspVal>().Where(p => dtlIds.Contains(p.SamplingInspBillDetailId)).ToList(null, null).GroupBy(p => p.SamplingInspBillDetailId).ToDictionary(p => p.Key, s => s.ToList());
            var processIds = dtl.Select(p => p.ProcessId).Distinct().ToList();
            //配置维护工序开关
            var typeNames = new List<string>();
            // EquipTypes holds comma-separated equipment type codes; with no config, typeNames
            // stays empty and the WhereIf filter below is off anyway.
            var config = ConfigService.GetConfig<DataTraceSampEquipConfigValue>(new DataTraceSampEquipConfig(), typeof(SamplingInspBill));
            if(config!= null)
            {
                typeNames = config.EquipTypes.Split(',').ToList();
            }
            // Finds step accounts on non-inspection processes used by the details, for the work
            // order's product model and on equipment of the work order's resource, keyed by
            // process id. When the config is enabled, equipment is also restricted to the
            // configured type codes.
            var steps = Query<StepAccount>().Join<ProcessStepDuration>((a, b)=> a.ProcessStepDurationId == b.Id)
                .Join<ProcessStepDuration, Process>((dur, pro)=> dur.ProcessId == pro.Id)
                .Join<EquipAccount>((c, d)=> c.EquipAccountId == d.Id)
                .Where<Process>((sa, pro)=> pro.Type != ProcessType.检验)
                .Where<ProcessStepDuration>((a, b)=> processIds.Contains(b.ProcessId) && b.ProductModelId == wo.Product.ModelId)
                .Where<EquipAccount>((c, d)=> d.Resource.Code == wo.Resource.Code)
                .WhereIf<EquipAccount>(config!= null && config.IsEnable, (c, d)=> typeNames.Contains(d.EquipModel.EquipType.TypeCode))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()).GroupBy(p => p.ProcessId).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var item in dtl)
            {
                // A detail with no recorded sample values gets no detail row and no value rows.
                if (valueList.TryGetValue(item.Id, out List<SamplingInspVal> vals))
                {
                    var newDtl = new DataTraceSamplingInspBillDtl
                    {
                        SamplingBillId = data.Id,
                        InspectionItem = item.InspectItemName,
                        InspectionResult = item.InspectionResult,
                        CheckTag = item.CheckTag,
                        Comment = item.Remark,
                        InspectionBasis = item.InspectionBasis,
                        ProcessCode = item.ProcessCode,
                        ProcessName = item.ProcessName,
                        SortIndex = item.SortIndex
                    };
                    if (item.ProcessId.HasValue)
                    {
                        // Details whose process has no matching step accounts keep empty equipment
                        // fields.
                        if (steps.TryGetValue(item.ProcessId.Value, out List<StepAccount> stepList))
                        {
                            // Codes and names are de-duplicated separately, so their positions
                            // need not line up; codes E1, E2, E1 become "E1/E2".
                            var equipAccountCodes = stepList.Select(p => p.EquipAccountCode).Distinct().ToList();
                            var equipAccountNames = stepList.Select(p => p.EquipAccountName).Distinct().ToList();
                            newDtl.EquipAccountCode = string.Join("/", equipAccountCodes);
                            newDtl.EquipAccountName = string.Join("/", equipAccountNames);
                        }
                    }
                    // Each recorded value becomes one value row, and SampleCode is its one-based
                    // position, so three values give codes 1, 2 and 3.
                    for (var i = 0; i < vals.Count; i++)
                    {
                        var newValue = new DataTraceSamplingInspBillValue
                        {
                            SamplingBillId = data.Id,
                            SampleCode = (i + 1).ToString(),
                            InspectionItem = item.InspectItemName,
                            CheckTag = item.CheckTag,
                            Comment = item.Remark
                        };
                        // Measurable items store the numeric value and get their result from
                        // MatchInspectValueResult against the detail. Count items store the label
                        // of QuaVal and count as qualified only when QuaVal is Qualified. Other
                        // check tags leave both Value and InspectionResult at their defaults.
                        if (item.CheckTag == CheckTag.Measurable)
                        {
                            newValue.Value = vals[i].CheckValue.ToString();
                            newValue.InspectionResult = ((IServiceResolver)AppRuntime.Service).Resolve<SamplingInspBillController>().MatchInspectValueResult(vals[i].CheckValue, item) ? InspectionResult.Qualified : InspectionResult.Unqualified;
                        }
                        else if (item.CheckTag == CheckTag.Count)
                        {
                            newValue.Value = vals[i].QuaVal.ToLabel();
                            newValue.InspectionResult = vals[i].QuaVal == QualifiedMode.Qualified ? InspectionResult.Qualified : InspectionResult.Unqualified;
                        }
                        // Every sample is kept in ValueList, even past the eighth, which the fixed
                        // detail columns cannot hold.
                        data.ValueList.Add(newValue);
                        //赋值追溯明细项目样值列
                        newDtl = this.SetDataTraceSamplingInspBillDtlValue(newDtl, i + 1, newValue.Value);
                    }
                    // The detail row is added after its sample columns are filled.
                    data.DetailList.Add(newDtl);
                }
            }
            // Saves the header built above, which carries the DetailList and ValueList
            // collections.
            RepositoryFactory.Save(data);
            return data;
        }
        /// <summary>
        /// 赋值追溯明细项目样值列
        /// </summary>
        /// <param name="dtl">The DTL.</param>
        /// <param name="index">One-based index of the sample.</param>
        /// <param name="value">The value.</param>
        /// <returns>A DataTraceSamplingInspBillDtl.</returns>
        private DataTraceSamplingInspBillDtl SetDataTraceSamplingInspBillDtlValue(DataTraceSamplingInspBillDtl dtl, int index, string value)
        {
            // Only sample positions 1 to 8 have a column. With ten samples, Value1 to Value8 are
            // filled and samples 9 and 10 appear only in the value rows.
            switch (index)
            {
                case 1:
                    dtl.Value1 = value;
                    break;
                case 2:
                    dtl.Value2 = value;
                    break;
                case 3:
                    dtl.Value3 = value;
                    break;
                case 4:
                    dtl.Value4 = value;
                    break;
                case 5:
                    dtl.Value5 = value;
                    break;
                case 6:
                    dtl.Value6 = value;
                    break;
                case 7:
                    dtl.Value7 = value;
                    break;
                case 8:
                    dtl.Value8 = value;
                    break;
            }
            // Returns the same instance it was given, with one column set, so the caller's
            // reassignment keeps the same object.
            return dtl;
        }

        public virtual EntityList<DataTraceSamplingInspBill> GetDataTraceSamplingInspBill(double traceMainDataId)
        {
            // Returns every snapshot linked to the trace main data id, with view properties
            // loaded; the list is empty when none exist.
            return Query<DataTraceSamplingInspBill>().Where(p => p.TraceMainDataId == traceMainDataId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

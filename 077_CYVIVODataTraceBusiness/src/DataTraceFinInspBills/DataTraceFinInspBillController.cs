/*
 * Copies a finished-product inspection bill into a trace snapshot and reports whether a work
 * order's qualified inspections cover its planned quantity. SynDataTrace opens a transaction on
 * the DataTrace connection and loads the bill. CreateDataTraceFinInspBill builds a
 * DataTraceFinInspBill header from the bill, its work order and its inspection standard, adds one
 * detail row per sample detail, and saves it. SynDataTrace then marks the trace detail for this
 * entity type as finished and completes the transaction. The two query methods read saved
 * snapshots back with view properties eagerly loaded.
 */
using CYVIVO.QMS.Common;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Common.Catalogs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Signature;
using CYVIVO.Core;
using CYVIVO.Core.WorkOrders;
using CYVIVO.DataAuth;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinInspBill;
using CYVIVO.PQC.Configs;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.Data;
using CYVIVO.QMS.Standards;
using System;
using CYVIVO.Core.Items;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources;

namespace CYVIVO.DataTrace.Business.DataTraceFinInspBills
{
    /// <summary>
    /// Data trace controller for finished-product inspection bills.
    /// </summary>
    public class DataTraceFinInspBillController : DomainController
    {
        public virtual void SynDataTrace(FinInspBillMsg msg, TraceMainData mainData)
        {
            // The bill read, the snapshot save and the detail sync all run inside this one scope,
            // and Complete is the last step.
            using (var transactionScope = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                var bill = AppRuntime.Service.Resolve<FinInspBillController>().GetFinInspBillById(msg.BillId);
                // A missing bill returns before Complete is called, so no snapshot is saved and
                // the detail sync is not recorded.
                if (bill == null)
                {
                    return;
                }

                CreateDataTraceFinInspBill(bill, mainData);
                // This runs only after the snapshot is saved, so the trace detail is flagged
                // finished only when its data has been written in the same scope.
                AppRuntime.Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(new TraceMainDtlMsg() { TraceMainDataId = mainData.Id, EntityType = typeof(DataTraceFinInspBill).FullName, IsFinish = true });
                transactionScope.Complete();
            }
        }

        /// <summary>
        /// Each call creates and saves a new snapshot with a new id, so syncing the same bill twice
        /// stores two headers for the same FinInspBillId.
        /// </summary>
        private DataTraceFinInspBill CreateDataTraceFinInspBill(FinInspBill bill, TraceMainData mainData)
        {
            var wo = AppRuntime.Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(bill.WorkOrderId);
            // The snapshot's DocumentNo is this catalog entry's name, or an empty string if no
            // entry is found.
            var catalog = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "成品检验记录");
            string standardName = string.Empty;
            string engVersion = string.Empty;
            if (bill.CategoryStandardId != null)
            {
                using (DataAuths.LoadAll())
                {
                    var spec = this.Query<CategoryInspectionStandard>().Where(p => p.Id == bill.CategoryStandardId).FirstOrDefault();
                    if (spec != null)
                    {
                        standardName = spec.Name;
                        engVersion = spec.EngVersion;
                    }
                }
            }
            // This lookup runs after the category lookup, so it takes precedence. If a bill has
            // both a category standard named A and an item standard named B, the snapshot gets B
            // and B's EngVersion. If neither standard is found, both fields stay empty.
            if (bill.ItemStandardId != null)
            {
                using (DataAuths.LoadAll())
                {
                    var spec = this.Query<ItemInspectionStandard>().Where(p => p.Id == bill.ItemStandardId).FirstOrDefault();
                    if (spec != null)
                    {
                        standardName = spec.Name;
                        engVersion = spec.EngVersion;
                    }
                }
            }
            // The auditor comes from the configuration for FinInspBill, so every snapshot gets the
            // same AuditorId no matter which bill it copies.
            var auditorConfigValue = ConfigService.GetConfig(new FinInspBillAuditorConfig(), typeof(FinInspBill));
            DataTraceFinInspBill dataTraceFinInspBill = new DataTraceFinInspBill()
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = catalog?.Name ?? "",
                No = bill.No,
                FinInspBillId = bill.Id,
                ProcessId = bill.ProcessId,
                Qty = bill.Qty,
                InspectionResult = bill.InspectionResult,
                InspectDate = bill.UpdateDate,
                InspectorId = bill.InspectorId,
                ResourceId = wo.ResourceId,
                ResourceName = wo.ResourceName,
                ItemId = wo.ProductId,
                ItemCode = wo.ProductCode,
                ItemName = wo.ProductName,
                ProductModelCode = wo.ProductModelCode,
                ProductModelName = wo.ProductModelName,
                ItemModel = wo.Product?.SpecificationModel,
                ErpWorkOrderNo = wo.ErpWorkOrderNo,
                ErpWorkOrderLineNo = wo.ErpWorkOrderLineNo,
                PlanQty = wo.PlanQty,
                DataTraceAuditState = DataTraceAuditState.PendingAudit,
                AuditState = DataTraceAuditState.PendingAudit,
                InspectionStandardName = standardName,
                SampleQty = bill.SampleQty,
                EngVersion = engVersion,
                AuditorId = auditorConfigValue.AuditorId,
            };

            // The id must exist before the detail rows are built, because each detail copies
            // dataTraceFinInspBill.Id as its parent key.
            dataTraceFinInspBill.GenerateId();
            // If someone signed the bill with the command named in the literal, the first matching
            // signer replaces the InspectorId copied from the bill.
            var signatureRecord = this.Query<SignatureRecord>().Where(p => p.ModelType == typeof(FinInspBill).GetQualifiedName() && p.ModelId == bill.Id && p.CommandName == "提交").FirstOrDefault();
            if (signatureRecord != null)
            {
                dataTraceFinInspBill.InspectorId = signatureRecord.SignatureById;
            }

            // Samples are loaded first so that their ids can be used to fetch all sample details
            // in a single query, not one query per sample.
            var dtls = this.Query<FinInspSample>().Where(p => p.FinInspBillId == bill.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var dtlIds = dtls.Select(p => p.Id).Distinct().ToList();
            // A bill with no samples leaves dtlIds empty, and the snapshot is saved with no detail
            // rows.
            foreach (var dtl in this.Query<FinInspSampleDetail>().Where(p => dtlIds.Contains(p.FinInspSampleId)).ToList())
            {
                DataTraceFinInspBillDtl traceInspBillDtl = new DataTraceFinInspBillDtl
                {
                    FinInspBillId = dataTraceFinInspBill.Id,
                    SampleCode = dtl.FinInspSample.Code,
                    InspectionItem = dtl.InspectItemName,
                    InspectionDate = dtl.UpdateDate,
                    CheckValue = dtl.CheckValue,
                    InspectionResult = dtl.InspectionResult,
                    CheckTag = dtl.CheckTag,
                    Comment = dtl.Remark,
                    SampleResult = dtl.FinInspSample.InspectionResult,
                    InspectItemClasses = dtl.InspectItemClasses,
                    TechnicalRequirements = dtl.TechnicalRequirements,
                    InspectionBasis = dtl.InspectionBasis,
                    CheckEquipCodes = dtl.CheckEquipCodes,
                    CheckEquipNames = dtl.CheckEquipNames,
                    SortIndex = dtl.SortIndex
                };
                dataTraceFinInspBill.DetailList.Add(traceInspBillDtl);
            }
            // The header is saved together with its DetailList, inside the caller's transaction.
            RepositoryFactory.Save(dataTraceFinInspBill);

            return dataTraceFinInspBill;
        }

        /// <summary>
        /// Returns every snapshot linked to one trace main record; there can be several, because
        /// each sync adds a new one.
        /// </summary>
        public virtual EntityList<DataTraceFinInspBill> GetDataTraceFinInspBill(double traceMainDataId)
        {
            return this.Query<DataTraceFinInspBill>().Where(p => p.TraceMainDataId == traceMainDataId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Looks up snapshots by their source bill ids; a bill that was synced more than once
        /// appears once per sync.
        /// </summary>
        public virtual EntityList<DataTraceFinInspBill> GetByBillIds(List<double> finInspBillIds)
        {
            return this.Query<DataTraceFinInspBill>().Where(p => finInspBillIds.Contains(p.FinInspBillId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Returns false if the work order is not found. Otherwise it counts only bills that are
        /// both completed and qualified. With PlanQty 100, qualified bills of 60 and 40 sum to 100
        /// and return true, while a single 60 returns false.
        /// </summary>
        public virtual bool IsSyncFinished(double woId)
        {
            using (DataAuths.LoadAll())
            {
                var wo = this.Query<WorkOrder>().Where(p => p.Id == woId).FirstOrDefault();
                if (wo == null)
                {
                    return false;
                }

                var insp = this.Query<FinInspBill>().Where(p => p.WorkOrderId == woId && p.InspectionStatus == InspectionStatus.Completed && p.InspectionResult == InspectionResult.Qualified).ToList().Sum(p => p.Qty);
                var planQty = wo.PlanQty;

                if (insp >= planQty)
                {
                    return true;
                }

                return false;
            }
        }
    }
}

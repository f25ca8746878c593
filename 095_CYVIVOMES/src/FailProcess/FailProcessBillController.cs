using CYVIVO.Context;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ESop.Documents;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Signature;
using CYVIVO.MED.Core.Signature;
using CYVIVO.MES.FailProcess.Configs;
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.MES.FailRecords;
using CYVIVO.Signature;
using ValidationException = CYVIVO.Domain.Validation.ValidationException;

namespace CYVIVO.MES.FailProcess
{
	public class FailProcessBillController : DomainController
	{
        /// <summary>
        /// 加载不合格处置单
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<FailProcessBill> GetFailProcessBills(FailProcessBillCriteria criteria)
        {
            // Each filter below narrows the same query only when its criterion is set, so an empty
            // criteria object returns every bill, paged.
            var query = this.Query<FailProcessBill>();
            query.WhereIf(criteria.No.IsNotEmpty(), p => p.No.Contains(criteria.No));
            // Work order fields are reached through this left join, so bills whose work order is
            // missing still match when no work order filter is given.
            query.LeftJoin<WorkOrder>((b, wo) => b.WorkOrderId == wo.Id);
            if (criteria.WorkOrderNo.IsNotEmpty()) query.Where<WorkOrder>((b, wo) => wo.No.Contains(criteria.WorkOrderNo));
            if (criteria.ErpWorkOrderNo.IsNotEmpty()) query.Where<WorkOrder>((b, wo) => wo.ErpWorkOrderNo.Contains(criteria.ErpWorkOrderNo));
            if (criteria.ErpWorkOrderNumber.IsNotEmpty()) query.Where<WorkOrder>((b, wo) => wo.ErpWorkOrderLineNo.Contains(criteria.ErpWorkOrderNumber));
            // The resource filter adds a second left join from the work order to WipResource and
            // matches the keyword against either name or code.
            if (criteria.Resource.IsNotEmpty()) query.LeftJoin<WorkOrder, CYVIVO.Resources.WipResources.WipResource>((wo, wip) => wo.ResourceId == wip.Id).Where<CYVIVO.Resources.WipResources.WipResource>((b, wip) => wip.Name.Contains(criteria.Resource) || wip.Code.Contains(criteria.Resource));
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.ProcessBillState.HasValue) query.Where(p => p.ProcessBillState == criteria.ProcessBillState);
            // Workshop keyword matches the enterprise joined on the work order's WorkShopId, by
            // code or name.
            if (criteria.WorkShopKey.IsNotEmpty()) query.LeftJoin<WorkOrder, CYVIVO.Resources.Enterprises.Enterprise>((wo, ent) => wo.WorkShopId == ent.Id).Where<CYVIVO.Resources.Enterprises.Enterprise>((b, ent) => ent.Code.Contains(criteria.WorkShopKey) || ent.Name.Contains(criteria.WorkShopKey));
            if (criteria.WorkOrderNo.IsNotEmpty()) query.Where<WorkOrder>((b, wo) => wo.No.Contains(criteria.WorkOrderNo));
            if (criteria.CreateDate != null)
            {
                // Both bounds are inclusive and each is optional, so a range with only BeginValue
                // keeps all bills created from that moment on.
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // Without explicit order info the query keeps the repository's default ordering.
            if (criteria.OrderInfoList.IsNotEmpty()) query.OrderBy(criteria.OrderInfoList);
            // View properties are eager-loaded so the list can show joined display fields without
            // extra lookups per row.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 依照字号生成规则生成不合格处置单单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetFailProcessBillNo()
        {
            // The bill number depends on a number rule configured for FailProcessBill; a missing
            // config, a missing rule id or an id of zero or less all stop creation with a
            // validation error.
            var commonCfg = ConfigService.GetConfig(new NoConfig(), typeof(FailProcessBill));
            if (commonCfg == null || !commonCfg.NumberRuleId.HasValue || commonCfg.NumberRuleId <= 0) throw new ValidationException("未找到不合格处置单据单号生成规则,请检查规则配置".L10N());
            // Only the first generated segment is used as the bill number.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(commonCfg.NumberRuleId.Value).FirstOrDefault();
        }


        /// <summary>
        /// 获取处置单所属工单的BOM物料
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public virtual EntityList<Item> GetWorkOrderBomItems(double billId, PagingInfo pagingInfo, string keyword)
        {
            var bill = RF.GetById<FailProcessBill>(billId);
            // An unknown bill id yields an empty list rather than an error.
            if (bill == null) return new EntityList<Item>();

            // BOM lines of the bill's work order are joined to their items and only items consumed
            // in Bom mode are kept; the keyword, when not blank, matches item code or name.
            var items = this.Query<WorkOrderBom>()
                .LeftJoin<Item>((b, i) => b.ItemId == i.Id)
                .Where<Item>((b, i) => i.ConsumeMode == ConsumeMode.Bom && b.WorkOrderId == bill.WorkOrderId)
                .WhereIf<Item>(!keyword.IsNullOrWhiteSpace(), (b, i) => i.Code.Contains(keyword) || i.Name.Contains(keyword))
                .Select<Item>((b, i) => i)
                .OrderBy(i => i.Id)
                .ToList(pagingInfo);
            var rs = new EntityList<Item>();
            rs.AddRange(items);
            // The total count comes from the paging info when it asked for a count; otherwise it
            // is just the size of this page, for example 20 for a 20-row page even if more rows
            // exist.
            rs.SetTotalCount(pagingInfo != null && pagingInfo.IsNeedCount ? pagingInfo.TotalCount : items.Count);
            return rs;
        }


        /// <summary>
        /// 工单在指定工序的不良记录
        /// </summary>
        public virtual EntityList<FailProcessRecord> GetWoFailProcessRecordByProcessId(double workOrderId, double processId)
        {
            // Records are matched through their bill's work order, so every bill of that work
            // order contributes lines for the given process.
            return this.Query<FailProcessRecord>().Where(p => p.FailProcessBill.WorkOrderId == workOrderId && p.ProcessId == processId).ToList();
        }

        /// <summary>
        /// 所有记录行审核通过
        /// </summary>
        /// <returns></returns>
        public virtual bool IsAllRecordAudit(double billId)
        {
            var records = this.Query<FailProcessRecord>().Where(p => p.FailProcessBillId == billId).ToList();
            // All returns true for an empty list, so a bill with no record lines counts as fully
            // audited.
            return records.All(p => p.ProcessAuditState == ProcessAuditState.Audited);
        }

        /// <summary>
        /// 如果所有行都已经处置，单据状态改成处置单关闭
        /// </summary>
        /// <returns></returns>
        public virtual void TryToFinishBill(double billId)
        {
            var bill = RF.GetById<FailProcessBill>(billId);
            // Lines with no ProcessState are treated through GetValueOrDefault, and a bill with no
            // lines also satisfies All and is closed.
            if (bill.RecordList.All(p => p.ProcessState.GetValueOrDefault() == ProcessAuditState.Audited))
            {
                bill.ProcessBillState = ProcessBillState.Done;
                RepositoryFactory.Save(bill);
            }
        }


        /// <summary>
        /// 创建报废不合格处置单
        /// </summary>
        /// <returns></returns>
        public virtual void CreateFailProcessBill(WorkOrder workOrder, int qty, double? processId,
            List<ProcessEquipParamViewModel> paramList)
        {
            // The first bill found for the work order is reused whatever its state, so repeated
            // calls keep adding lines to one bill.
            var failBill = this.Query<FailProcessBill>().Where(p => p.WorkOrderId == workOrder.Id)
                .FirstOrDefault();
            // Only parameters flagged as poor produce lines; each entry in their FailList becomes
            // one record.
            var failParamList = paramList.Where(p => p.IsPoor).ToList();
            var failProcessRecordList = new EntityList<FailProcessRecord>();
            // Record dates use the database clock, read once, so all lines from one call share the
            // same timestamp.
            var date = RF.Find<FailProcessBill>().GetDbTime();
            if (failBill == null)
            {
                // A new bill gets an id and a number from the number rule and is saved first, so
                // the lines saved below can point to its id.
                failBill = new FailProcessBill();
                failBill.GenerateId();
                failBill.WorkOrderId = workOrder.Id;
                failBill.ItemId = workOrder.ProductId;
                failBill.No = GetFailProcessBillNo();
                failBill.ProcessBillState = ProcessBillState.Todo;
                RepositoryFactory.Save(failBill);
            }

            foreach (var equipParamModel in failParamList)
            {
                foreach (var failModel in equipParamModel.FailList)
                {
                    // For example, two poor parameters with two and one fail entries give three
                    // records, all waiting for audit and submitted by the current user.
                    var model = new FailProcessRecord();
                    model.GenerateId();
                    model.SumbitorId = AppRuntime.IdentityId;
                    model.ProcessAuditState = ProcessAuditState.ToAudit;
                    model.FailProcessBillId = failBill.Id;
                    model.ItemId = failModel.ItemId;
                    model.Date = date;
                    // A null PoorQty becomes 0; RemainQty starts equal to FailQty, so nothing is
                    // handled yet.
                    model.FailQty = failModel.PoorQty.GetValueOrDefault();
                    model.RemainQty = failModel.PoorQty.GetValueOrDefault();
                    model.ProductBatch = failModel.ProductBatch?.ProductBatch;
                    model.FailReason = failModel.FailReason;
                    model.Description = failModel.PoorDesc;
                    model.ProcessId = processId;

                    failProcessRecordList.Add(model);
                }
            }

            // 先更改单据状态为Todo，保存不合格处置记录
            if (failBill.ProcessBillState == ProcessBillState.Done)
            {
                // 关闭状态的处置单没有行数据
                failBill.ProcessBillState = ProcessBillState.Todo;
                RepositoryFactory.Save(failBill);
            }

            // All new lines are saved together.
            RepositoryFactory.Save(failProcessRecordList);
        }


        /// <summary>
        /// 按不良记录创建报废不合格处置单：记录按工单分组，各记入该工单的处置单（同上）
        /// </summary>
        public virtual void CreateFailProcessBill(EntityList<FailRecordViewModel> records)
        {
            // Records are grouped by work order so each work order's lines go to that work order's
            // single bill in one call.
            foreach (var group in records.GroupBy(p => p.WorkOrderId))
            {
                // One synthetic poor parameter per group carries all of the group's records as
                // fail entries, which matches the filter in the overload above.
                var param = new ProcessEquipParamViewModel { IsPoor = true };
                foreach (var record in group)
                {
                    param.FailList.Add(new ProcessEquipParamFailViewModel
                    {
                        ItemId = record.ItemId,
                        ProductBatch = record.ProductBatch,
                        PoorQty = record.PoorQty,
                        PoorDesc = record.PoorDesc,
                        FailReason = record.FailReason
                    });
                }
                // No process id is known here, so the created lines carry a null ProcessId.
                CreateFailProcessBill(GetById<WorkOrder>(group.Key), group.Sum(p => p.PoorQty.GetValueOrDefault()), null,
                    new List<ProcessEquipParamViewModel> { param });
            }
        }

        /// <summary>
        /// 获取仓库标签
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="itemId"></param>
        /// <param name="keyword"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ItemLabel> GetItemLabels(double billId, double? itemId, string keyword, PagingInfo pagingInfo)
        {
            var query = this.Query<ItemLabel>();
            // Labels are linked to the bill through the shared work order id, so only labels of
            // the bill's work order are returned.
            query.Join<FailProcessBill>((l, f) => l.WorkOrderId == f.WorkOrderId)
                .Where<FailProcessBill>((l, f) => f.Id == billId);
            query.WhereIf(itemId.HasValue, p => p.ItemId == itemId);
            // The keyword matches either the ASN number or the label text.
            query.WhereIf(keyword.IsNotEmpty(), p => p.AsnNo.Contains(keyword) || p.Label.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取不合格率
        /// </summary>
        /// <param name="recordId"></param>
        /// <param name="failHandleQty"></param>
        /// <returns></returns>
        public virtual double? CalFailRate(double recordId, int failHandleQty)
        {
            // The record's product batch and item pick the receipt quantity that serves as the
            // denominator.
            var r = RF.GetById<FailProcessRecord>(recordId);
            if (r == null) throw new ValidationException("不合格处置记录不存在。".L10N());
            var asnQty = AppRuntime.Service.Resolve<IReceipt>().GetAsnSumActualQty(r.ProductBatch, r.ItemId);
            // A missing or zero receipt quantity returns null instead of dividing by zero.
            if (asnQty.GetValueOrDefault() == 0) return null;
            // The cast makes this a floating-point division: 5 handled out of 200 received gives
            // 0.025.
            return failHandleQty / (double)asnQty.Value;
        }

        /// <summary>
        /// 获取不合格处置单签名处理配置
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual FailProcessBillNeedSignConfigValue GetFailProcessBillNeedSignConfig()
        {
            // This config says whether auditor and operator signatures must be verified; without
            // it the signature flow fails with a validation error.
            var commonCfg = ConfigService.GetConfig(new FailProcessBillNeedSignConfig(), typeof(FailProcessBill));
            if (commonCfg == null) throw new ValidationException("未找到不合格处置单【签名是否校验密码配置项】，请检查规则配置".L10N());
            return commonCfg;
        }
        
        /// <summary>
        /// 根据模块操作判断是否允许签名、是否需要创建签名
        /// </summary>
        /// <returns></returns>
        public virtual void FailProcessRecordCreateSign(EntityList<FailProcessRecord> records, string commandName,string commmandClass, int type)
        {
            // The permission check is keyed by record type, parent bill type, command name and the
            // web platform; when it says no signature is needed, nothing is written.
            var data = new SignatureData
            {
                EntityType = typeof(FailProcessRecord).FullName,
                ParentType = typeof(FailProcessBill).FullName,
                CommandName = commandName,
                Platform = (int)CYVIVO.Common.Platform.Platform.Web
            };
            var flag = AppRuntime.Service.Resolve<SignCmdPermissionController>().CheckIsNeedToSign(data);
            if (flag)
            {
                var commonModule = typeof(FailProcessRecord).GetQualifiedName();
                var signatureRecords = new EntityList<SignatureRecord>();
                foreach (var r in records)
                {
                    // Each record line gets its own signature entry, signed by the current
                    // identity by default and tied to the request through the trace id.
                    var record = new SignatureRecord
                    {
                        TraceId = LogContext.TraceId,
                        OperatorById = AppRuntime.IdentityId,
                        SignatureById = AppRuntime.IdentityId,
                        SignatureTime = DateTime.Now,
                        ModelType = commonModule,
                        ModelName = "不合格处置记录",
                        ModelId = r.Id,
                        SignatureType = "默认",
                        CommandName = commandName,
                        CommandClass = commmandClass,
                        ModuleKey = commonModule,
                        ScopeKey = commonModule,
                        TableName = "MES_FAIL_PRO_REC"
                    };
                    //0、审核人签名  1、录入人签名
                    if ((type == 0 && GetFailProcessBillNeedSignConfig().AuditerNeedSign) || (type == 1 && GetFailProcessBillNeedSignConfig().OperatorNeedSign))
                    {
                        // When the flag is on, the signer becomes the employee whose full name
                        // matches the signing name in the log context.
                        record.SignatureById = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeByFullName(LogContext.SignatureBy).Id;
                    }
                    signatureRecords.Add(record);
                }

                // Signature entries are saved together after all records are processed.
                RepositoryFactory.Save(signatureRecords);
            }
        }
	
        /// <summary>
        /// 校验当前工单下是否存在其他不合格处置单
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual bool ValidateSameWoFailProcessBill(FailProcessBill bill)
        {
            // True when some other bill with a different id exists for the same work order.
            var flag = this.Query<FailProcessBill>()
                .Where(s => s.WorkOrderId == bill.WorkOrderId && s.Id != bill.Id).Count() > 0;
            return flag;
        }

        /// <summary>
        /// 校验当前工单下是否存在未结单的不合格处置单
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual bool ValidateWoTodoFailProcessBill(double woId)
        {
            var flag = this.Query<FailProcessBill>()
                .Where(s => s.WorkOrderId == woId && s.ProcessBillState == ProcessBillState.Todo).Count() > 0;
            return flag;
        }

        public virtual EntityList<FailProcessProductBatchViewModel> GetFailProcessProductBatchViewModel(double itemId, string woNo,string keyword)
        {
            // Rows for the item and work order number are loaded, then grouped by product batch,
            // keeping the first row of each batch, so each batch appears once.
            var dic = this.Query<FailProcessProductBatchViewModel>()
                .Where(p => p.ItemId == itemId && p.WorkOrderNo == woNo)
                .WhereIf(keyword.IsNotEmpty(),p=>p.ProductBatch.Contains(keyword))
                .ToList()
                .GroupBy(p => p.ProductBatch)
                .ToDictionary(p => p.Key, s => s.FirstOrDefault());
            var retList = new EntityList<FailProcessProductBatchViewModel>();
            foreach (var keyValuePair in dic)
            {
                retList.Add(keyValuePair.Value);
            }

            return retList;
        }
	}
}

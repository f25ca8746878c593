/*
 * Builds and maintains production flow card trace data: one card per trace main record, with
 * detail rows derived from report records, process step setup, step equipment accounts and
 * equipment parameters. SynDataTrace creates or refreshes the card and builds details in one of
 * two ways: per report record from its parameters, or per dispatch task from all its unsent
 * reports. It appends catch-up rows when the final task is fully reported, saves everything in one
 * transaction, then promotes some details to Check. ReviewDataTrace and FinishDataTrace later move
 * details and the card from Report to Check to Audit. Report records used for details are flagged
 * IsSendDt, which the per-task queries filter on.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.Business.ProductFlowCards.Enums;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.TraceMainDtls;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ESop.Documents;
using CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
	/// <summary>
	/// 生产流转卡域控制器
	/// </summary>
	public class DataTraceProdFlowCardController : DomainController
	{

        /// <summary>
        /// Returns false only when no work order with this id is in the Finished state. Otherwise
        /// it returns true, after first promoting any Report-status details of the trace record's
        /// card.
        /// </summary>
        public virtual bool IsSyncFinished(double woId, double traceMainDataId)
        {
            // Matching on both id and Finished state means an unfinished or unknown work order
            // yields null here.
            var wo = this.Query<WorkOrder>().Where(p => p.State == WorkOrderState.Finished && p.Id == woId).FirstOrDefault();
            if (wo == null)
            {
                return false;
            }
            // With no card there is nothing to promote, and the sync still counts as finished.
            var flowCard = this.Query<DataTraceProdFlowCard>().Where(p => p.TraceMainDataId == traceMainDataId).FirstOrDefault();
            if (flowCard == null)
            {
                return true;
            }
            // This runs only when a card exists for the trace record. It runs outside any transaction
            // scope of this method.
            DB.Update<DataTraceProdFlowCardDetail>()
                .Set(p => p.ReviewStatus, ReviewStatus.Check)
                .Where(p => p.ReviewStatus == ReviewStatus.Report && p.DataTraceProdFlowCardId == flowCard.Id)
                .Execute();
            return true; ;
        }
        /// <summary>
        /// 生产流转卡追溯
        /// </summary>
        public virtual void SynDataTrace(ProdFlowCardMsg msg, TraceMainData mainData)
        {

            // The card lookup, duplicate check, saves and main-detail sync share one transaction
            // on the data-trace connection. The early return at the duplicate check leaves before
            // Complete is called.
            using (var t = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                var flowCard = this.Query<DataTraceProdFlowCard>().Where(p => p.TraceMainDataId == mainData.Id).FirstOrDefault();

                // Loads every detail already attached to this trace record's card, through the
                // join on card id, so a report record that was already processed can be
                // recognised.
                var existDtls = this.Query<DataTraceProdFlowCardDetail>()
                    .Join<DataTraceProdFlowCard>((d, c) => d.DataTraceProdFlowCardId == c.Id)
                    .Where<DataTraceProdFlowCard>((p, c) => c.TraceMainDataId == mainData.Id)
                    .ToList();
                // A message whose ReportRecordId already appears on any detail of the card is
                // ignored, so a repeated message adds no duplicate rows.
                if (existDtls.Any(p => p.ReportRecordId == msg.ReportRecordId))
                {
                    return;
                }

                if (flowCard == null)
                {
                    // The first message for a trace record creates the card header from the work
                    // order. The card is saved before any detail is built, because each detail
                    // copies flowCard.Id.
                    flowCard = CreateDataTraceProdFlowCard(msg, mainData);
                    RepositoryFactory.Save(flowCard);
                }
                else
                {
                    // For an existing card only FinishDate is refreshed, from the work order's
                    // actual finish date; the other header fields keep the values set at creation.
                    var wo = Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
                    flowCard.FinishDate = wo.ActuFinishDate;
                    RepositoryFactory.Save(flowCard);
                }

                var dtls = new EntityList<DataTraceProdFlowCardDetail>();
                // IsSingleReport takes the per-dispatch-task path over the task's unsent report
                // records. Otherwise details come from the equipment parameters of the one report
                // record named in the message.
                if (msg.IsSingleReport)
                {
                    dtls = SingleCreateDataTraceProdFlowCardDetail(flowCard, msg, false);
                }
                else
                {
                    dtls = CreateDataTraceProdFlowCardDetail(flowCard, msg);
                }
                // Adds rows for the work order's other reported but unsent dispatch tasks when the
                // message's task is the final process and fully reported; this list is often
                // empty.
                dtls.AddRange(LastTaskRepairFlowDetail(flowCard, msg));
                RepositoryFactory.Save(dtls);

                TraceMainDtlMsg mainDtlMsg = new TraceMainDtlMsg
                {
                    TraceMainDataId = mainData.Id,
                    EntityType = typeof(DataTraceProdFlowCard).FullName,
                    IsFinish = false
                };
                // Marks the card as still open in the trace main detail (IsFinish false);
                // FinishDataTrace later sends IsFinish true for the same entity type.
                Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(mainDtlMsg);
                t.Complete();
                // Runs after Complete but still inside the using block, and applies its own direct
                // database updates to the details just saved.
                YZDUpdateDetailReview(dtls, msg);
            }
        }

        /// <summary>
        /// Catch-up step: when the message's dispatch task is the end process and its reported
        /// quantity has reached the dispatched quantity, it takes every reported, unsent report
        /// record of the work order and groups them by dispatch task. Each group goes through
        /// SingleCreateDataTraceProdFlowCardDetail with a message holding only the task and work
        /// order ids. Example: DispatchQty 100 and ReportQty 100 on an end process triggers it;
        /// ReportQty 99 returns an empty list.
        /// </summary>
        private EntityList<DataTraceProdFlowCardDetail> LastTaskRepairFlowDetail(DataTraceProdFlowCard flowCard, ProdFlowCardMsg record)
        {
            var dispatch = record.DispatchTaskId.GetById<DispatchTask>();
            EntityList<DataTraceProdFlowCardDetail> dtls = new ();
            if (dispatch.EndProcess==true && dispatch.ReportQty >= dispatch.DispatchQty)
            {
                this.Query<ReportRecord>().Where(p => p.WorkOrderId == record.WorkOrderId && p.IsReport == true 
                && p.IsSendDt==false)
                   .ToList(new EagerLoadOptions().LoadWithViewProperty())
                    .GroupBy(p => p.DispatchTaskId)
                    .ToDictionary(p => p.Key, s => s.ToList()).ForEach(p =>
                    {
                        ProdFlowCardMsg singleRecord = new ProdFlowCardMsg
                        {
                            DispatchTaskId = p.Key,
                            WorkOrderId = record.WorkOrderId,
                        };
                       dtls.AddRange(SingleCreateDataTraceProdFlowCardDetail(flowCard, singleRecord, false));
                    });
            }
            return dtls;
        }


        /// <summary>
        /// Creates one detail per equipment parameter recorded against the message's report record,
        /// grouped by process step name and then by equipment account. Quantities, remark and
        /// operator come from the message, and the rows start in Report status. The report record
        /// is flagged as sent afterwards.
        /// </summary>
        private EntityList<DataTraceProdFlowCardDetail> CreateDataTraceProdFlowCardDetail(DataTraceProdFlowCard flowCard, ProdFlowCardMsg record)
        {
            var saveDtls = new EntityList<DataTraceProdFlowCardDetail>();
            var equipParmList = this.Query<ProcessEquipParam>().Where(p => p.ReportRecordId == record.ReportRecordId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // With no parameters it falls back to the single-record path with isAppointRecord
            // true, which builds rows from the process step setup for this report record only and
            // starts them in Check.
            if (equipParmList.Count() <= 0)
            {
                return SingleCreateDataTraceProdFlowCardDetail(flowCard, record, true);
            }

            equipParmList.GroupBy(p => p.ProcessStepName).ToDictionary(p => p.Key, s => s.ToList()).ForEach(p =>
            {
                // Reset for each process step name, so the defect quantity lands on the first
                // detail of each step group only; all other rows keep 0.
                var isSetDefectQty = false;
                p.Value.GroupBy(s => s.EquipAccountId).ToDictionary(p => p.Key, s => s.ToList()).ForEach(q =>
                {
                    // Equipment code, name and step index come from the first parameter of each
                    // equipment group and are shared by every row of that group.
                    var account = q.Value.First();
                    q.Value.ForEach(v =>
                    {

                        DataTraceProdFlowCardDetail dtl = new DataTraceProdFlowCardDetail
                        {
                            DataTraceProdFlowCardId = flowCard.Id,
                            ProcessStepName = p.Key,//工步
                            ProcessName = record.ProcessName,
                            ReportQty = record.ReportQty,
                            OkQty = record.OkQty,
                            NgQty = record.NgQty,
                            DefectQty = 0m,
                            TemperatureSetting = "",
                            Remark = record.Remark,
                            ReportRecordId = record.ReportRecordId,
                            ReviewStatus = ReviewStatus.Report,
                            DispatchTaskId = record.DispatchTaskId,
                            EquipmentCode = account.EquipAccountCode,
                            EquipmentName = account.EquipAccountName,
                            StepIndex = account.DurationIndex ?? 1
                        };
                        // SortIndex offsets the step index by 100000, so step 3 gives 100003; a
                        // missing DurationIndex counts as step 1 and gives 100001.
                        dtl.SortIndex = dtl.StepIndex + 100000;
                        if (!isSetDefectQty)
                        {
                            // PoorQty is read from the first parameter of the whole step group,
                            // not from the current equipment group.
                            dtl.DefectQty = p.Value.First().PoorQty;
                            isSetDefectQty = true;
                        }
                        dtl.ProcessOperatorId = record.PrincipalId;
                        // Parameter code, name, value and unit are copied only for rows tied to an
                        // equipment model parameter; other rows carry step and equipment data
                        // without parameter values.
                        if (v.EquipModelParamId.HasValue)
                        {
                            dtl.ParamCode = v.ParamCode;
                            dtl.ParamName = v.ParamName;
                            dtl.Val = v.Val;
                            dtl.UnitCode = v.UnitCode;
                            dtl.UnitName = v.UnitName;
                        }
                        saveDtls.Add(dtl);
                    });
                });
            });

            // Flags the report record as sent, so the per-dispatch-task queries, which require
            // IsSendDt false, do not turn it into details again.
            DB.Update<ReportRecord>().Set(p=>p.IsSendDt,true).Where(p=>p.Id==record.ReportRecordId).Execute();
            return saveDtls;

        }

        /// <summary>
        /// Builds an unsaved card header from the work order, read without filters. The catalog
        /// entry name and the product's SOP document code fall back to empty strings when their
        /// lookups return null, and the status starts at Create.
        /// </summary>
        private DataTraceProdFlowCard CreateDataTraceProdFlowCard(ProdFlowCardMsg record, TraceMainData mainData)
        {
            var wo = (Service.Resolve<DataTraceBusinessController>()).GetWorkOrderByIdIgnoreFilter(record.WorkOrderId);

            DataTraceProdFlowCard flowCard = new DataTraceProdFlowCard
            {
                TraceMainDataId = mainData.Id,
                DocumentNo = Service.Resolve<CatalogController>().GetCatalog("EAPPROVAL_DOCUMENT", "生产流转卡")?.Name ?? "",
                WorkOrderId = record.WorkOrderId,
                ProdOrderNo = wo.ErpWorkOrderNo,
                ProOrderLineNo = wo.ErpWorkOrderLineNo,
                ProductDepartment = wo.ResourceName,
                ProductCode = wo.ProductCode,
                ProductName = wo.ProductName,
                ProductModelCode = wo.ProductModelCode,
                ProductModelName = wo.ProductModelName,
                ProductSpecificationModel = wo.Product.SpecificationModel,
                SopDocumentNo = Service.Resolve<DocumentCollectionController>().GetDocumentByItemId(wo.ProductId)?.Code ?? "",
                ProductQty = wo.PlanQty,
                BeginDate = wo.ActuStartDate,
                FinishDate = wo.ActuFinishDate,
                ReviewStatus = ReviewStatus.Create
               
            };
            return flowCard;
        }

        /// <summary>
        /// 根据主数据ID获取生产流转卡
        /// </summary>
        /// <returns></returns>
        public virtual DataTraceProdFlowCard GetDataTraceProdFlowCardByTraceId(double mainTraecId)
        {
            // Returns the card of a trace main record with its view properties loaded, or null
            // when none exists.
            var dataTraceShipCard = this.Query<DataTraceProdFlowCard>().Where(p => p.TraceMainDataId == mainTraecId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return dataTraceShipCard;
        }

        /// <summary>
        /// For each group of details that share a report record, loads that record with its work
        /// order, station and process. When the process segment has the specific name, those
        /// details are set to Check with a rechecker from GetYZDRecheckerId. UpdateDate becomes the
        /// first detail's value plus five minutes, so 10:00 becomes 10:05. The list it was given is
        /// returned unchanged.
        /// </summary>
        private EntityList<DataTraceProdFlowCardDetail> YZDUpdateDetailReview(EntityList<DataTraceProdFlowCardDetail> dtls,ProdFlowCardMsg record)
        {
            dtls.GroupBy(p => p.ReportRecordId).ToDictionary(p => p.Key, s => s.ToList()).ForEach(p =>
            {
                    var reportRecord = p.Value.FirstOrDefault()?.ReportRecordId.GetById<ReportRecord>(
                new EagerLoadOptions().LoadWith(ReportRecord.WorkOrderProperty)
                .LoadWith(ReportRecord.StationProperty)
                .LoadWith(ReportRecord.ProcessProperty)
                .LoadWithViewProperty());
                if (reportRecord != null)
                {
                    // Null-conditional access means a record with no process or no segment leaves
                    // its details untouched.
                    if (reportRecord.Process?.Segment?.Name== "预装段")
                    {
                            double recheckerId = GetYZDRecheckerId(reportRecord);
                        var updateDate = p.Value.FirstOrDefault().UpdateDate.AddMinutes(5);
                        // Updates go straight to the database by detail id, covering only the
                        // details of this report record group.
                        var dtlIds=p.Value.Select(p=>p.Id).ToList();
                        DB.Update<DataTraceProdFlowCardDetail>().Set(p => p.UpdateDate, updateDate)
                                .Set(p => p.RecheckerId, recheckerId)
                                .Set(p => p.ReviewStatus, ReviewStatus.Check)
                                .Where(p=> dtlIds.Contains(p.Id))
                                .Execute();
                    }
                }
            });
            return dtls;
        }


        /// <summary>
        /// Picks a rechecker employee id in order. First, for a preload work order resource, it
        /// takes the director of the WIP resource whose code matches the station resource's recheck
        /// enterprise. Next comes the station resource's director when positive, then an employee
        /// found by a fixed name. The result is 0 when none of these yields an id.
        /// </summary>
        private double GetYZDRecheckerId(ReportRecord reportRecord)
        {
            double result=0;
            var reportResource = reportRecord.Station.Resource;
            var workOrder = Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(reportRecord.WorkOrderId);
            var isPreload= workOrder.Resource?.IsPreload ;
            // A null Resource or null IsPreload makes this comparison false, so the recheck
            // enterprise route is skipped.
            if (isPreload==true)
            {
                var enterprise = this.Query<Enterprise>().Where(p => p.Id == reportResource.RecheckEnterpriseId)
               .FirstOrDefault();
                if (enterprise != null)
                {
                    // Enterprise and WIP resource are linked by equal Code, the same link the step
                    // account joins use.
                    var res = this.Query<WipResource>().Where(p => p.Code == enterprise.Code)
                   .FirstOrDefault();
                    if (res != null)
                    {
                        // A WIP resource without a director gives 0, which sends the search on to
                        // the station resource below.
                        result = res.DirectorId ?? 0;
                    }
                }
               
            }
            // Fallback when the preload route found nothing or produced an id of 0 or less.
            if (result <= 0)
            {
                if (reportResource.DirectorId.HasValue)
                {
                    if (reportResource.DirectorId.Value > 0)
                    {
                        result = reportResource.DirectorId.Value;

                    }
                    else
                    {
                        // A director id of 0 or less falls back to the employee with the fixed
                        // name; if no employee matches, result stays 0.
                        var findE = this.Query<Employee>().Where(p => p.Name == "王建国").FirstOrDefault();
                        if (findE != null)
                        {
                            result = findE.Id;
                        }
                    }
                }
                else
                {
                    // The same fixed-name lookup applies when the station resource has no director
                    // at all.
                    var findE = this.Query<Employee>().Where(p => p.Name == "王建国").FirstOrDefault();
                    if (findE != null)
                    {
                        result = findE.Id;
                    }
                }
            }
           
            return result;
        }
        /// <summary>
        /// 复核生产流转卡
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="mainData"></param>
        public virtual void ReviewDataTrace(ProdFlowCardReviewMsg msg, TraceMainData mainData)
        {
            // Review only acts on a card that already exists for the trace record; without one the
            // message is dropped before any transaction starts.
            var flowCard = this.Query<DataTraceProdFlowCard>().Where(p => p.TraceMainDataId == mainData.Id).FirstOrDefault();
            if (flowCard == null)
            {
                return;
            }
            using (var t = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                // Messages flagged IsYZD change nothing here, and the transaction just completes.
                if (!msg.IsYZD)
                {
                    // Targets details still in Report status whose dispatch task comes earlier in
                    // Seq than the reviewing task. For example, reviewing at Seq 30 covers rows
                    // from tasks with Seq 10 and 20.
                    var task = msg.DispatchTaskId.GetById<DispatchTask>();
                    var oldDtls = this.Query<DataTraceProdFlowCardDetail>()
                                 .Where(p => p.DispatchTask.Seq < task.Seq
                                 && p.ReviewStatus == ReviewStatus.Report
                                 && p.DataTraceProdFlowCardId == flowCard.Id).ToList();

                    // Rows operated by someone other than the reviewer get the reviewer as
                    // rechecker. Rows the reviewer operated are left for the end-process branch,
                    // which keeps operator and rechecker distinct.
                    List<double> updateDtlIds = oldDtls.Where(p => p.ProcessOperatorId != msg.EmployeeId).Select(p => p.Id).ToList();
                    if (updateDtlIds.Any())
                    {
                        DB.Update<DataTraceProdFlowCardDetail>()
                    .Set(p => p.RecheckerId, msg.EmployeeId)
                    .Set(p => p.ReviewStatus, ReviewStatus.Check)
                    .Where(p => updateDtlIds.Contains(p.Id))
                    .Execute();
                    }

                    // At the end process, the reviewer's own earlier rows are also set to Check,
                    // with the task resource's director as rechecker.
                    if (task.EndProcess == true)
                    {
                        var sameDtlIds = oldDtls.Where(p => p.ProcessOperatorId == msg.EmployeeId).Select(p => p.Id).ToList();
                        if (sameDtlIds.Any())
                        {
                            var oldDtl = task.Resource.DirectorId;
                            // If that director is the reviewer, the operator of the newest detail
                            // on this card by someone else is used instead; this is null when no
                            // such detail exists.
                            if (oldDtl == msg.EmployeeId)
                            {
                                oldDtl = this.Query<DataTraceProdFlowCardDetail>()
                                     .Where(p => p.DataTraceProdFlowCardId == flowCard.Id 
                                     && p.ProcessOperatorId != msg.EmployeeId)
                                     .OrderByDescending(p=>p.CreateDate)
                                     .FirstOrDefault()
                                     ?.ProcessOperatorId;
                            }
                            DB.Update<DataTraceProdFlowCardDetail>()
                      .Set(p => p.RecheckerId, oldDtl)
                      .Set(p => p.ReviewStatus, ReviewStatus.Check)
                      .Where(p => sameDtlIds.Contains(p.Id))
                      .Execute();
                        }
                    }
                }
                   

                t.Complete();
            }

        }
       




        /// <summary>
        /// Audits the first card found for the work order id and sets every detail of that card to
        /// Audit. It then reports the trace main detail as finished, all within one transaction.
        /// </summary>
        public virtual void FinishDataTrace(ProdFlowCardFinishMsg msg)
        {
            var flowCard = this.Query<DataTraceProdFlowCard>().Where(p =>p.WorkOrderId==msg.WorkOrderId).FirstOrDefault();
            if (flowCard == null)
            {
                return;
            }
            var wo= this.Query<WorkOrder>().Where(p => p.Id == msg.WorkOrderId).FirstOrDefault();
            using (var t = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                // Only a call that finds no product manager records the employee and the local
                // time from DateTime.Now as the audit.
                if (flowCard.ProductManager == null)
                {
                    flowCard.ProductManagerId = msg.EmployeeId;
                    flowCard.ProductAuditDate = DateTime.Now;
                   
                }
                // A Finished work order gives the card full Audit. Any other state gives
                // PartAudit, which a later call after completion can raise to Audit.
                if (wo.State == WorkOrderState.Finished)
                {
                    flowCard.ReviewStatus = ReviewStatus.Audit;
                }
                else
                {
                    flowCard.ReviewStatus = ReviewStatus.PartAudit;
                }
                RepositoryFactory.Save(flowCard);
                // Every detail of the card moves to Audit, whether it was in Report or Check
                // before.
                DB.Update<DataTraceProdFlowCardDetail>()
                     .Set(p => p.ReviewStatus, ReviewStatus.Audit)
                     .Where(p => p.DataTraceProdFlowCardId == flowCard.Id)
                     .Execute();
               

                TraceMainDtlMsg mainDtlMsg = new TraceMainDtlMsg
                {
                    TraceMainDataId = flowCard.TraceMainDataId,
                    EntityType = typeof(DataTraceProdFlowCard).FullName,
                    IsFinish = true
                };
                Service.Resolve<TraceMainDtlController>().SyncTraceMainDtl(mainDtlMsg);
                t.Complete();
            }
            
        }
        /// <summary>
        /// 单站抛转
        /// </summary>
        /// <returns></returns>
        private EntityList<DataTraceProdFlowCardDetail> SingleCreateDataTraceProdFlowCardDetail(DataTraceProdFlowCard flowCard, ProdFlowCardMsg record, bool isAppointRecord)
        {
            // Single-station build. It creates rows for each operator's report records across each
            // configured process step, split by the step's equipment accounts. It then flags all
            // records used as sent.
            var saveDtls = new EntityList<DataTraceProdFlowCardDetail>();
            var dispatchTask = record.DispatchTaskId.GetById<DispatchTask>();
            // With isAppointRecord only the named report record is used; otherwise all reported,
            // not yet sent records of the message's dispatch task are taken.
            var reportRecords = this.Query<ReportRecord>().WhereIf(isAppointRecord, p => p.Id == record.ReportRecordId)
                .WhereIf(!isAppointRecord, p => p.DispatchTaskId == record.DispatchTaskId && p.IsReport == true && p.IsSendDt == false)
                 .ToList(new EagerLoadOptions().LoadWithViewProperty());
            // With no records it returns an empty list and flags nothing.
            if (reportRecords.Count() <= 0)
            {
                return saveDtls;
            }
            var wo = Service.Resolve<DataTraceBusinessController>().GetWorkOrderByIdIgnoreFilter(record.WorkOrderId);
            //正式节点
            var processSteps = this.Query<ProcessStepDuration>().Where(
               p => p.ProductModelId == wo.Product.ModelId && p.ProcessId == dispatchTask.ProcessId)
               .ToList(new EagerLoadOptions().LoadWithViewProperty());

            var processStepIds = processSteps.Select(p => p.Id).ToList();
            EntityList<StepAccount> stepAccountList = new();
            // For the specific segment name, step accounts are filtered by the joined preload
            // flag. For other segments they are filtered by the station resource of the first
            // report record.
            if (dispatchTask.Process.Segment.Name == "预装段")
            {
                stepAccountList = this.Query<StepAccount>()
                     .Join<EquipAccount>((e, f) => e.EquipAccountId == f.Id)
                     .LeftJoin<EquipAccount, Enterprise>((g, h) => g.ResourceId == h.Id)
                     .LeftJoin<Enterprise, WipResource>((i, j) => i.Code == j.Code)
                     .Where((a, b) => processStepIds.Contains(a.ProcessStepDurationId)
                     && b.IsPreload == true)
                     .ToList(new EagerLoadOptions().LoadWithViewProperty());
               
            }
            else
            {
               
                stepAccountList = this.Query<StepAccount>().Join<EquipAccount>((e, f) => e.EquipAccountId == f.Id)
                    .LeftJoin<EquipAccount, Enterprise>((g, h) => g.ResourceId == h.Id)
                    .LeftJoin<Enterprise, WipResource>((i, j) => i.Code == j.Code)
                     .Where((a, b) => processStepIds.Contains(a.ProcessStepDurationId)
                    && b.Id == reportRecords[0].StationResourceId)
                    .ToList(new EagerLoadOptions().LoadWithViewProperty());
            }

            // Maps each step duration id to its equipment accounts; a step with no entry gets one
            // row without equipment.
            var stepAccountDic = stepAccountList.GroupBy(p => p.ProcessStepDurationId).ToDictionary(p => p.Key, s => s.ToList());
            var reportIds = reportRecords.Select(p => p.PrincipalId).Distinct().ToList();
            double? anotherId  = null;
            // When the message's principal is among the operators, anotherId takes the operator of
            // the newest detail on this card by someone else. It replaces a rechecker equal to the
            // row's operator; otherwise it stays null.
            if (reportIds.Any(p => p == record.PrincipalId))
            {
                var anotherDtl = this.Query<DataTraceProdFlowCardDetail>().Where(p => p.DataTraceProdFlowCardId == flowCard.Id
                        && p.ProcessOperatorId != record.PrincipalId)
                        .OrderByDescending(p => p.CreateDate)
                        .FirstOrDefault();
                anotherId = anotherDtl?.ProcessOperatorId;
            }
            // Records are grouped by operator. Each group's rows carry the group sums, so reports
            // of 40 and 60 give ReportQty 100, while remark and report record id come from the
            // group's first record.
            reportRecords.GroupBy(p => p.PrincipalId).ToDictionary(p => p.Key, s => s.ToList()).ForEach(p =>
            {
                var equipParmList = p.Value.SelectMany(sb => sb.EquipParamList).ToList();

                var reportRecord = p.Value.First();
                foreach (var processStep in processSteps)
                {

                    // Reset for each step, so the defect quantity goes on the first equipment row
                    // of the step only.
                    bool isSetDefectQty = false;
                    // Parameters are matched to the step by ProcessStepId, and the first match
                    // supplies PoorQty.
                    var stepParamList = equipParmList.Where(s => s.ProcessStepId == processStep.ProcessStepId).ToList();
                        if (stepAccountDic.TryGetValue(processStep.Id, out List<StepAccount> accounts))
                        {
                            foreach (var account in accounts)
                            {
                                DataTraceProdFlowCardDetail dtl = new DataTraceProdFlowCardDetail
                                {
                                    DataTraceProdFlowCardId = flowCard.Id,
                                    ProcessStepName = processStep.ProcessStepName,//正式节点
                                    ProcessName = reportRecord.ProcessName,
                                    ReportQty = p.Value.Sum(q => q.ReportQty),
                                    OkQty = p.Value.Sum(q => q.OkQty),
                                    NgQty = p.Value.Sum(q => q.NgQty),
                                    DefectQty = 0m,
                                    Remark = reportRecord.Remark,
                                    ReportRecordId = reportRecord.Id,
                                    ReviewStatus = isAppointRecord == true ? ReviewStatus.Check : ReviewStatus.Report,
                                    DispatchTaskId = record.DispatchTaskId,
                                    ProcessOperatorId = p.Key,
                                    RecheckerId = isAppointRecord ? 0d: record.PrincipalId,
                                    StepIndex = processStep.Index ?? 1,
                                    EquipmentCode = account.EquipAccountCode,
                                    EquipmentName = account.EquipAccountName
                                };
                            // Appointed records start in Check with rechecker 0. Others start in
                            // Report with the message's principal as rechecker, swapped for
                            // anotherId when that equals the operator.
                            if(dtl.ProcessOperatorId== dtl.RecheckerId)
                            {
                                dtl.RecheckerId = anotherId;
                            }
                                dtl.SortIndex = dtl.StepIndex + 100000;
                                if (!isSetDefectQty)
                                {
                                    if (stepParamList.FirstOrDefault() != null)
                                    {
                                        dtl.DefectQty = stepParamList.FirstOrDefault().PoorQty;
                                    }
                                    isSetDefectQty = true;
                                }
                                saveDtls.Add(dtl);
                            }
                        }
                        else
                        {
                            // A step without configured equipment gets one row with no equipment
                            // code, and it takes the step's defect quantity whenever a step
                            // parameter exists.
                            DataTraceProdFlowCardDetail dtl = new DataTraceProdFlowCardDetail
                            {
                                DataTraceProdFlowCardId = flowCard.Id,
                                ProcessStepName = processStep.ProcessStepName,//正式节点
                                ProcessName = reportRecord.ProcessName,
                                ReportQty = p.Value.Sum(q => q.ReportQty),
                                OkQty = p.Value.Sum(q => q.OkQty),
                                NgQty = p.Value.Sum(q => q.NgQty),
                                Remark = reportRecord.Remark,
                                ReportRecordId = reportRecord.Id,
                                ReviewStatus =isAppointRecord==true ? ReviewStatus.Check : ReviewStatus.Report,
                                DispatchTaskId = record.DispatchTaskId,
                                ProcessOperatorId = p.Key,//操作人
                                RecheckerId =  isAppointRecord ? 0d: record.PrincipalId,
                                StepIndex = processStep.Index ?? 1,
                            };
                        if (dtl.ProcessOperatorId == dtl.RecheckerId)
                        {
                            dtl.RecheckerId = anotherId;
                        }

                        if (stepParamList.FirstOrDefault() != null)
                            {
                                dtl.DefectQty = stepParamList.FirstOrDefault().PoorQty;
                            }
                            dtl.SortIndex = dtl.StepIndex + 100000;
                            saveDtls.Add(dtl);
                        }

                   
                }

                // When no process steps are configured, one row is built with an empty step name
                // and step index 1 (SortIndex 100001). Its defect quantity comes from the group's
                // first parameter of any step.
                if (processSteps.Count() <= 0)
                {
                    DataTraceProdFlowCardDetail dtl = new DataTraceProdFlowCardDetail
                    {
                        DataTraceProdFlowCardId = flowCard.Id,
                        ProcessStepName = "",//输出过站
                        ProcessName = reportRecord.ProcessName,
                        ReportQty = p.Value.Sum(q => q.ReportQty),
                        OkQty = p.Value.Sum(q => q.OkQty),
                        NgQty = p.Value.Sum(q => q.NgQty),
                        Remark = reportRecord.Remark,
                        ReportRecordId = reportRecord.Id,
                        ReviewStatus = isAppointRecord == true ? ReviewStatus.Check : ReviewStatus.Report,
                        DispatchTaskId = record.DispatchTaskId,
                        ProcessOperatorId = p.Key,
                        RecheckerId = isAppointRecord ? 0d : record.PrincipalId,
                        StepIndex = 1,
                      
                    };
                    if (dtl.ProcessOperatorId == dtl.RecheckerId)
                    {
                        dtl.RecheckerId = anotherId;
                    }
                    if (equipParmList.FirstOrDefault() != null)
                    {
                        dtl.DefectQty = equipParmList.FirstOrDefault().PoorQty;
                    }
                    dtl.SortIndex = dtl.StepIndex + 100000;
                    saveDtls.Add(dtl);

                }
            });

            // Every record read here, including an appointed one, is flagged as sent once its rows
            // are built.
            var reportRecordIds = reportRecords.Select(p => p.Id).Distinct().ToList();
            DB.Update<ReportRecord>().Set(p => p.IsSendDt, true).Where(p => reportRecordIds.Contains(p.Id)).Execute();

            return saveDtls;

        }

        /// <summary>
        /// Saves one model row for each entry of msg.ModelList under the trace record's card,
        /// inside one transaction. The card must already exist, for example created by
        /// SynDataTrace, because its Id is read directly.
        /// </summary>
        public virtual void SynDataTraceProdFlowCardModel(ProdFlowCardModelMsg msg, TraceMainData mainData)
        {
            using (var t = DbAccesserFactory.TransactionScope(DataTraceBusinessEntityDataProvider.ConnectionStringName))
            {
                var flowCard = this.Query<DataTraceProdFlowCard>().Where(p => p.TraceMainDataId == mainData.Id).FirstOrDefault();
                var wo = (Service.Resolve<DataTraceBusinessController>()).GetWorkOrderByIdIgnoreFilter(msg.WorkOrderId);
                EntityList<DataTraceProdFlowCardModel> modelStandards = new EntityList<DataTraceProdFlowCardModel>();
                // Existing model rows of the card are left as they are, and each call appends the
                // entries of the list.
                foreach(var p in msg.ModelList)
                {

                    DataTraceProdFlowCardModel standard = new DataTraceProdFlowCardModel
                    {
                        DataTraceProdFlowCardId = flowCard.Id,
                        Code = p.Code,
                        Name = p.Name
                    };
                    modelStandards.Add(standard);
                }
                RepositoryFactory.Save(modelStandards);
                t.Complete();
            }
        }
    }
}

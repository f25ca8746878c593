/*
 * Manages P-material inspection records, from lookup and draft saving through submission, bulk
 * qualifying, scrapping, warehouse changes and creation. A record is created as waiting for
 * inspection and moves to inspecting on save. On submit it becomes inspected or waiting for
 * re-inspection, and on scrap it becomes scrapped. Submitting also writes the result onto the
 * matching item label and packing label rows. It then moves stock in one of two ways, chosen by
 * the OnlyIn flag: "Y" books the stock in directly through the silk work order controller, and any
 * other value creates an allocation into the allocate warehouse. Most write paths run inside a
 * transaction on the QMS connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Inspections;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.QMS.PMaterialInspections.Enums;
using CYVIVO.QMS.Standards;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Receipt;
using SourceType = CYVIVO.Inventory.Task.SourceType;
namespace CYVIVO.QMS.PMaterialInspections
{
    /// <summary>
    /// P料检验Controller
    /// </summary>
    public class PMaterialInspectionController : DomainController, IPMaterialInsp
    {
        #region 查询
        /// <summary>
        /// 获取P料检验列表
        /// </summary>
        /// <remarks>
        ///  [Guid("80abc75a-b425-4221-9b3c-bdf07a114b69")]
        /// </remarks>
        /// <param name="criteria"></param>
        /// <returns>P料检验列表</returns>
        public virtual EntityList<PMaterialInspection> GetPMaterialInspections(PMaterialInspectionCriteria criteria)
        {
            // Each filter is added only when its criterion is supplied, so an empty criteria
            // object returns every record. Text fields match by substring, and the create-date
            // range includes both ends.
            var query = DB.Query<PMaterialInspection>();
            if (!criteria.No.IsNullOrEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (!criteria.ContractNo.IsNullOrEmpty()) query.Where(p => p.ProductionNote.ContractNo.Contains(criteria.ContractNo));
            if (!criteria.ProductionNoteNo.IsNullOrEmpty()) query.Where(p => p.ProductionNote.No.Contains(criteria.ProductionNoteNo));
            if (!criteria.MachineCode.IsNullOrEmpty()) query.Where(p => p.MachineCode.Contains(criteria.MachineCode));
            if (criteria.ProductId.HasValue) query.Where(p => p.ProductId == criteria.ProductId);
            if (criteria.InspectionResult.HasValue) query.Where(p => p.InspectionResult == criteria.InspectionResult);
            if (criteria.InspectionStatus.HasValue) query.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.CreateDate?.BeginValue != null) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
            if (criteria.CreateDate?.EndValue != null) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            // Sorting follows the caller's order list before paging is applied, and view
            // properties are eager-loaded so the list can show related names.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        #region save
        /// <summary>
        /// 保存P料检验
        /// </summary>
        /// <remarks>
        ///  [Guid("1178f0b3-e2a5-442e-a7dd-2db0a37699b6")]
        /// </remarks>
        /// <param name="dataList"></param>
        public virtual void SavePMaterialInspection(EntityList<PMaterialInspection> dataList)
        {
            // All records in the list are saved in one transaction, so one failed save keeps the
            // whole batch from committing.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                foreach (var pMaterialInsp in dataList)
                {
                    // Only a waiting record moves to inspecting. Records already inspecting or
                    // past that stage keep their status but are still re-stamped below.
                    if (pMaterialInsp.InspectionStatus == InspectionStatus.WaitInspection)
                        pMaterialInsp.InspectionStatus = InspectionStatus.Inspecting;//检验中
                    // The inspector and inspection date are overwritten with the current user and
                    // time on every save, not only the first one.
                    pMaterialInsp.InspectorId = AppRuntime.IdentityId;
                    pMaterialInsp.InspectionDate = DateTime.Now;
                    RepositoryFactory.Save(pMaterialInsp);
                }
                scope.Complete();
            }
        }
        #endregion

        #region submit
        /// <summary>
        /// 提交P料检验
        /// </summary>
        /// <remarks>
        ///  [Guid("5c869701-8aed-42c9-b076-35d0c1ef0dc3")]
        /// </remarks>
        /// <param name="dataList"></param>
        public virtual void SumbitPMaterialInspection(EntityList<PMaterialInspection> dataList)
        {
            // Submission works record by record inside one transaction. A validation error on any
            // record, such as a missing quality plan, throws before Complete is reached.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                foreach (var pMaterialInsp in dataList)
                {
                    // handleWIP triggers the single-step stock-in path and handleInv triggers the
                    // two-step allocation path. Both start false, so a record that matches no
                    // branch moves no stock.
                    var handleWIP = false;
                    var handleInv = false;
                    // A pass on either the first inspection or the retest counts as qualified. For
                    // example, a first result of NonQualified with a retest of Qualified takes
                    // this branch.
                    if (pMaterialInsp.InspectionResultRetest == InspectionResult.Qualified || pMaterialInsp.InspectionResult == InspectionResult.Qualified)
                    {
                        //合格-同时做检验处理，同工单中需要做WIP处理
                        pMaterialInsp.InspectionStatus = CYVIVO.QMS.PMaterialInspections.Enums.InspectionStatus.Inspectioned;
                        // Both flags are set here, so a qualified record moves stock whichever
                        // path OnlyIn selects.
                        handleInv = true;
                        //更新条码状态
                        DB.Update<ItemLabel>()
                        .Set(p => p.InspectionResult, InspectionResult.Qualified)
                        .Where(p => p.Label == pMaterialInsp.ItemLabelNo)
                        .Execute();

                        // The packing label extension is matched by its No against the same label
                        // number that identifies the item label.
                        DB.Update<PackingLabelEx>()
                          .Set(p => p.InspectionResult, InspectionResult.Qualified)
                          .Where(p => p.No == pMaterialInsp.ItemLabelNo)
                          .Execute();
                        // This flag is what the single-step path further below checks.
                        handleWIP = true;
                    }
                    else if (pMaterialInsp.InspectionResultRetest == InspectionResult.NonQualified)
                    {
                        //不合格--需要维护对方案
                        if (!pMaterialInsp.ProductionUsagePlanId.HasValue) throw new ValidationException("质量状态编码必填".L10N());
                        // A failed retest defaults to NonQualified on the labels unless the plan
                        // turns out to be a concession.
                        InspectionResult inspectionResult = InspectionResult.NonQualified;
                        pMaterialInsp.InspectionStatus = CYVIVO.QMS.PMaterialInspections.Enums.InspectionStatus.Inspectioned;
                        // A concession plan writes the labels as Qualified and enables the
                        // two-step allocation. Any other plan leaves them NonQualified without
                        // allocation.
                        if (pMaterialInsp.ProductionUsagePlan.PlanSolutionType == ZENNOTIAProcessMode.Concession)
                        {
                            //让步接收
                            handleInv = true;
                            inspectionResult = InspectionResult.Qualified;
                        }
                        // The label rows also record the chosen plan and its handling scheme, so
                        // the disposition can be traced from the label.
                        DB.Update<ItemLabel>()
                          .Set(p => p.InspectionResult, inspectionResult)
                          .Set(p => p.ProductionUsagePlanId, pMaterialInsp.ProductionUsagePlanId)
                          .Set(p => p.HandleScheme, pMaterialInsp.ProductionUsagePlan.PlanSolutionType)
                          .Where(p => p.Label == pMaterialInsp.ItemLabelNo)
                          .Execute();

                        DB.Update<PackingLabelEx>()
                          .Set(p => p.InspectionResult, inspectionResult)
                          .Set(p => p.ProductionUsagePlanId, pMaterialInsp.ProductionUsagePlanId)
                          .Set(p => p.HandleScheme, pMaterialInsp.ProductionUsagePlan.PlanSolutionType)
                          .Where(p => p.No == pMaterialInsp.ItemLabelNo)
                          .Execute();
                        // handleWIP is set whatever the plan type, so on the single-step path the
                        // stock-in runs for concession and non-concession plans alike.
                        handleWIP = true;
                    }
                    else if (pMaterialInsp.InspectionResult == InspectionResult.NonQualified)
                    {
                        //不合格-提交复检
                        pMaterialInsp.InspectionStatus = CYVIVO.QMS.PMaterialInspections.Enums.InspectionStatus.WaitReInspect;
                    }
                    // The submitter and submit date are stamped on every record, including one
                    // that matched no branch and kept its previous status.
                    pMaterialInsp.SubmitterId = AppRuntime.IdentityId;
                    pMaterialInsp.SumbitDate = DateTime.Now;
                    RepositoryFactory.Save(pMaterialInsp);
                    // "Y" marks a single-step record. Any other value, including null, falls to
                    // the two-step branch.
                    if (pMaterialInsp.OnlyIn == "Y")
                    {
                        //单入库
                        if (handleWIP)
                        {
                            // The item label and the silk work order production note are loaded
                            // for the stock-in, and the target warehouse, location, task and
                            // project numbers travel in a new model.
                            var itemLabel = Query<ItemLabel>().Where(p => p.Label == pMaterialInsp.ItemLabelNo).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == pMaterialInsp.ProductionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                            var pMaterialInspModel = new PMaterialInspModel();
                            pMaterialInspModel.InWarehouseId = pMaterialInsp.InWarehouseId;
                            pMaterialInspModel.InLocationId = pMaterialInsp.InLocationId;
                            pMaterialInspModel.TaskNo = pMaterialInsp.TaskNo;
                            pMaterialInspModel.ProjectNo = pMaterialInsp.ProjectNo;
                            AppRuntime.Service.Resolve<SilkWorkOrderController>().PmaterialProductIn(silkWOProdNote, itemLabel, pMaterialInspModel);


                            #region 反写送货日期，不应该出现的抛异常处理
                            // The reference time is the posting date when one is set, otherwise
                            // the current database time.
                            DateTime now = pMaterialInsp?.PostingDate ?? RepositoryFactory.Find<ItemLabel>().GetDbTime();
                            var ds = now.Date;
                            // ds is midnight of the reference day and de is 07:30 on that day,
                            // which together mark an early-morning window.
                            var de = ds.AddHours(7).AddMinutes(30);
                            var packLabel = this.Query<PackingLabel>().Where(p => p.No == itemLabel.Label).FirstOrDefault();

                            // The ASN number comes from the packing label, so a label with no
                            // packing label row stops the whole submission.
                            if (packLabel == null) throw new ValidationException("数据异常，条码[{0}]没有生成标签查询数据。".L10nFormat(itemLabel.Label));

                            // Inside the window the delivery date moves back one day. For example,
                            // 06:00 on day D gives day D-1 at 06:00, while 08:00 on day D stays
                            // day D at 08:00.
                            DateTime deliveryDate = (now >= ds && now <= de) ? now.AddDays(-1) : now;

                            // A posting date overrides the computed value, and since now already
                            // equals the posting date in that case, the delivery date becomes
                            // exactly the posting date.
                            if (pMaterialInsp.PostingDate != null)
                            {
                                deliveryDate = Convert.ToDateTime(pMaterialInsp.PostingDate);
                            }
                            // The ASN delivery date is rewritten on every single-step submission
                            // that reaches this point, not only inside the window.
                            DB.Update<Asn>().Where(p => p.No == packLabel.AsnNo).Set(p => p.DeliveryDate, deliveryDate).Execute();

                            // The && binds before the ||, so transaction dates are rewritten when
                            // the time falls in the early window or when a posting date was
                            // supplied.
                            if (now >= ds && now <= de || pMaterialInsp.PostingDate != null)
                            {
                                //反写送货日期
                                var query = this.Query<Asn>().Where(p => p.No == packLabel.AsnNo).Select(p => p.Id);
                                // Only the ASN Id is selected, because the transaction update
                                // below matches on both the bill Id and the bill number.
                                var asn = query.FirstOrDefault();
                                if (asn == null) throw new ValidationException("数据异常，ASN单[{0}]没有生成数据。".L10nFormat(packLabel.AsnNo));
                                //库存事务修改日期(入库)
                                DB.Update<InvTransaction>().Where(p => p.BillId == asn.Id && p.BillNo == packLabel.AsnNo)
                                .Set(p => p.TransactionDate, deliveryDate)

                                .Execute();
                            }
                            #endregion

                        }
                    }
                    else
                    {
                        //两步式
                        if (handleInv)
                        {
                            // The two-step path runs only when handleInv is set, meaning a
                            // qualified result or a concession. It allocates the labelled stock
                            // into the allocate warehouse, referencing the production note's
                            // process and both document numbers.
                            AppRuntime.Service.Resolve<CYVIVO.WMS.INV.Allocate.InventoryAllocateController>().CreatetFinInAllocate4Inspection(pMaterialInsp.ItemLabelNo, pMaterialInsp.AlloteWarehouseId, pMaterialInsp.ProductionNote.ProcessId, pMaterialInsp.No, pMaterialInsp.ProductionNote.No, "P103", SourceType.PackageInspection);
                        }
                    }
     
                }
                // Reached only after every record has been processed, so a throw anywhere in the
                // list leaves the scope uncompleted.
                scope.Complete();
            }
        }
        #endregion


        #region OneClickOk
        /// <summary>
        /// 一键检合
        /// </summary>
        /// <param name="ids"></param>
        public virtual void OneClickOk(List<double> ids)
        {
            // The inspection date comes from the database clock rather than the application
            // server's clock.
            var datetime= RepositoryFactory.Find<PMaterialInspection>().GetDbTime();  
            var identityId = AppRuntime.IdentityId;                     
            // An empty or null selection is rejected before any query runs.
            if (ids == null || ids.Count <= 0) throw new ValidationException("请选择【P料检验】单据".L10N());
            var datas = Query<PMaterialInspection>().Where(p => ids.Contains(p.Id)).ToList();
            // Ids that match no record are dropped silently, and the call fails only if none of
            // them are found.
            if (datas.Count <= 0) throw new ValidationException("没有查询到【P料检验】单据".L10N());
            // Any record that is not waiting or inspecting rejects the whole selection.
            if (datas.Any(p => p.InspectionStatus != InspectionStatus.WaitInspection && p.InspectionStatus != InspectionStatus.Inspecting)) throw new ValidationException("存在不是【待检】或【检验中】的P料检验单据".L10N());
            // Only the result, inspector and date are set, and the status stays as it is, so each
            // record still has to be submitted. This update runs without a transaction scope.
            DB.Update<PMaterialInspection>()
              .Set(p => p.InspectionResult, InspectionResult.Qualified)
              .Set(p => p.InspectorId, identityId)
              .Set(p => p.InspectionDate, datetime)           
              .Where(p => ids.Contains(p.Id))
              .Execute();
        }
        #endregion

        #region ScrapPMaterialInspections
        /// <summary>
        /// 报废P料检验-批量
        /// </summary>
        /// <remarks>
        ///  [Guid("2788892e-830f-4c4e-afba-b1d002a94e90")]
        /// </remarks>
        /// <param name="billIds"></param>
        public virtual void ScrapPMaterialInspections(List<double> billIds)
        {
            // Touching, checking and scrapping share one transaction, so a rejected batch leaves
            // no partial changes behind.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                //更新时间，给客户端强制更新用  
                billIds.SplitDataExecute(splitIds =>
                {
                    DB.Update<PMaterialInspection>()
                      .Where(p => splitIds.Contains(p.Id))
                      .Set(p => p.UpdateDate, DateTime.Now)
                      .Execute();
                });

                var pMaterialInspList = billIds.SplitContains(splitIds => Query<PMaterialInspection>().Where(p => splitIds.Contains(p.Id)).Select(p => new { NO = p.No, INSPECTION_STATUS = p.InspectionStatus }).ToList());
                // Only records that are waiting for inspection may be scrapped, so any record
                // already being inspected or beyond rejects the whole batch.
                var notAllowAbortBillNos = pMaterialInspList.Where(p => p.InspectionStatus != InspectionStatus.WaitInspection).Select(p => p.No).ToList();
                // The error lists every offending record number joined by commas, for example
                // "A1,A2".
                if (notAllowAbortBillNos.Count > 0) throw new ValidationException("单据[{0}]非[待检]状态，不能作废。".L10nFormat(string.Join(",", notAllowAbortBillNos)));
                // The scrap timestamp uses database time, while the earlier touch used the local
                // time.
                DateTime now = RepositoryFactory.Find<PMaterialInspection>().GetDbTime();
                billIds.SplitDataExecute(splitIds =>
                {
                    // Scrap is written to every requested id in the same portions as the earlier
                    // touch.
                    DB.Update<PMaterialInspection>()
                      .Where(p => splitIds.Contains(p.Id))
                      .Set(p => p.InspectionStatus, InspectionStatus.Scrap)
                      .Set(p => p.UpdateDate, now)
                      .Execute();
                });
                scope.Complete();
            }
        }
        #endregion

        #region ModifyPMaterialInspectionWh
        /// <summary>
        /// 修改P料检验中的仓库
        /// </summary>
        /// <remarks>
        ///  [Guid("99def777-80c4-49ce-bbdf-57dd23c379bd")]
        /// </remarks>
        /// <param name="billId"></param>
        /// <param name="alloteWarehouseId"></param>
        public virtual void ModifyPMaterialInspectionWh(double billId, double alloteWarehouseId)
        {
            // The touch, the status check and the warehouse change commit together.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName))
            {
                //更新时间,客户端强制更新用
                DB.Update<PMaterialInspection>()
                  .Where(p => billId == p.Id)
                  .Set(p => p.UpdateDate, DateTime.Now)
                  .Execute();

                //检验前（入库前）才允许修改仓库，所以只能是「待检」状态
                var pMaterialInsp = Query<PMaterialInspection>().Where(p => billId == p.Id).FirstOrDefault();
                // The warehouse can be changed only while the record is waiting for inspection,
                // before any stock has moved.
                if (pMaterialInsp.InspectionStatus != InspectionStatus.WaitInspection) throw new ValidationException("单据[{0}]非[待检]状态，不能修改仓库。".L10nFormat(pMaterialInsp.No));
                // A single-step record compares the new value against its stock-in warehouse. A
                // two-step record compares it against its allocate warehouse.
                if (pMaterialInsp.OnlyIn == "Y")
                {
                    //单入库
                    if (pMaterialInsp.InWarehouseId == alloteWarehouseId) throw new ValidationException("仓库没有发生变化，请确认。".L10N());
                    // A value of 0 is treated as no warehouse.
                    if (alloteWarehouseId == 0) throw new ValidationException("入库仓不能为空，请确认。".L10N());
                    // A single-step record sets both the stock-in and allocate warehouses to the
                    // new value, which keeps them equal.
                    DateTime now = RepositoryFactory.Find<PMaterialInspection>().GetDbTime();
                    DB.Update<PMaterialInspection>()
                      .Where(p => billId == p.Id)
                      .Set(p => p.InWarehouseId, alloteWarehouseId)
                      .Set(p => p.AlloteWarehouseId, alloteWarehouseId)
                      .Set(p => p.UpdateDate, now)
                      .Execute();
                }
                else
                {
                    //两部式
                    if (pMaterialInsp.AlloteWarehouseId == alloteWarehouseId) throw new ValidationException("仓库没有发生变化，请确认。".L10N());
                    // As above, a value of 0 is treated as no warehouse.
                    if (alloteWarehouseId == 0) throw new ValidationException("调拨仓不能为空，请确认。".L10N());
                    // A two-step record changes only the allocate warehouse and leaves the
                    // stock-in warehouse as it was.
                    DateTime now = RepositoryFactory.Find<PMaterialInspection>().GetDbTime();
                    DB.Update<PMaterialInspection>()
                      .Where(p => billId == p.Id)                      
                      .Set(p => p.AlloteWarehouseId, alloteWarehouseId)
                      .Set(p => p.UpdateDate, now)
                      .Execute();
                }
                

                
                // Committing here makes the touch and the change visible together.
                scope.Complete();
            }
        }
        #endregion

        #region 创建P料检验单IPMaterialInsp
        /// <summary>
        /// Builds a new record in the waiting state from the model and saves it without an explicit
        /// transaction scope.
        /// </summary>
        public void CreatePMaterialInsp(PMaterialInspModel inspModel)
        {
            var pMaterialInsp = new PMaterialInspection();
            // The document number comes from the common numbering service, keyed by the entity
            // type.
            pMaterialInsp.No = AppRuntime.Service.Resolve<CommonController>().GetNo<PMaterialInspection>("P料检验".L10N());
            pMaterialInsp.InspectionStatus = CYVIVO.QMS.PMaterialInspections.Enums.InspectionStatus.WaitInspection;
            pMaterialInsp.ItemLabelNo = inspModel.Label;
            pMaterialInsp.ProductionNoteId = inspModel.ProductionNoteId;
            pMaterialInsp.BatchNo = inspModel.BatchNo;
            pMaterialInsp.WorkGroupId = inspModel.WorkGroupId;
            pMaterialInsp.Qty = inspModel.Qty;
            pMaterialInsp.UnitId = inspModel.UnitId;
            pMaterialInsp.BusinessType = (BusinessType?)inspModel.BusinessType;
            pMaterialInsp.AlloteWarehouseId = inspModel.AlloteWarehouseId;
            pMaterialInsp.ProductId = inspModel.ProductId;
            pMaterialInsp.WorkOrderId = inspModel.WorkOrderId;
            pMaterialInsp.MachineCode = inspModel.MachineCode;

            // Standards are looked up for the product and process using the fixed "正常" argument
            // and the stock inspection type.
            var itemInspectionStandardDetails = AppRuntime.Service.Resolve<CYVIVO.QMS.Standards.StandardsController>().GetItemInspectionStandardDetails(inspModel.ProductId, "正常", inspModel.ProcessId, InspectionType.StockInspection);
            // Duplicate technical requirements are removed and the rest are joined with a
            // full-width comma. No standards gives an empty string.
            pMaterialInsp.TechnicalRequirements = string.Join("，", itemInspectionStandardDetails.Select(p => p.TechnicalRequirements).Distinct());//技术要求
            // The first standard named "粘度" supplies the viscosity limits. Without one, both
            // limits stay null.
            var adhesiveinsDetail = itemInspectionStandardDetails.FirstOrDefault(p => p.Name == "粘度");
            pMaterialInsp.AdhesiveLimitMax = adhesiveinsDetail?.LimitMax;//粘度最大上限
            pMaterialInsp.AdhesiveLimitMin = adhesiveinsDetail?.LimitLow;//粘度最小下限

            pMaterialInsp.InWarehouseId = inspModel.InWarehouseId;//入库仓
            pMaterialInsp.InLocationId = inspModel.InLocationId;//入库位
            // OnlyIn becomes "Y" only when the model's flag is true. Otherwise it stays unset, and
            // every later check treats the record as two-step.
            if (inspModel.OnlyIn != null && inspModel.OnlyIn == true)
            {
                pMaterialInsp.OnlyIn = "Y";
            }
            pMaterialInsp.TaskNo = inspModel.TaskNo;//任务单号
            pMaterialInsp.ProjectNo = inspModel.ProjectNo; //项目号
            // The posting date set here later overrides the delivery and transaction dates on
            // single-step submission.
            pMaterialInsp.PostingDate = inspModel.PostingDate; //过账日期

            // The record is saved as waiting, so it is ready for save, one-click qualify or scrap.
            RepositoryFactory.Save(pMaterialInsp);
        }
        #endregion

        #region 是否已经维护了检验项目IPMaterialInsp
        /// <summary>
        /// Reports whether any inspection standard detail exists for the model's product, process
        /// and inspection type.
        /// </summary>
        public bool ExistItemInspectionStandardDetails(PMaterialInspModel inspModel)
        {
            // Unlike creation, which fixes the stock inspection type, this check uses the caller's
            // inspection type, so that value is required.
            if (inspModel.InspectionType == null) throw new ValidationException("获取【物料检验标准】，【检验类型】没有传值".L10N());
            var itemInspectionStandardDetails = AppRuntime.Service.Resolve<CYVIVO.QMS.Standards.StandardsController>().GetItemInspectionStandardDetails(inspModel.ProductId, "正常", inspModel.ProcessId, (InspectionType)inspModel.InspectionType);
            // A null or empty result counts as no standards maintained.
            if (itemInspectionStandardDetails == null || itemInspectionStandardDetails.Count <= 0) return false;
            return true;
        }
        #endregion
    }
}

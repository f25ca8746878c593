/*
 * Manages grass-silk quality exception bills (GrassSilk): numbering them from a configured rule,
 * creating them from entities or from inspection interface data, paging queries within the current
 * or all inventory organisations, and moving them through Pending, Processing, Processed and
 * Cancel statuses. Submission is the central path. SumbitData reloads the chosen bills inside one
 * QMS transaction, checks their usage plans and re-judgement fields, and marks them Processed. It
 * then publishes a submit event per bill and pushes the results to item labels, packing labels,
 * lot records and on-hand stock through other controllers. The private helpers InvAdjust,
 * SubmitEvent, UpdateItemLabelAndOnhandLotInfo, ChangeLot and ChangeLabelLot are reached only from
 * SumbitData, so they run inside its transaction scope.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages.PQC.Models;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Interface;
using CYVIVO.QMS.QualityExceptions.GrassSilks.ViewModels;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Interfaces;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.ViewModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OrderType = CYVIVO.Core.Enums.OrderType;
using ProductionNoteType = CYVIVO.MES.ProductionNotes.Enum.ProdNoteType;

namespace CYVIVO.QMS.QualityExceptions.GrassSilks
{
    /// <summary>
    /// 质量异常清单-草丝查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("质量异常清单-草丝查询实体")]
    public class GrassSilkController : DomainController
    {
        /// <summary>
        /// 保存异常数量等
        /// </summary>
        /// <param name="vm"></param>
        public virtual void EditGrassSilkQty(EditGrassSilkQtyViewModel vm)
        {
            // Only a negative Qty is rejected here; a null Qty passes this check and is handed to
            // the update below unchanged.
            if (vm.Qty != null && vm.Qty < 0)
                throw new ValidationException("【异常数量】不能为负数".L10N());
            if (vm.Qty != null && vm.ScrappedQty < 0)
                throw new ValidationException("【异常数量】不能为负数".L10N());
            // Writes both quantities straight to the row whose Id equals vm.BillId in one UPDATE,
            // without loading the entity, so no entity-level rules or re-judgement checks apply; a
            // BillId that matches no row updates nothing.
            DB.Update<GrassSilk>().Set(p => p.Qty, vm.Qty)
                .Set(p => p.ScrappedQty, vm.ScrappedQty)
                .Where(p => p.Id == vm.BillId).Execute();
        }

        /// <summary>
        /// 获取单号
        /// </summary>
        /// <returns></returns>
        public virtual string GetNo()
        {
            // The numbering config is looked up by the GrassSilk type; its BacodeRule names the
            // number rule used for every bill number produced here, including those for new bills
            // and for copies made on cancel.
            var config = ConfigService.GetConfig(new NoConfig(), typeof(GrassSilk));
            string billNo;
            // With no config or no rule configured, the caller gets a validation error instead of
            // an unnumbered bill. GenerateSegment returns a sequence and only its first element is
            // used; if that sequence is empty, billNo is null.
            if (config != null && config.BacodeRule != null)
                ///获取编码规则
                billNo = ServiceResolver.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id).FirstOrDefault();
            else
                throw new ValidationException("单号生成规则,请检查规则配置".L10N());

            return billNo;
        }

        /// <summary>
        /// 获取草丝分页
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<GrassSilk> QueryData(GrassSilkCriteria criteria)
        {
            // Each filter below is added only when its criterion is filled in. The Where calls are
            // not reassigned, so the query object collects the conditions and all of them apply to
            // the one query.
            var query = Query<GrassSilk>();
            // No and LabelNo are substring matches, while ProcessId below is an exact match.
            if (!criteria.No.IsNullOrEmpty()) query.Where(p => p.No.Contains(criteria.No));
            if (!criteria.LabelNo.IsNullOrEmpty()) query.Where(p => p.LabelNo.Contains(criteria.LabelNo));
            if (!criteria.ProcessId.IsNullOrEmpty())
            {
                query.Where(p => p.ProcessId == criteria.ProcessId);
            }
            // The filter is switched on by ProductionNoteId but compares
            // GrassSilk.ProductionNoteNo with criteria.ProductionNote.No, so the criteria's
            // ProductionNote must be loaded whenever ProductionNoteId is set.
            if (!criteria.ProductionNoteId.IsNullOrEmpty())
            {
                query.Where(p => p.ProductionNoteNo == criteria.ProductionNote.No);
            }
            // A ResourceId of zero or below counts as unset.
            if (criteria.ResourceId != null && criteria.ResourceId > 0)
            {
                query.Where(p => p.ResourceId == criteria.ResourceId);
            }
            if (!criteria.JoinDefectCodeDescriptions.IsNullOrEmpty())
            {
                var joinDefectCodes = "%{0}%".FormatArgs(criteria.JoinDefectCodeDescriptions);
                query.Where(p => p.JoinDefectCodeDescriptions.Contains(joinDefectCodes));
            }
            if (!criteria.ProductionUsagePlanId.IsNullOrEmpty())
            {
                query.Where(p => p.ProductionUsagePlanId == criteria.ProductionUsagePlanId);
            }
            // Enum criteria are nullable; null means no filter on that field.
            if (criteria.GrassSilkStatus != null)
            {
                query.Where(p => p.GrassSilkStatus == criteria.GrassSilkStatus);
            }
            // Product name and silk colour are matched through the related Item, not through
            // columns on the bill itself.
            if (!criteria.ProductName.IsNullOrEmpty())
            {
                query.Where(p => p.Item.Name.Contains(criteria.ProductName));
            }
            if (!criteria.CustomerName.IsNullOrEmpty())
            {
                query.Where(p => p.CustomerName.Contains(criteria.CustomerName));
            }
            if (!criteria.SilkColor.IsNullOrEmpty())
            {
                query.Where(p => p.Item.Color.Contains(criteria.SilkColor));
            }
            if (!criteria.ColorMasterNo.IsNullOrEmpty())
            {
                query.Where(p => p.ColorMasterNo.Contains(criteria.ColorMasterNo));
            }
            if (criteria.ReInspectionResult != null)
            {
                query.Where(p => p.ReInspectionResult == criteria.ReInspectionResult);
            }
            if (criteria.GrassSilkSource != null)
            {
                query.Where(p => p.GrassSilkSource == criteria.GrassSilkSource);
            }
            // Both ends of the inspection date range are inclusive and each end is optional, so a
            // begin value alone gives an open-ended "from" filter and an end value alone an "up
            // to" filter.
            if (criteria.InspectionDate?.BeginValue != null)
            {
                query.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue);
            }
            if (criteria.InspectionDate?.EndValue != null)
            {
                query.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue);
            }
            // PagingInfo selects the page returned; the eager-load options load the view
            // properties together with the bills.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取全部组织的草丝分页
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<GrassSilkAll> QueryAllData(GrassSilkAllCriteria criteria)
        {
            // The filtering matches QueryData but runs on GrassSilkAll inside the
            // InvOrgs.WithAll() scope. The list is materialised before the scope is disposed, so
            // the query executes under that scope.
            using (InvOrgs.WithAll())
            {
                var query = Query<GrassSilkAll>();
                if (!criteria.No.IsNullOrEmpty()) query.Where(p => p.No.Contains(criteria.No));
                if (!criteria.LabelNo.IsNullOrEmpty()) query.Where(p => p.LabelNo.Contains(criteria.LabelNo));
                if (!criteria.ProcessId.IsNullOrEmpty())
                {
                    query.Where(p => p.ProcessId == criteria.ProcessId);
                }
                if (!criteria.ProductionNoteId.IsNullOrEmpty())
                {
                    query.Where(p => p.ProductionNoteNo == criteria.ProductionNote.No);
                }
                if (criteria.ResourceId != null && criteria.ResourceId > 0)
                {
                    query.Where(p => p.ResourceId == criteria.ResourceId);
                }
                if (!criteria.JoinDefectCodeDescriptions.IsNullOrEmpty())
                {
                    var joinDefectCodes = "%{0}%".FormatArgs(criteria.JoinDefectCodeDescriptions);
                    query.Where(p => p.JoinDefectCodeDescriptions.Contains(joinDefectCodes));
                }
                if (!criteria.ProductionUsagePlanId.IsNullOrEmpty())
                {
                    query.Where(p => p.ProductionUsagePlanId == criteria.ProductionUsagePlanId);
                }
                if (criteria.GrassSilkStatus != null)
                {
                    query.Where(p => p.GrassSilkStatus == criteria.GrassSilkStatus);
                }
                if (!criteria.ProductName.IsNullOrEmpty())
                {
                    query.Where(p => p.Item.Name.Contains(criteria.ProductName));
                }
                if (!criteria.CustomerName.IsNullOrEmpty())
                {
                    query.Where(p => p.CustomerName.Contains(criteria.CustomerName));
                }
                if (!criteria.SilkColor.IsNullOrEmpty())
                {
                    query.Where(p => p.Item.Color.Contains(criteria.SilkColor));
                }
                if (!criteria.ColorMasterNo.IsNullOrEmpty())
                {
                    query.Where(p => p.ColorMasterNo.Contains(criteria.ColorMasterNo));
                }
                if (criteria.ReInspectionResult != null)
                {
                    query.Where(p => p.ReInspectionResult == criteria.ReInspectionResult);
                }
                if (criteria.GrassSilkSource != null)
                {
                    query.Where(p => p.GrassSilkSource == criteria.GrassSilkSource);
                }
                if (criteria.InspectionDate?.BeginValue != null)
                {
                    query.Where(p => p.InspectionDate >= criteria.InspectionDate.BeginValue);
                }
                if (criteria.InspectionDate?.EndValue != null)
                {
                    query.Where(p => p.InspectionDate <= criteria.InspectionDate.EndValue);
                }
                var result = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
                // After loading, each row's display factory name is filled from its inventory
                // organisation id: two ids map to fixed names, and a row with any other id keeps
                // ShowFactoryName as loaded.
                foreach (var item in result)
                {
                    if (item.GetInvOrgId() == 1610)
                    {
                        item.ShowFactoryName = "工业园工厂";
                    }
                    else if (item.GetInvOrgId() == 1010)
                    {
                        item.ShowFactoryName = "二号工厂";
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 获取草丝状态为待处理或处理中的超出30分钟的数据
        /// </summary>
        /// <param name="StateText"></param>
        /// <returns></returns>
        public virtual EntityList<GrassSilk> GetGrassSilkAlert(string StateText)
        {
            // StateText is a comma-separated list of integer status values; for example "0,1"
            // yields two statuses. Each part goes through Convert.ToInt32, so an empty or
            // non-numeric part, including one left by a trailing comma, throws a FormatException
            // before any query runs.
            List<GrassSilkStatus> enumList = new List<GrassSilkStatus>();
            var states = StateText.Split(new char[] { ',' });
            enumList = states.Select(p => (GrassSilkStatus)Convert.ToInt32(p)).ToList();
            var query = Query<GrassSilk>().Where(p => enumList.Contains(p.GrassSilkStatus));
            // Only bills created more than 30 minutes before the application's DateTime.Now
            // qualify; no paging info is passed.
            query.Where(p => p.CreateDate < DateTime.Now.AddMinutes(-30));
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 新增草丝
        /// </summary>
        /// <param name="grassSilk"></param>
        /// <returns></returns>
        public virtual GrassSilk CreateGrassSilk(GrassSilk grassSilk)
        {
            // GetNo runs before any validation, so a number is requested from the rule even when a
            // check below then throws.
            grassSilk.No = GetNo();
            if (grassSilk.ProcessId.IsNullOrEmpty())
            {
                throw new ValidationException("异常工序不能为空".L10N());
            }
            if (string.IsNullOrEmpty(grassSilk.ProductionNoteNo))
            {
                throw new ValidationException("生产通知单号不能为空".L10N());
            }
            if (string.IsNullOrEmpty(grassSilk.BatchNo))
            {
                throw new ValidationException("批次号不能为空".L10N());
            }
            if (string.IsNullOrEmpty(grassSilk.Model))
            {
                throw new ValidationException("草丝型号不能为空".L10N());
            }
            if (!grassSilk.InspectionResult.HasValue)
            {
                throw new ValidationException("判定不能为空".L10N());
            }
            if (grassSilk.GrassSilkSource == null)
            {
                throw new ValidationException("来源不能为空".L10N());
            }
            if (string.IsNullOrEmpty(grassSilk.GrassSilkSourceNo))
            {
                throw new ValidationException("来源单号不能为空".L10N());
            }
            // Scrapped quantity starts at zero and status at Pending, whatever the caller set.
            grassSilk.ScrappedQty = 0;
            grassSilk.GrassSilkStatus = GrassSilkStatus.Pending;
            // A fresh id is generated and the entity is marked Added, so Save inserts it as a new
            // row.
            grassSilk.GenerateId();
            grassSilk.PersistenceStatus = PersistenceStatus.Added;
            // If no grass-silk note with this number exists, WorkOrderId keeps whatever the caller
            // set. If the note exists, WorkOrderId is overwritten with the linked silk work
            // order's id, or with null when there is no link.
            if (!grassSilk.ProductionNoteNo.IsNullOrEmpty())
            {
                var productionNote = Query<ProductionNote>().Where(p => p.No == grassSilk.ProductionNoteNo && p.NoteType == ProductionNoteType.草丝).FirstOrDefault();
                if (productionNote != null)
                {
                    var silkWorkOrderService = ServiceResolver.Resolve<SilkWorkOrderController>();
                    var workOrder = silkWorkOrderService.GetSilkWOProdNote(productionNote.Id);
                    grassSilk.WorkOrderId = workOrder?.WorkOrderId;
                }
            }
            RepositoryFactory.Save(grassSilk);
            return grassSilk;
        }

        /// <summary>
        /// 批量新增草丝
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        public virtual void CreateGrassSilks(List<QualityExceptionSilkInfo> infos)
        {
            // All items are created in one QMS transaction. Complete is reached only if every
            // CreateGrassSilk call succeeds; for example, a missing batch number on the third of
            // five items ends the scope without Complete.
            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                infos.ForEach(x =>
                {
                    CreateGrassSilk(x);
                });
                tx.Complete();
            }
        }

        /// <summary>
        /// 根据判定接口数据质量判定新增草丝
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual GrassSilk CreateGrassSilk(QualityExceptionSilkInfo info)
        {
            // Each required interface field is checked before any lookup; unlike the entity
            // overload, this overload does not require a model.
            if (info.ProcessId.IsNullOrEmpty()) throw new ValidationException("异常工序不能为空".L10N());
            if (info.ProductionNoteNo.IsNullOrEmpty()) throw new ValidationException("生产通知单号不能为空".L10N());
            if (info.BatchNo.IsNullOrEmpty()) throw new ValidationException("批次号不能为空".L10N());
            if (info.InspectionResult == null) throw new ValidationException("判定不能为空".L10N());
            if (info.SourceType == null) throw new ValidationException("来源不能为空".L10N());
            if (info.SourceNo.IsNullOrEmpty()) throw new ValidationException("来源单号不能为空".L10N());
            // The production note must be a grass-silk note (NoteType 草丝). Its CustomerName is
            // copied onto the bill, and its id leads to the work order further down.
            var note = Query<ProductionNoteModel>().Where(p => p.No == info.ProductionNoteNo && p.NoteType == ProductionNoteType.草丝).FirstOrDefault();
            if (note == null) throw new ValidationException(" 草丝生产通知单号[{0}]不存在".L10nFormat(info.ProductionNoteNo));
            var multiDefectBillService = ServiceResolver.Resolve<MultiDefectBillController>();
            // DefectIds from the interface are converted to numeric ids by
            // MultiDefectBillController, then the matching defects are fetched and ordered by
            // Code, so every joined string below follows code order.
            List<double> defIds = multiDefectBillService.ConvertDefectIds(info.DefectIds);
            var listDefects = ServiceResolver.Resolve<MultiDefectBillController>().GetDefects(defIds).OrderBy(p => p.Code).ToList();
            // DefectCodes receives the ids and JoinDefectCodes the codes, both comma-joined in
            // code order. For example, defects (id 5, code D2) and (id 3, code D1) give
            // DefectCodes "3,5" and JoinDefectCodes "D1,D2". GetDefect later splits DefectCodes
            // back into ids.
            string joinDefectCode = string.Join(",", listDefects.Select(p => p.Id));
            string joinDefectDescriptions = string.Join(",", listDefects.Select(p => p.Code));
            string joinDefectCodeDescriptions = null;
            string joinCategoryDesc = null;
            List<string> lsDefectDescription = new List<string>();
            List<string> lsCategoryDesc = new List<string>();
            // Descriptions and category descriptions are collected without blanks or repeats, in
            // first-seen order. When none remain, the joined fields stay null rather than becoming
            // empty strings.
            foreach (var item in listDefects)
            {
                if (!item.Description.IsNullOrEmpty() && !lsDefectDescription.Contains(item.Description))
                {
                    lsDefectDescription.Add(item.Description);
                }
                if (!item.CategoryDescription.IsNullOrEmpty() && !lsCategoryDesc.Contains(item.CategoryDescription))
                {
                    lsCategoryDesc.Add(item.CategoryDescription);
                }
            }
            if (lsDefectDescription.Count > 0)
            {
                joinDefectCodeDescriptions = string.Join(",", lsDefectDescription);
            }
            if (lsCategoryDesc.Count > 0)
            {
                joinCategoryDesc = string.Join(",", lsCategoryDesc);
            }
            // GetNo is called only after the checks above, so a rejected interface record requests
            // no number; the id is generated before any field is set.
            GrassSilk result = new GrassSilk();
            result.GenerateId();
            result.No = GetNo();
            result.ScrappedQty = 0;
            result.ProcessId = info.ProcessId;
            result.ProductionNoteNo = info.ProductionNoteNo;
            result.BatchNo = info.BatchNo;
            result.ColorMasterNo = info.ColorMasterNo;
            // InspectionResult and SourceType are cast straight to the QMS enums, so an interface
            // value maps to the QMS enum member with the same integer value.
            result.InspectionResult = (QMS.Common.ZENNOTIAInspectionResult?)info.InspectionResult;
            result.DefectDescription = info.DefectDescription;
            result.DefectCodes = joinDefectCode;
            result.JoinDefectCodes = joinDefectDescriptions;
            result.JoinDefectCodeDescriptions = joinDefectCodeDescriptions;
            result.JoinCategoryDesc = joinCategoryDesc;
            result.GrassSilkSource = (GrassSilkSource?)info.SourceType.Value;
            result.GrassSilkSourceNo = info.SourceNo;
            result.MachineName = info.MachineName;
            result.InspectionId = info.InspectionId;
            result.ProductionUsagePlanId = info.ProductionUsagePlanId;
            result.InspectionDate = info.InspectionDate;
            // Responsible is filled from the interface's ProcessingId as text, with ProcessByName
            // as the display name, only while the new bill has no responsible person yet.
            if (result.Responsible.IsNullOrEmpty())
            {
                result.Responsible = info.ProcessingId.ToString();
                result.JoinResponsible = info.ProcessByName;
            }
            result.Qty = info.Qty;
            result.LabelNo = info.LabelNo;
            result.HostDirection = (HostDirection?)info.HostDirection;
            result.CustomerName = note.CustomerName;
            result.GrassSilkStatus = GrassSilkStatus.Pending;
            // Both the silk work-order link and the work order itself must exist; if either is
            // absent, the same message naming the note number and id is thrown. The bill's
            // WorkOrderId and ItemId (the work order's product) come from this lookup.
            var silkWOProdNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == note.Id).LoadWithViewProperty().FirstOrDefault();
            if (silkWOProdNote == null) throw new ValidationException("草丝生产通知单号[{0}]没有关联工单,通知单Id为[{1}]".L10nFormat(note.No, note.Id));
            var workOrderId = silkWOProdNote.WorkOrderId;
            var workOrder = Query<WorkOrder>().Where(p => p.Id == workOrderId).FirstOrDefault();
            if (workOrder == null) throw new ValidationException("草丝生产通知单号[{0}]没有关联工单,通知单Id为[{1}]".L10nFormat(note.No, note.Id));
            result.WorkOrderId = workOrder.Id;
            result.ResourceId = info.ResourceId;
            result.ContractNo = info.ContractNo;
            result.ItemId = workOrder.ProductId;
            result.PersistenceStatus = PersistenceStatus.Added;
            RepositoryFactory.Save(result);
            return result;
        }


        /// <summary>
        /// 获取缺陷代码
        /// </summary>
        /// <param name="grassSilkId"></param>
        public virtual EntityList<Defect> GetDefect(double grassSilkId, PagingInfo pagingInfo, string key)
        {
            // DefectCodes holds comma-separated defect ids, as written by the interface overload
            // of CreateGrassSilk. Each part is turned back into a double, and only those defects
            // are queried.
            var model = RF.GetById<GrassSilk>(grassSilkId);
            var ids = new List<double>();
            model.DefectCodes.Split(',').ForEach(p => ids.Add(p.ToDouble()));
            var query = Query<Defect>().Where(p => ids.Contains(p.Id));
            // The optional key narrows the result to defects whose code or description contains
            // it; paging applies after both filters.
            if (!key.IsNullOrEmpty())
            {
                query.Where(p => p.Code.Contains(key) || p.Description.Contains(key));
            }
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 保存前校验
        /// </summary>
        /// <param name="bills"></param>
        public virtual void SaveingData(EntityList<GrassSilk> bills)
        {
            // The first bill already re-judged (IsReJudgment true) aborts with its number; the
            // bills themselves are not changed.
            bills.ForEach(p =>
            {
                if (p.IsReJudgment == true)
                {
                    throw new ValidationException("单据【{0}】已复判，数据无法更改".L10nFormat(p.No));
                }
            });
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="bills"></param>
        public virtual EntityList<GrassSilk> SaveData(EntityList<GrassSilk> bills)
        {
            // The same re-judgement guard as SaveingData runs for each bill. A throw happens
            // before Save, so none of the list is saved, though earlier bills may already have had
            // their status changed in memory.
            bills.ForEach(p =>
            {
                if (p.IsReJudgment == true)
                {
                    throw new ValidationException("单据【{0}】已复判，数据无法更改".L10nFormat(p.No));
                }
                // Saving a Pending bill moves it to Processing; other statuses are left as they
                // are.
                if (p.GrassSilkStatus == GrassSilkStatus.Pending)
                {
                    p.GrassSilkStatus = GrassSilkStatus.Processing;
                }
            });
            RepositoryFactory.Save(bills);
            return bills;
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="bills"></param>
        public virtual EntityList<GrassSilk> SumbitData(EntityList<GrassSilk> bills)
        {
            // An empty or null selection is rejected. If any bill has unsaved changes, the whole
            // list is saved here, outside the transaction scope opened below.
            if (bills == null || bills.Count <= 0) throw new ValidationException("请选择数据后，再进行提交。".L10N());
            if (bills.Any(p => p.PersistenceStatus != PersistenceStatus.NoChanged)) RepositoryFactory.Save(bills);
            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Ids are de-duplicated. The rows are touched (UpdateDate set to now) and reloaded
                // with view properties inside the transaction, and list holds this reloaded copy
                // for the status check and the later label handling.
                var ids = bills.Select(p => p.Id).Distinct().ToList();
                var list = ids.SplitContains(splitIds =>
                {
                    DB.Update<GrassSilk>().Where(p => splitIds.Contains(p.Id)).Set(p => p.UpdateDate, DateTime.Now).Execute();
                    return Query<GrassSilk>().Where(p => splitIds.Contains(p.Id)).LoadWithViewProperty().ToList();
                });
                // A bill already Processed may be submitted again only when its ProcessMode is
                // 留待使用. Any other Processed bill aborts the whole submit, and the message lists
                // every such number.
                var processStates = list.Where(p => p.GrassSilkStatus == GrassSilkStatus.Processed && p.ProcessMode != ZENNOTIAProcessMode.留待使用).Select(p => p.No).ToList();
                if (processStates.Count > 0) throw new ValidationException("单据[{0}]是[已处理]状态，不允许提交。".L10nFormat(string.Join(",", processStates)));
                // Because ids were de-duplicated, a selection that contains the same bill twice
                // also fails this count check, as does a bill whose row no longer exists.
                if (list.Count != bills.Count) throw new ValidationException("数据异常:选择的单据存在数据缺失，请刷新页面重试。".L10N());
                // Item labels for all non-empty label numbers are fetched once, before the loop;
                // UpdateItemLabelAndOnhandLotInfo compares against this snapshot.
                var labelNos = bills.Where(p => p.LabelNo.IsNotEmpty()).Select(p => p.LabelNo).Distinct().ToList();
                var itemLabels = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelsNoView(labelNos);
                var sumbitLabelDatas = new List<SumbitLabelData>();
                // For each bill, in order: mark it Processed with now as ProcessingDate, default
                // the responsible person to the current user, check the plan and re-judgement
                // fields, save, work out the label result, publish the submit event, and apply any
                // colour-master lot change. A throw at any bill leaves the transaction without
                // Complete.
                bills.ForEach(bill =>
                {
                    bill.GrassSilkStatus = GrassSilkStatus.Processed;
                    bill.ProcessingDate = DateTime.Now;
                    if (bill.Responsible.IsNullOrEmpty())
                    {
                        bill.Responsible = AppRuntime.IdentityId.ToString();
                        bill.JoinResponsible = AppRuntime.Identity.Name;
                    }
                    // A missing plan, or one whose Name equals the localised 待处理, blocks
                    // submission.
                    if (bill.ProductionUsagePlan == null || bill.ProductionUsagePlan?.Name == "待处理".L10N())
                    {
                        throw new ValidationException("单据【{0}】处理方案为待处理/空，不允许提交。".L10nFormat(bill.No));
                    }
                    if (bill.IsReJudgment == true)
                    {
                        throw new ValidationException("单据【{0}】已复判，数据无法更改".L10nFormat(bill.No));
                    }
                    // Adjudicator and ReProductUsagePlan go together. Exactly one of them set is
                    // an error; both set marks the bill re-judged, and later saves and submits
                    // then refuse it.
                    if (!string.IsNullOrEmpty(bill.Adjudicator) && bill.ReProductUsagePlan == null)
                    {
                        throw new ValidationException("【复判人】和【返工后质量状态编码】必须同时填写".L10N());
                    }
                    if (string.IsNullOrEmpty(bill.Adjudicator) && bill.ReProductUsagePlan != null)
                    {
                        throw new ValidationException("【复判人】和【返工后质量状态编码】必须同时填写".L10N());
                    }
                    if (!string.IsNullOrEmpty(bill.Adjudicator) && bill.ReProductUsagePlan != null)
                    {
                        bill.IsReJudgment = true;
                    }
                    RepositoryFactory.Save(bill);

                    // The label result is Pass when the plan's solution type is 继续使用 or the
                    // re-inspection result is PassA or PassB, and NotPass otherwise; the
                    // conditional applies after both ORs. For example, plan type 留待使用 with
                    // ReInspectionResult PassB gives Pass.
                    InspectionResult result = bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.继续使用 ||
                        bill.ReInspectionResult == ZENNOTIAInspectionResult.PassA || bill.ReInspectionResult == ZENNOTIAInspectionResult.PassB ?
                   InspectionResult.Pass : InspectionResult.NotPass;
                    SumbitLabelData sumbitLabelData = new SumbitLabelData()
                    {
                        Label = bill.LabelNo,
                        InspectionResult = result,
                        PlanSolutionType = bill.ProductionUsagePlan?.PlanSolutionType,
                        ProductionUsagePlanId = bill.ProductionUsagePlanId
                    };
                    // For a 留待使用 plan that has a re-judgement plan, the label data follow the
                    // re-judgement plan: its type and id replace the original ones, and the result
                    // is Pass only when that type is 继续使用, overriding the value computed above.
                    if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.留待使用 && bill.ReProductUsagePlan != null)
                    {
                        sumbitLabelData.PlanSolutionType = bill.ReProductUsagePlan.PlanSolutionType;
                        sumbitLabelData.ProductionUsagePlanId = bill.ReProductUsagePlan.Id;
                        if (bill.ReProductUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.继续使用)
                        {
                            sumbitLabelData.InspectionResult = InspectionResult.Pass;
                        }
                        else
                        {
                            sumbitLabelData.InspectionResult = InspectionResult.NotPass;
                        }
                    }
                    sumbitLabelDatas.Add(sumbitLabelData);
                    // SubmitEvent publishes only for Processed bills, and every bill here was set
                    // Processed at the start of this iteration.
                    SubmitEvent(bill);
                    UpdateItemLabelAndOnhandLotInfo(bill, itemLabels);
                });
                //收货反检判定继续使用的草丝,修改条码的判定结果和使用计划
                var receivingPassList = bills.Where(bill => bill.GrassSilkSource == GrassSilkSource.ReceivingInsp)
                                             .Where(bill => bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.继续使用 || bill.ProductionUsagePlan?.Code == "A")
                                             .Select(bill => new GrassSilkAllocateModel
                                             {
                                                 GrassSilkBillNo = bill.GrassSilkSourceNo,
                                                 ProductionUsagePlanId = bill.ProductionUsagePlanId.Value
                                             }).ToList();
                // Receiving-inspection bills whose plan is 继续使用 or has code A go to
                // IGrassSilkInsp.CreateInvAllocates by source number and plan id. Only the
                // barcodes it returns get their label result and plan updated, with one
                // UpdateLabel call per distinct (result, solution type, plan id) group.
                if (receivingPassList.Any())
                {
                    var changeBarcodeList = ServiceResolver.Resolve<IGrassSilkInsp>().CreateInvAllocates(receivingPassList);

                    sumbitLabelDatas.Where(p => changeBarcodeList.Contains(p.Label)).GroupBy(p => new { p.InspectionResult, p.PlanSolutionType, p.ProductionUsagePlanId }).ForEach(group =>
                    {
                        List<string> lableList = group.Select(p => p.Label).ToList();
                        ServiceResolver.Resolve<InterfaceController>().UpdateLabel(lableList, group.Key.InspectionResult, group.Key.PlanSolutionType, group.Key.ProductionUsagePlanId);
                    });
                }

                // Receiving-inspection bills kept as 留待使用 with no re-judgement plan, or with a
                // Division re-judgement plan, get their labels updated directly, without an
                // allocation step.
                var receivingRetainBills = bills.Where(bill => bill.GrassSilkSource == GrassSilkSource.ReceivingInsp)
                                                .Where(bill => bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.留待使用)
                                                .Where(bill => bill.ReProductUsagePlan == null || bill.ReProductUsagePlan.PlanSolutionType == ZENNOTIAProcessMode.Division)
                                                .ToList();

                if (receivingRetainBills.Any()) //需要判断是否拉丝工序,再调整虚仓库存
                {
                    var fullInspectLableList = receivingRetainBills.Select(p => p.LabelNo).Where(p => !p.IsNullOrEmpty()).Distinct().ToList();
                    var fullInspectLabelInfoGroups = sumbitLabelDatas.Where(p => fullInspectLableList.Contains(p.Label))
                        .GroupBy(p => new { p.InspectionResult, p.PlanSolutionType, p.ProductionUsagePlanId });
                    fullInspectLabelInfoGroups.ForEach(group =>
                    {
                        List<string> lableList = group.Select(p => p.Label).ToList();
                        ServiceResolver.Resolve<InterfaceController>().UpdateLabel(lableList, group.Key.InspectionResult, group.Key.PlanSolutionType, group.Key.ProductionUsagePlanId);
                    });

                    // For those retained bills whose process primary name is 拉丝, the label's stock
                    // goes through InvAdjust with isWhReturn false; only labels with a positive
                    // net weight are kept for the adjustment.
                    foreach (var bill in receivingRetainBills)
                    {
                        if (bill.Process.PrimaryName == ProcessNameEnum.拉丝)
                        {
                            List<string> labelNo = new List<string>();
                            var temp = bill.LabelNo.ToList<string>(',');
                            if (temp != null && temp.Count > 0)
                            {
                                labelNo.Add(bill.LabelNo);
                            }

                            List<ItemLabel> lsItemLabels = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelDatas(labelNo).ToList();
                            lsItemLabels = lsItemLabels.Where(p => p.NetWeight != null && p.NetWeight > 0).ToList();
                            if (labelNo.Count > 0)
                            {
                                InvAdjust(lsItemLabels, "草丝质量异常单拉丝工序提交".L10N(), false);
                            }
                        }
                    }
                }

                // Retained bills whose re-judgement plan is 继续使用 go through CreateInvAllocates
                // with the re-judgement plan id, and the barcodes it returns get the same grouped
                // label updates as above.
                var whQuanProcessLabelList = bills.Where(bill => bill.GrassSilkSource == GrassSilkSource.ReceivingInsp)
                                                  .Where(bill => bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.留待使用)
                                                  .Where(bill => bill.ReProductUsagePlan != null && bill.ReProductUsagePlan.PlanSolutionType == ZENNOTIAProcessMode.继续使用)
                    .Select(bill => new GrassSilkAllocateModel
                    {
                        GrassSilkBillNo = bill.GrassSilkSourceNo,
                        ProductionUsagePlanId = bill.ReProductUsagePlanId.Value
                    }).ToList();

                if (whQuanProcessLabelList.Any())
                {
                    var changeBarcodeList = ServiceResolver.Resolve<IGrassSilkInsp>().CreateInvAllocates(whQuanProcessLabelList);
                    sumbitLabelDatas.Where(p => changeBarcodeList.Contains(p.Label)).GroupBy(p => new { p.InspectionResult, p.PlanSolutionType, p.ProductionUsagePlanId }).ForEach(group =>
                    {
                        List<string> lableList = group.Select(p => p.Label).ToList();
                        ServiceResolver.Resolve<InterfaceController>().UpdateLabel(lableList, group.Key.InspectionResult, group.Key.PlanSolutionType, group.Key.ProductionUsagePlanId);
                    });
                }

                // Label result changes for warehouse and receiving inspections run first, then
                // ChangeItemLabelPass sets Pass on the labels that qualify; both receive the
                // reloaded list rather than the caller's bills.
                ChangeItemLabelInspectionResult(list);
                ChangeItemLabelPass(list);
                //拉丝工序的反检单提交时将物料标签从线边仓创建出库单（仓库类型：虚仓）并办理完结
                List<string> lsItemLabelNoList = new List<string>();
                // Drawing-process (拉丝) bills from warehouse or receiving inspection that have a
                // Division plan and a label are collected. Their labels with a positive weight are
                // adjusted back to Available, shipped out of the virtual line-side warehouse, and
                // marked LabelStatus.Return, in that order.
                List<GrassSilk> lsGrassSilkHaveLabelNo = list.Where(p => p.PrimaryNameView == ProcessNameEnum.拉丝 && (p.GrassSilkSource == GrassSilkSource.WarehouseInsp || p.GrassSilkSource == GrassSilkSource.ReceivingInsp)).ToList();
                foreach (var item in lsGrassSilkHaveLabelNo)
                {
                    if (item.ProductionUsagePlan != null && !item.LabelNo.IsNullOrEmpty())
                    {
                        if (item.ProductionUsagePlan.PlanSolutionType == ZENNOTIAProcessMode.Division)
                        {
                            var temp = item.LabelNo.ToList<string>(',');
                            if (temp != null && temp.Count > 0)
                            {
                                lsItemLabelNoList.Add(item.LabelNo);
                            }
                        }
                    }
                }
                if (lsItemLabelNoList.Count > 0)
                {
                    List<ItemLabel> lsItemLabels = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelDatas(lsItemLabelNoList).ToList();
                    lsItemLabels = lsItemLabels.Where(p => p.NetWeight != null && p.NetWeight > 0).ToList();
                    // If none of the labels has a positive net weight, no stock, shipment or
                    // status change happens for this group.
                    if(lsItemLabels.Count > 0)
                    {
                        InvAdjust(lsItemLabels, "草丝质量异常单提仓反检".L10N(), true);

                        //以虚仓出库操作完结事件单，出库数量与调整数量一致
                        CreateShippingOrderAndFinishForVirtual(lsItemLabels);

                        DB.Update<ItemLabel>().Set(p => p.LabelStatus, LabelStatus.Return).Where(p => lsItemLabelNoList.Contains(p.Label)).Execute();
                    }
                }
                // Complete is reached only when every step above has succeeded; the returned bills
                // carry the statuses and flags set in the loop.
                tx.Complete();
            }
            return bills;
        }

        /// <summary>
        /// 仓库反检改判合格提交处理物料标签
        /// </summary>
        /// <param name="grassSilkList"></param>
        public virtual void ChangeItemLabelPass(EntityList<GrassSilk> grassSilkList)
        {
            // Only warehouse and receiving inspection bills are handled here, and their labels are
            // fetched once for all of them.
            var receivingBill = grassSilkList.Where(p => p.GrassSilkSource == GrassSilkSource.WarehouseInsp || p.GrassSilkSource == GrassSilkSource.ReceivingInsp).ToList();
            if (receivingBill.Count > 0)
            {
                var labels = receivingBill.Select(p => p.LabelNo).Distinct().ToList();
                var whItemLabelList = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelDatas(labels);
                foreach (var sourceBill in receivingBill)
                {
                    // A label becomes Pass when the plan code view is A, the process mode is 继续使用
                    // or 留待使用, the re-judgement plan code is A, or the re-process mode is 继续使用. A
                    // bill whose label is not found is skipped silently, unlike in
                    // ChangeItemLabelInspectionResult.
                    if (sourceBill.ProductionUsagePlanCodeView == "A" ||
                        sourceBill.ProcessMode == ZENNOTIAProcessMode.继续使用 ||
                        sourceBill.ProcessMode == ZENNOTIAProcessMode.留待使用 ||
                        sourceBill.ReProdUsagePlanCodeView == "A" ||
                        sourceBill.ReProcessMode == ZENNOTIAProcessMode.继续使用)
                    {
                        var whItemLabel = whItemLabelList.FirstOrDefault(p => p.Label == sourceBill.LabelNo);
                        if (whItemLabel != null)
                        {                            
                            DB.Update<ItemLabel>()
                            .Set(p => p.InspectionResult, InspectionResult.Pass)
                            .Where(p => p.Id == whItemLabel.Id)
                            .Execute();
                        }
                    }

                }
            }
        }


        /// <summary>
        /// 仓库/新收货反检改判合格提交处理物料标签序列号状态
        /// </summary>
        /// <param name="grassSilkList"></param>
        public virtual void ChangeItemLabelInspectionResult(EntityList<GrassSilk> grassSilkList)
        {
            // Warehouse inspection bills come first: every label must exist, and packing labels
            // plus their serial-number rows are preloaded for the stock branch below.
            var whInspBills = grassSilkList.Where(p => p.GrassSilkSource == GrassSilkSource.WarehouseInsp).ToList();
            if (whInspBills.Count > 0)
            {
                List<string> whLabels = whInspBills.Select(p => p.LabelNo).Distinct().ToList();
                var whItemLabelList = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelDatas(whLabels);
                var whpackLabelList = ServiceResolver.Resolve<PackingLabelExController>().GetPackingLabelsNoView(whLabels);
                var whpackLabelIds = whpackLabelList.Select(p => p.Id).Distinct().ToList();
                var whpackLabelSnList = ServiceResolver.Resolve<PackingLabelSnController>().GetPackingLabelSns(whpackLabelIds);
                var invOnhandService = ServiceResolver.Resolve<InvOnhandController>();
                var interfaceService = ServiceResolver.Resolve<InterfaceController>();
                foreach (var whInspBill in whInspBills)
                {
                    //修改物料标签判定结果为特采
                    var whItemLabel = whItemLabelList.FirstOrDefault(p => p.Label == whInspBill.LabelNo);
                    if (whItemLabel == null)
                        throw new ValidationException("物料标签[{0}]不存在".L10nFormat(whInspBill.LabelNo));

                    // The label keeps its current result unless a rule below sets Pass. The
                    // re-judgement plan id, when present, replaces the original plan id throughout
                    // this branch.
                    var inspectionResult = whItemLabel.InspectionResult;//默认判定结果为原判定结果

                    var planId = whInspBill.ProductionUsagePlanId;
                    if (whInspBill.ReProductUsagePlanId != null) planId = whInspBill.ReProductUsagePlanId;
                    var model = new GrassSilkInspModel()
                    {
                        Label = whInspBill.LabelNo,
                        WarehouseUsagePlanId = planId
                    };
                    // The inspection side is given the new plan for this label through
                    // IGrassSilkInsp before any label row is written.
                    ServiceResolver.Resolve<IGrassSilkInsp>().UpdateGrassSilkBill(model);

                    // isProcess and isReProcess are true when, on the original side and on the
                    // re-judgement side respectively, the plan code is A or the mode is 继续使用.
                    bool isProcess = whInspBill.ProductionUsagePlanCodeView == "A" || whInspBill.ProcessMode == ZENNOTIAProcessMode.继续使用;
                    bool isReProcess = whInspBill.ReProdUsagePlanCodeView == "A" || whInspBill.ReProcessMode == ZENNOTIAProcessMode.继续使用;
                    // A label with no net weight only has its plan and result written to
                    // ItemLabel, plus its plan to the packing label with the same number.
                    if (whItemLabel.NetWeight == null)//生产通知单的物料标签的净重可以为空
                    {
                        if (isProcess || isReProcess)
                            inspectionResult = InspectionResult.Pass;

                        DB.Update<ItemLabel>()
                            .Set(p => p.ProductionUsagePlanId, planId)
                            .Set(p => p.InspectionResult, inspectionResult)
                            .Where(p => p.Id == whItemLabel.Id)
                            .Execute();
                        DB.Update<PackingLabelEx>().Set(p => p.ProductionUsagePlanId, planId).Where(p => p.No == whItemLabel.Label).Execute();
                    }
                    else
                    {
                        // With a net weight, only non-拉丝 bills are handled: the packing label must
                        // exist and both labels take the new plan. When the bill passes, the
                        // matching non-zero lot/LPN stock must exist and is audited through
                        // AuditOnhandAdjust. For 拉丝 bills with a net weight, nothing is written
                        // here.
                        if (whInspBill.PrimaryNameView != ProcessNameEnum.拉丝)//非拉丝
                        {
                            //更改标签计划、特采状态
                            var whPackLabel = whpackLabelList.FirstOrDefault(p => p.No == whInspBill.LabelNo);
                            if (whPackLabel == null)
                                throw new ValidationException("标签查询[{0}]不存在".L10nFormat(whInspBill.LabelNo));

                            DB.Update<ItemLabel>()
                               .Set(p => p.ProductionUsagePlanId, planId)
                               .Where(p => p.Label == whPackLabel.No)
                               .Execute();
                            DB.Update<PackingLabelEx>().Set(p => p.ProductionUsagePlanId, planId).Where(p => p.Id == whPackLabel.Id).Execute();
                            if (isProcess || isReProcess)
                            {
                                var whPackLabelSn = whpackLabelSnList.FirstOrDefault(p => p.PackingLabelId == whPackLabel.Id);
                                if (whPackLabelSn == null)
                                    throw new ValidationException("序列号状态表不存在条码是[{0}]的数据".L10nFormat(whInspBill.LabelNo));

                                // The serial-number row supplies the LPN, project, storer, task,
                                // on-hand state and item extension property used to find the exact
                                // non-zero lot/LPN stock in its storage location; a null location
                                // id is passed as 0.
                                var invOptionalParam = new InvOptionalParam()
                                {
                                    Lpn = whPackLabelSn.Lpn,
                                    ProjectNo = whPackLabelSn.ProjectNo,
                                    StorerCode = whPackLabelSn.StorerCode,
                                    TaskNo = whPackLabelSn.TaskNo,
                                    State = whPackLabelSn.OnhandState,
                                    ItemExtProp = whPackLabelSn.ItemExtProp,
                                };
                                var lotLpnOnhand = invOnhandService.GetLotLpnOnhandNotZero(whPackLabelSn.StorageLocationId.GetValueOrDefault(), whPackLabelSn.ItemId, whPackLabelSn.Lot, invOptionalParam);
                                if (lotLpnOnhand == null)
                                    throw new ValidationException("标签[{0}]，在序号状态表是【{1}】状态，在【批次与标签库存】没有找到可用库存"
                                        .L10nFormat(whInspBill.LabelNo, whPackLabelSn.SNState.ToLabel()));

                                var whItemlableList = new List<ItemLabel> { whItemLabel };
                                var sourceTypeDic = new Dictionary<double, LotLpnOnhand> { { whItemLabel.Id, lotLpnOnhand } };
                                // The adjustment is keyed by the item label id and tagged with the
                                // 草丝质量异常单 source type.
                                interfaceService.AuditOnhandAdjust(whInspBill.LabelNo, whItemlableList, sourceTypeDic, CYVIVO.Inventory.Task.SourceType.草丝质量异常单);
                            };
                        }
                    }
                }
            }

            //新收货反检
            var receivingInspBills = grassSilkList.Where(p => p.GrassSilkSource == GrassSilkSource.ReceivingInsp).ToList();
            // Receiving inspection bills: every label must exist, but only labels with no net
            // weight change. They take the re-judgement plan id when present, and become Pass when
            // either plan code is A.
            if (receivingInspBills.Count > 0)
            {
                List<string> receivingInspLabels = receivingInspBills.Select(p => p.LabelNo).Distinct().ToList();
                var receivingItemLabelList = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelDatas(receivingInspLabels);
                foreach (var receivingInspBill in receivingInspBills)
                {
                    //修改物料标签判定结果为特采
                    var receivingItemLabel = receivingItemLabelList.FirstOrDefault(p => p.Label == receivingInspBill.LabelNo);
                    if (receivingItemLabel == null)
                        throw new ValidationException("物料标签[{0}]不存在".L10nFormat(receivingInspBill.LabelNo));
                    if (receivingItemLabel.NetWeight == null)//生产通知单的物料标签的净重可以为空
                    {
                        //修改物料标签计划、特采状态
                        var planId = receivingInspBill.ProductionUsagePlanId;
                        var inspectionResult = receivingItemLabel.InspectionResult;//默认判定结果为原判定结果
                        if (receivingInspBill.ReProductUsagePlanId != null) planId = receivingInspBill.ReProductUsagePlanId;
                        if (receivingInspBill.ProductionUsagePlanCodeView == "A" || receivingInspBill.ReProdUsagePlanCodeView == "A")
                        {
                            inspectionResult = InspectionResult.Pass;
                        }
                        DB.Update<ItemLabel>()
                           .Set(p => p.ProductionUsagePlanId, planId)
                           .Set(p => p.InspectionResult, inspectionResult)
                           .Where(p => p.Id == receivingItemLabel.Id)
                           .Execute();
                        DB.Update<PackingLabelEx>().Set(p => p.ProductionUsagePlanId, planId).Where(p => p.No == receivingItemLabel.Label).Execute();
                    }
                }
            }
        }

        /// <summary>
        /// 生成出事件单以及创出库单并以虚仓出库操作完结
        /// </summary>
        /// <param name="lsItemLabels"></param>
        public virtual void CreateShippingOrderAndFinishForVirtual(List<ItemLabel> lsItemLabels)
        {
            // Null or empty input does nothing. Every exception raised inside, including
            // validation errors, is rethrown as a ValidationException whose message wraps the
            // original text.
            if(lsItemLabels != null && lsItemLabels.Count > 0)
            {
                try
                {
                    // Dates for the shipment come from the database clock rather than the
                    // application server.
                    DateTime dbTime = RepositoryFactory.Find<CYVIVO.Warehouses.Warehouse>().GetDbTime();
                    LinesideWarehouse txLinesideWarehouse = null;
                    LinesideWarehouseController linesideWarehouseController = ServiceResolver.Resolve<LinesideWarehouseController>();
                    // The line-side warehouse is resolved from the first label that has a
                    // MachineId (by machine, process and the 拉丝 business type); without such a
                    // label, the first label's process alone is used. The warehouse must exist,
                    // have a Warehouse and be of LibraryType Virtual.
                    var state = lsItemLabels.Where(p => p.MachineId != null).FirstOrDefault();
                    if (state != null)
                    {
                        txLinesideWarehouse = linesideWarehouseController.GetLinesideWarehouse(state.MachineId.Value, state.ProcessId.Value, BusinessType.拉丝);
                    }
                    else
                    {
                        txLinesideWarehouse = linesideWarehouseController.GetLinesideWarehouseByProcessId(lsItemLabels[0].ProcessId.Value, BusinessType.拉丝);
                    }
                    if (txLinesideWarehouse == null || txLinesideWarehouse.Warehouse == null)
                    {
                        throw new ValidationException("]没有维护拉丝工序的【{0}】的产线线边仓。".L10nFormat(BusinessType.拉丝.ToLabel()));
                    }
                    if(txLinesideWarehouse.Warehouse.LibraryType != CYVIVO.Warehouses.LibraryType.Virtual)
                    {
                        throw new ValidationException("【产线线边仓维护】的【入库仓库】：【{0}】应该是【虚拟】仓库".L10nFormat(txLinesideWarehouse.WarehouseName));
                    }

                    // One outbound event of order type 其他出库 is built, with one detail line per
                    // label, and passed to the shipping controller.
                    RemoteWorkFeedSOEvent remoteWorkFeedSOEvent = new RemoteWorkFeedSOEvent();
                    remoteWorkFeedSOEvent.RemoteSOEventList = new List<RemoteSOEvent>();

                    RemoteSOEvent callEvent = new RemoteSOEvent();
                    callEvent.OrderType = (int)CYVIVO.Core.Enums.OrderType.其他出库;
                    callEvent.PriorityType = 0;
                    callEvent.DeliveryDate = dbTime;
                    callEvent.IsWo = true;//从线边仓到虚拟仓
                    callEvent.IsWoShip = true;//从线边仓到虚拟仓
                    // The shipping order number comes from ShippingOrderService for this order
                    // type.
                    callEvent.ShippingOrderNo = ServiceResolver.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType((CYVIVO.Core.Enums.OrderType)callEvent.OrderType);
                    callEvent.PostingDate = dbTime;
                    // The shipper code depends on the current inventory organisation: one
                    // organisation value takes it from the reservation controller, and any other
                    // uses "*".
                    if (AppRuntime.InvOrg.Value.ToString() == "1610")
                        callEvent.ShipperCode = ServiceResolver.Resolve<CYVIVO.WMS.InvReservations.InvReservationController>().GetInvReservationStorerCode();
                    else
                        callEvent.ShipperCode = "*";

                    callEvent.ShippingWareHouseId = txLinesideWarehouse.WarehouseId;
                    callEvent.TransCode = "虚仓返检";

                    callEvent.DetailList = new List<RemoteSODTLEvent>();
                    // Lines are numbered from 1 in label order.
                    int lineNo = 0;
                    foreach (var item in lsItemLabels)
                    {
                        RemoteSODTLEvent dtlCallEvent = new RemoteSODTLEvent();

                        lineNo = lineNo + 1;
                        dtlCallEvent.LineNo = lineNo.ToString();
                        string noteNo = item.ProductionNoteNo;
                        ProductionNote productionNote = Query<ProductionNote>().Where(p => p.No == noteNo && p.NoteType == ProductionNoteType.草丝)
                                                             .LoadWithViewProperty().FirstOrDefault();
                        if(productionNote != null)
                        {
                            // The enterprise is set once, from the first label whose grass-silk
                            // note has a machine code that resolves to an enterprise. The header
                            // WorkOrderId is overwritten by every label whose note has a silk
                            // work-order link, so the last such label decides it.
                            if (callEvent.EnterpriseId == null && !productionNote.MachineCode.IsNullOrEmpty())
                            {
                                Enterprise enterpriseFrom = ServiceResolver.Resolve<EnterpriseController>().GetEnterpriseByCode(productionNote.MachineCode);
                                if (enterpriseFrom != null)
                                    callEvent.EnterpriseId = enterpriseFrom.Id;
                            }

                            SilkWOProdNote soProcessNote = Query<SilkWOProdNote>().Where(p => p.ProductionNoteId == productionNote.Id).LoadWithViewProperty().FirstOrDefault();
                            if (soProcessNote != null)
                            {
                                dtlCallEvent.WorkNo = soProcessNote.WorkOrder?.No;
                                callEvent.WorkOrderId = soProcessNote.WorkOrder?.Id;                                
                            }
                        }
                        dtlCallEvent.ItemId = item.ItemId;
                        // The expected quantity is the label's full net weight; the callers in
                        // this controller pass only labels with a positive NetWeight, and .Value
                        // would throw on null.
                        dtlCallEvent.ExpectQty = item.NetWeight.Value;

                        // When the header has a work order and the line has an item, the work
                        // order's non-deleted BOM row for that item supplies the reservation
                        // number and line. A null WorkOrderId fails the > 0 test, so no
                        // reservation is set.
                        if (callEvent.WorkOrderId > 0 && dtlCallEvent.ItemId > 0)
                        {
                            var workOrderBom = Query<WorkOrderBom>().Where(p => p.WorkOrderId == callEvent.WorkOrderId && p.ItemId == dtlCallEvent.ItemId && p.IsDelete != true).FirstOrDefault();
                            if (workOrderBom != null)
                            {
                                dtlCallEvent.ReservationNo = workOrderBom.ReserveNo;
                                dtlCallEvent.ReservationLineNo = workOrderBom.ReserveLineNo;
                            }
                        }
                        dtlCallEvent.AppointLotCode = item.Lot;
                        dtlCallEvent.ProductLot = item.ProductBatch;
                        callEvent.DetailList.Add(dtlCallEvent);
                    }
                    remoteWorkFeedSOEvent.RemoteSOEventList.Add(callEvent);
                    // The controller creates the shipping order and finishes it in one call.
                    // Afterwards NetWeight is set to 0 on every shipped label, which keeps them
                    // out of the NetWeight > 0 filters used elsewhere in this controller.
                    ServiceResolver.Resolve<ShippingOrderController>().CreateShippingOrderAndFinishForVirtual(remoteWorkFeedSOEvent);

                    var lsItemLabelIds = lsItemLabels.Select(p => p.Id).Distinct().ToList();
                    DB.Update<ItemLabel>().Set(x => x.NetWeight, 0m).Where(x => lsItemLabelIds.Contains(x.Id)).Execute();
                }
                catch (Exception ex)
                {
                    throw new ValidationException("虚仓出库失败：【{0}】".L10nFormat(ex.Message));
                }
            }
        }

        /// <summary>
        /// A QualityExceptionSilkSubmitEvent is published for a Processed bill, carrying its source
        /// number and type, plan, responsible people and process mode; any other status returns
        /// without publishing.
        /// </summary>
        private void SubmitEvent(GrassSilk bill)
        {
            if (bill.GrassSilkStatus != GrassSilkStatus.Processed)
            {
                return;
            }
            QualityExceptionSilkSubmitEvent @event = new QualityExceptionSilkSubmitEvent();
            @event.SourceNo = bill.GrassSilkSourceNo;
            // GrassSilkSource.Value throws if the source is null; both create methods require a
            // source.
            @event.SourceType = (int)bill.GrassSilkSource.Value;
            @event.ProductionUsagePlanId = bill.ProductionUsagePlanId;
            @event.Responsible = bill.Responsible;
            @event.JoinResponsible = bill.JoinResponsible;
            @event.ProcessMode = bill.ProductionUsagePlan?.PlanSolutionType;
            // The reported result is the re-inspection result when present, otherwise the original
            // inspection result, both sent as integers.
            if (bill.ReInspectionResult != null)
                @event.InspectionResult = (int)bill.ReInspectionResult.Value;
            else
                @event.InspectionResult = (int)bill.InspectionResult;
            // This is the same override as for the label data in SumbitData: a 留待使用 plan with a
            // re-judgement plan reports the re-judgement plan's id and mode.
            if (bill.ProductionUsagePlan?.PlanSolutionType == ZENNOTIAProcessMode.留待使用 && bill.ReProductUsagePlan != null)
            {
                @event.ProductionUsagePlanId = bill.ReProductUsagePlan.Id;
                @event.ProcessMode = bill.ReProductUsagePlan?.PlanSolutionType;
            }
            AppRuntime.EventBus.Publish(@event);
        }

        /// <summary>
        /// 调整库存
        /// </summary>
        /// <param name="itemLabels"></param>
        /// <param name="remark"></param>
        /// <param name="isWhReturn"></param>
        private void InvAdjust(List<ItemLabel> itemLabels, string remark, bool isWhReturn)
        {
            // Only labels not already Pass get a stock adjustment. Their lot/LPN stock must exist
            // with a positive available quantity, and one 其他调整单 moves the label's net weight to
            // the Available state with reason 0 and the given remark.
            itemLabels.ForEach(itemLabel =>
            {
                if (itemLabel.InspectionResult != InspectionResult.Pass)
                {
                    var invOnhand = ServiceResolver.Resolve<PackingLabelExController>().GetLotLpnOnhand(itemLabel);
                    if (invOnhand == null || invOnhand.AvailableQty <= 0)
                        throw new ValidationException("物料标签[{0}]的库存不存在".L10nFormat(itemLabel.Label));
                    ServiceResolver.Resolve<InvAdjustController>().SubmitAdjustData(new WMS.INV.Interfaces.Datas.SubmitAdjustData()
                    {
                        LocCode = invOnhand.StorageLocation.Code,
                        BarcodeList = new List<string>() { itemLabel.Label },
                        LowSnList = new List<string>() { itemLabel.Label },
                        LotLpnOnhandId = invOnhand.Id,
                        NewState = (int)OnhandState.Available,
                        Qty = itemLabel.NetWeight.GetValueOrDefault(),
                        OrderType = (int)OrderType.其他调整单,
                        WarehouseId = invOnhand.WarehouseId,
                        ReasonId = 0,
                        Remark = remark,
                        sourceType = CYVIVO.Inventory.Task.SourceType.草丝质量异常单
                    });
                }
            });
            // Every label passed in, including those skipped above, is then marked Pass.
            var labels = itemLabels.Select(p => p.Label).ToList();
            InvAdjustUpdateLabelState(labels, isWhReturn);
        }

        /// <summary>
        /// 更新库存调整的物料标签状态
        /// </summary>
        /// <param name="labels"></param>
        /// <param name="isWhReturn"></param>
        private void InvAdjustUpdateLabelState(List<string> labels, bool isWhReturn)
        {
            // Labels are updated in chunks, with 1000 passed as the chunk size. Each chunk sets
            // InspectionResult Pass on ItemLabel (and IsWhReturn Yes when isWhReturn is set), then
            // Pass on PackingLabelEx rows whose No matches.
            labels.SplitDataExecute(splitLabels =>
            {
                var query = DB.Update<ItemLabel>();
                if (isWhReturn)
                    query.Set(x => x.IsWhReturn, YesNo.Yes);
                query.Where(x => splitLabels.Contains(x.Label));
                query.Set(x => x.InspectionResult, InspectionResult.Pass);
                query.Execute();
                DB.Update<PackingLabelEx>().Where(x => splitLabels.Contains(x.No)).Set(x => x.InspectionResult, InspectionResult.Pass).Execute();
            }, 1000);
        }


        /// <summary>
        /// 撤销草丝
        /// </summary>
        /// <param name="billId"></param>
        public virtual void CancelGrassSilk(double billId)
        {
            // Cancelling keeps the history in one transaction. The original row is set to Cancel,
            // and a copy with a new id and number is saved as Pending, pointing back through
            // OldBillNo, with no processing date and an empty Responsible.
            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // The original is loaded before the status update, so the copy is cloned from its
                // pre-cancel values.
                var model = RF.GetById<GrassSilk>(billId, new EagerLoadOptions().LoadWithViewProperty());
                DB.Update<GrassSilk>().Set(p => p.GrassSilkStatus, GrassSilkStatus.Cancel)
                .Where(p => p.Id == billId).Execute();
                GrassSilk bill = new GrassSilk();
                bill.Clone(model);
                bill.GenerateId();
                bill.OldBillNo = model.No;//保存原来的单号
                bill.No = GetNo();
                bill.GrassSilkStatus = GrassSilkStatus.Pending;
                bill.ProcessingDate = null;
                bill.Responsible = "";
                RepositoryFactory.Save(bill);
                tx.Complete();
            }
        }

        /// <summary>
        /// 保存计划/处理意见
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="processMode"></param>
        /// <param name="productionUsagePlanId"></param>
        /// <param name="specificPlanDes"></param>
        /// <param name="joinResponsible"></param>
        public virtual void SaveSpecificPlanDes(List<double> idList, ZENNOTIAProcessMode? processMode, double? productionUsagePlanId, string specificPlanDes, string joinResponsible)
        {
            // One UPDATE writes mode, plan, plan description and JoinResponsible onto every bill
            // whose id is in idList, using the arguments as given; Responsible itself is left
            // untouched.
            using (SingleTransactionScope tx = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                DB.Update<GrassSilk>().Set(p => p.ProcessMode, processMode).Set(p => p.ProcessMode, processMode)
                    .Set(p => p.ProductionUsagePlanId, productionUsagePlanId)
                .Set(p => p.SpecificPlanDes, specificPlanDes).Set(p => p.JoinResponsible, joinResponsible).Where(p => idList.Contains(p.Id)).Execute();
                tx.Complete();
            }
        }

        /// <summary>
        /// 修改物料标签批次号和色母粒批次
        /// </summary>
        /// <param name="grass"></param>
        /// <param name="itemLabels"></param>
        private void UpdateItemLabelAndOnhandLotInfo(GrassSilk grass, EntityList<ItemLabel> itemLabels)
        {
            // This runs only when a new colour-master number is entered. OnhandLot is then
            // required, and the bill's label must be in the snapshot taken by SumbitData.
            if (grass.NewColorMasterNo.IsNullOrEmpty()) return;
            if (grass.OnhandLot.IsNullOrEmpty()) throw new ValidationException("数据异常，库存批次号不能为空，单据号[{0}]。".L10nFormat(grass.No));
            var itemLabel = itemLabels.FirstOrDefault(p => p.Label == grass.LabelNo);
            if (itemLabel == null) throw new ValidationException("单据号[{0}]物料标签[{1}]不存在。".L10nFormat(grass.No, grass.LabelNo));
            // Stock lots change only for labels with a positive net weight; the label fields are
            // updated in either case.
            if (itemLabel.NetWeight > 0) ChangeLot(grass, itemLabel);
            ChangeLabelLot(grass, itemLabel);
        }

        /// <summary>
        /// 新增批次库存，并把物料标签的批次和色母粒批次改成我库存的色母粒批次
        /// </summary>
        /// <param name="itemLabel"></param>
        private void ChangeLot(GrassSilk grass, ItemLabel itemLabel)
        {
            // The target lot is WireDrawingLot for 拉丝 bills and OnhandLot for all others; nothing
            // happens when the label is already on that lot.
            if (grass.Process.PrimaryName == ProcessNameEnum.拉丝 && grass.WireDrawingLot == itemLabel.Lot) return;
            if (grass.Process.PrimaryName != ProcessNameEnum.拉丝 && grass.OnhandLot == itemLabel.Lot) return;
            var onhandLot = grass.Process.PrimaryName == ProcessNameEnum.拉丝 ? grass.WireDrawingLot : grass.OnhandLot;
            var lot = Query<Inventory.Commom.Lot>().Where(p => p.Code == onhandLot).LoadWithViewProperty().FirstOrDefault();
            // If no lot with the target code exists, one is cloned from the label's current lot
            // and saved. The clone is renamed to the target code (also in LotAtt07) and given the
            // bill's batch number in LotAtt04 and the new colour-master batch.
            if (lot == null)
            {
                var onhandlotInfo = Query<Inventory.Commom.Lot>().Where(p => p.Code == itemLabel.Lot).FirstOrDefault();
                lot = new Inventory.Commom.Lot();
                lot.Clone(onhandlotInfo);
                lot.Code = onhandLot;
                lot.LotAtt07 = onhandLot;
                lot.LotAtt04 = grass.BatchNo;
                lot.ColorMasterBatch = grass.NewColorMasterNo;
                RepositoryFactory.Save(lot);
            }
            var vm = new ChangeLotViewModel()
            {
                Batch2 = true,
                Lot = lot,
                LabelNos = new List<string>() { itemLabel.Label },
                ItemId = itemLabel.ItemId,
            };
            // InvProcessController moves the label's stock to that lot, with Batch2 set and the
            // label passed along.
            ServiceResolver.Resolve<WMS.INV.Process.InvProcessController>().ChangeLot(vm, true, itemLabel);
        }

        /// <summary>
        /// 更新物料标签色母粒批次号
        /// </summary>
        /// <param name="itemLabel"></param>
        private void ChangeLabelLot(GrassSilk grass, ItemLabel itemLabel)
        {
            // For non-拉丝 bills nothing is written when OnhandLot already equals the label's lot,
            // whatever the colour-master batch.
            if (grass.Process.PrimaryName != ProcessNameEnum.拉丝 && grass.OnhandLot == itemLabel.Lot) return;
            if (grass.Process.PrimaryName == ProcessNameEnum.拉丝)
            {
                // For 拉丝 bills the method returns when colour batch, mixed batch (OnhandLot),
                // product batch and lot (WireDrawingLot) all match already; otherwise it writes
                // all four and sets IsColorMasterChange.
                if (grass.NewColorMasterNo == itemLabel.ColorMasterBatch && grass.OnhandLot == itemLabel.MixedBatchNo && grass.BatchNo == itemLabel.ProductBatch && grass.WireDrawingLot == itemLabel.Lot) return;
                DB.Update<ItemLabel>().Where(p => p.Label == grass.LabelNo)
                .Set(p => p.ColorMasterBatch, grass.NewColorMasterNo)
                .Set(p => p.MixedBatchNo, grass.OnhandLot)
                .Set(p => p.ProductBatch, grass.BatchNo)
                .Set(p => p.Lot, grass.WireDrawingLot)
                .Set(p => p.IsColorMasterChange, YesNo.Yes).Execute();
            }
            else
            {
                // For other bills the lot comes from OnhandLot. The packing label with the same
                // number is updated too, through PackingLabelExService, under the 批次转换 operation
                // type.
                if (grass.NewColorMasterNo == itemLabel.ColorMasterBatch && grass.OnhandLot == itemLabel.Lot && grass.BatchNo == itemLabel.ProductBatch) return;
                DB.Update<ItemLabel>().Where(p => p.Label == grass.LabelNo)
               .Set(p => p.ColorMasterBatch, grass.NewColorMasterNo)
               .Set(p => p.Lot, grass.OnhandLot)
               .Set(p => p.ProductBatch, grass.BatchNo)
               .Set(p => p.IsColorMasterChange, YesNo.Yes).Execute();
                //修改整包装箱标签
                ServiceResolver.Resolve<PackingLabelExService>().UpdatePackingLabels(new List<string>() { grass.LabelNo }, e =>
                      {
                          e.Set(p => p.ColorMasterBatch, grass.NewColorMasterNo);
                          e.Set(p => p.Lot, grass.OnhandLot);
                          e.Set(p => p.ProductBatch, grass.BatchNo);
                      }, OperateType.批次转换, "批次转换".L10N());
            }
        }
    }
}

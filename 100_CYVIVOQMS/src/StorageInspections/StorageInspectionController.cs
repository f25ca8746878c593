/*
 * Manages warehouse inspection orders keyed by delivery number. CreateStorageInspection finds or
 * creates the order for a delivery, adds one detail line per label and recomputes the order's
 * quantity from all its lines. DeleteStorageInspection removes a line and drops the order once it
 * has no lines left. Save and Submit both run MatchResult to stamp line judgments and the order's
 * overall result before persisting in a transaction; the order's status decides whether that pass
 * is a first inspection or a recheck. Submit also publishes a delivery-note event, raises an andon
 * for each failed line and, on a first inspection, creates quality exception records.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.QMS.QualityExceptions.Lawns;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.QMS.StorageInspections;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.WMS.Shipment.Deliverys;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionDesigns;
using CYVIVO.EventMessages.QMS.QualityExceptions;
using CYVIVO.Services;

namespace CYVIVO.QMS.StorageInspections
{
    public class StorageInspectionController : DomainController, IStorageInspectionInterface
    {
        /// <summary>
        /// 获取交货单信息
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public virtual DeliveryNote GetDeliveryPlan(string no)
        {
            // Returns null when no delivery note has this number; if several share it, the first
            // row the query yields is returned.
            var q = Query<DeliveryNote>().Where(p => p.No == no);
            return q.FirstOrDefault();
        }

        /// <summary>
        /// 创建/更新检验计划
        /// 传进来的条码，状态已经核实无误
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public double CreateStorageInspection(CreateStorageInspectionParam data)
        {
            // The delivery number is the key that groups all lines into one order, so null or
            // empty values are rejected before any lookup or save.
            if (data.DeliveryNo.IsNullOrEmpty())
            {
                throw new ValidationException("发运单不能为空");
            }
            var storageInspection = Query<StorageInspection>()
                        .Where(m => m.DeliveryNo == data.DeliveryNo)
                        .FirstOrDefault();

            if (storageInspection != null)
            {
                // An existing order keeps a comma-separated list of project numbers, and a new one
                // is appended only if it is not already an exact item in it. For example, "P1,P2"
                // plus "P2" stays unchanged, while "P1,P2" plus "P3" becomes "P1,P2,P3".
                var ContractNoArray = storageInspection.ContractNo.Split(',').ToList();
                if (!ContractNoArray.Contains(data.ProjectNo))
                {
                    storageInspection.ContractNo = storageInspection.ContractNo + "," + data.ProjectNo;
                }
            }
            else
            {
                storageInspection = new StorageInspection();
                var ContractNo = data.ProjectNo;
                storageInspection.GenerateId();
                // The order number comes from the number rule configured for StorageInspection.
                // Without a config or a rule id, creation stops with a validation error before
                // anything is saved.
                var config = ConfigService.GetConfig(new NoConfig(), typeof(StorageInspection));
                if (config == null || !config.NumberRuleId.HasValue)
                    throw new ValidationException("未找到单号配置规则，请配置".L10N());
                // One segment is requested and the first value is used as the order number.
                var Code = ((IServiceResolver)AppRuntime.Service).Resolve<NumberRuleController>().GenerateSegment(
                                     Convert.ToDouble(config.NumberRuleId), 1, default(DataEntity)).FirstOrDefault();
                storageInspection.CheckNo = Code;
                storageInspection.DeliveryNo = data.DeliveryNo;
                storageInspection.CustomerName = data.CustomerName;
                // This holds only the first line's quantity; it is replaced below by the sum over
                // all lines of the order.
                storageInspection.DeliveryQty = data.Qty;
                storageInspection.ContractNo = ContractNo;
                storageInspection.InspectionStatus = InspectionStatusEnum.WaitInspection;
            }

            // The order is saved before the detail line so that its Id can be stored on the line.
            RepositoryFactory.Save(storageInspection);

            // A production note that cannot be found leaves ProductionNoteId null instead of
            // failing the call.
            var productionNote = Query<ProductionNote>().Where(m => m.No == data.ProductionNoteNo).FirstOrDefault();

            var detail = new InspectionDetail()
            {
                PackageNo = data.PackageNo,
                LabelNo = data.LabelNo,
                PackingLabelQty = data.Qty,
                StorageInspectionId = storageInspection.Id,
                VolumeNo = data.VolumeNoSortie,
                Judgment = null,
                ProductModel = data.ItemSpecificationModel,
                ProductionNoteId = (productionNote == null ? (double?)null : productionNote.Id),
                ItemId = data.ItemId
            };

            detail.GenerateId();
            RepositoryFactory.Save(detail);
            //修改检验件数
            var deliveryQty = Query<InspectionDetail>().Where(p => p.StorageInspectionId == storageInspection.Id)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()).Sum(p => p.PackingLabelQty);
            // The quantity is re-summed from every line of the order, including the one just
            // saved. For example, lines of 10 and 15 give 25, so the total stays right however
            // many labels are added.
            DB.Update<StorageInspection>().Set(p => p.DeliveryQty, deliveryQty).Where(p => p.Id == storageInspection.Id).Execute();
            return detail.Id;
        }

        /// <summary>
        /// 删除明细
        /// </summary>
        /// <param name="deliveryNo">发运单</param>
        /// <param name="packingLabelNo">标签</param>
        public bool DeleteStorageInspection(string deliveryNo, string packingLabelNo)
        {
            //检查是否有删除的条目
            var q = Query<InspectionDetail>().Where(m => m.LabelNo == packingLabelNo && m.StorageInspection.DeliveryNo == deliveryNo);
            // Only the first line of that delivery whose label equals the given text is removed
            // per call.
            var detail = q.FirstOrDefault();
            // A line that does not exist counts as success, so repeating a delete returns true
            // without doing anything.
            if (detail == null)
            {
                //没有的，直接返回就可以了
                return true;
            }
            // The line delete, the quantity update and the possible order delete run in one scope
            // that is completed only after the last step.
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                double StorageInspectionId = detail.StorageInspectionId;

                //删除条目
                DB.Delete<InspectionDetail>().Where(m => m.Id == detail.Id).Execute();

                var storageInspection = RF.GetById<StorageInspection>(StorageInspectionId);
                //更新检验单的数量
                decimal DeliveryQty = Convert.ToDecimal(storageInspection.DeliveryQty) - detail.PackingLabelQty;
                // Here the quantity is decremented by the removed line instead of being re-summed.
                // For example, 25 minus a line of 10 leaves 15.
                DB.Update<StorageInspection>().Set(m => m.DeliveryQty, DeliveryQty).Where(m => m.Id == StorageInspectionId).Execute();

                //样本条目为空的话，将检验单删除
                var details = Query<InspectionDetail>().Where(m => m.StorageInspectionId == StorageInspectionId).ToList();
                // Once the last line is gone the order itself is deleted, so a later
                // CreateStorageInspection for that delivery builds a new order with a new number.
                if (details.Count == 0)
                {
                    //删除
                    DB.Delete<StorageInspection>().Where(m => m.Id == StorageInspectionId).Execute();
                }
                scope.Complete();
            }
            return true;
        }

        /// <summary>
        /// Works only in memory; callers save the entities afterwards. On a first inspection, every
        /// line gets a judgment from ResultEnumRead, with NG mapped to NG and anything else to OK,
        /// plus the current time and inspector. On a recheck, only lines that carry an
        /// AgainJudgment get the recheck inspector and time.
        /// </summary>
        private void MatchResult(StorageInspection insp, EntityList<InspectionDetail> details, bool isRecheck)
        {
            #region 置判定
            foreach (var d in details)
            {
                // Every line is marked Modified before the recheck skip, so lines without an
                // AgainJudgment are still saved.
                d.PersistenceStatus = PersistenceStatus.Modified;
                //复判状态和初判分开
                if (isRecheck)
                {
                    if (d.AgainJudgment == null)
                    {
                        continue;
                    }
                    d.AgainInspectorId = AppRuntime.IdentityId;
                    d.AgainTime = DateTime.Now;
                }
                else
                {
                    d.Judgment = d.ResultEnumRead == OKORNG.NG ? ResultJudgmentEnum.NG : ResultJudgmentEnum.OK;
                    d.CheckTime = DateTime.Now;
                    d.InspectorId = AppRuntime.IdentityId;
                }
            }

            // The order is judged NG if any line's FinishResultEnumRead is NG and OK otherwise; an
            // empty detail list gives OK.
            insp.PersistenceStatus = PersistenceStatus.Modified;

            //详情里面没有不合格的，就是合格啊
            insp.ResultJudgment = details.Any(p => p.FinishResultEnumRead == ResultJudgmentEnum.NG) ? ResultJudgmentEnum.NG : ResultJudgmentEnum.OK;
            #endregion
        }

        #region 页面动作

        public virtual void Save(StorageInspection insp, EntityList<InspectionDetail> details)
        {
            //是否已经完成初检验
            var isRechek = insp.InspectionStatus == InspectionStatusEnum.Inspectioned;
            // Judgments are computed before the scope opens, so the status change and both saves
            // commit together.
            MatchResult(insp, details, isRechek);

            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Saving moves an order not yet inspected to Inspecting. An inspected order keeps
                // its status, so a later Submit runs as a recheck.
                if (!isRechek)
                    insp.InspectionStatus = InspectionStatusEnum.Inspecting;
                // The order is saved before its lines.
                RepositoryFactory.Save(insp);
                RepositoryFactory.Save(details);
                scope.Complete();
            }
        }

        public virtual void Submit(StorageInspection insp, EntityList<InspectionDetail> details)
        {
            // The status is read before it is overwritten with Inspectioned; an order already
            // inspected is handled as a recheck, which skips the defect-code check and the
            // exception records.
            var isRecheck = insp.InspectionStatus == InspectionStatusEnum.Inspectioned;
            // On a first inspection, any line whose ResultEnumRead is NG and has no defect codes
            // stops the submit with a validation error before anything is saved.
            insp.InspectionStatus = InspectionStatusEnum.Inspectioned;
            //如果不合格，必须要判定不合格原因

            if (!isRecheck && details.Any(p => p.ResultEnumRead == OKORNG.NG && p.JoinDefectCodes.IsNullOrEmpty()))
                throw new ValidationException("不合格时，缺陷代码必填");

            //如果为空，各项判定全为合格，不然卡控保存不了
            foreach (var detail in details)
            {
                // Each of the seven item checks that was left null is set to OK before the
                // judgments are computed.
                detail.Package = detail.Package ?? OKORNG.OK;
                detail.Plug = detail.Plug ?? OKORNG.OK;
                detail.Paper = detail.Paper ?? OKORNG.OK;
                detail.LabelP = detail.LabelP ?? OKORNG.OK;
                detail.GrassRollDeviation = detail.GrassRollDeviation ?? OKORNG.OK;
                detail.GrassRollDeformation = detail.GrassRollDeformation ?? OKORNG.OK;
                detail.CodeConfirme = detail.CodeConfirme ?? OKORNG.OK;
            }


            // MatchResult runs after the defaults are filled, so the results reflect the completed
            // item checks.
            MatchResult(insp, details, isRecheck);
            using (var scope = DbAccesserFactory.TransactionScope(QmsEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(insp);
                RepositoryFactory.Save(details);
                // The event and the andons are raised inside the same scope as the saves, before
                // it is completed.
                SubmitEvent(insp, details);
                // Quality exception records are created only on a first inspection, so a recheck
                // creates none.
                if (!isRecheck)
                    CreateExceptionBill(insp, details);
                scope.Complete();
            }
        }

        /// <summary>
        /// 按检验单查询明细行 不提供自定义查询条件来进行查询
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="orderInfos"></param>
        /// <returns></returns>
        public virtual EntityList<InspectionDetail> GetInspectionDetailList(double Id, PagingInfo pagingInfo, IList<OrderInfo> orderInfos)
        {
            
            // Returns all lines of the given order, with view properties loaded eagerly.
            var data = Query<InspectionDetail>()
                   .Where(c => c.StorageInspectionId == Id)
                   .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return data;
        }

        /// <summary>
        /// 按查询条件查询入库检验单
        /// </summary>
        public virtual EntityList<StorageInspection> GetItems(StorageInspectionCriteria criteria)
        {
            var q = Query<StorageInspection>();
            // Each criterion that is set narrows the query. Order number, contract and customer
            // match by substring, while the deal scenario and status must match exactly.
            if (criteria.CheckNo.IsNotEmpty()) q.Where(p => p.CheckNo.Contains(criteria.CheckNo));
            if (criteria.ContractNo.IsNotEmpty()) q.Where(p => p.ContractNo.Contains(criteria.ContractNo));
            if (criteria.CustomerName.IsNotEmpty()) q.Where(p => p.CustomerName.Contains(criteria.CustomerName));
            if (criteria.DealScenarios.HasValue) q.Where(p => p.DealScenarios == criteria.DealScenarios);
            if (criteria.InspectionStatus.HasValue) q.Where(p => p.InspectionStatus == criteria.InspectionStatus);
            if (criteria.CreateDate != null)
            {
                // The create-date bounds are inclusive at both ends, and either one may be given
                // alone.
                if (criteria.CreateDate.BeginValue.HasValue) q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                if (criteria.CreateDate.EndValue.HasValue) q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
            }
            // The caller's sort order applies when one is given; otherwise the newest orders come
            // first.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) q.OrderBy(criteria.OrderInfoList);
            else q.OrderByDescending(p => p.CreateDate);
            return q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
        #endregion

        /// <summary>
        /// 提交后，固定流程将提示
        /// </summary>
        /// <param name="insp"></param>
        /// <param name="details"></param>
        void SubmitEvent(StorageInspection insp, EntityList<InspectionDetail> details)
        {
            // One event is built for the whole delivery, carrying the order's result label and the
            // current user's name. Only lines whose final result is NG are added to its details.
            var billEvent = new StorageInsp2DeliveryNoteEvent();
            billEvent.DeliveryNo = insp.DeliveryNo;
            billEvent.Supervision = ((ResultJudgmentEnum?)insp.ResultJudgment).ToLabel();
            billEvent.SupervisionPeople = AppRuntime.Identity.Name;
            billEvent.DealScenarios = insp.DealScenarios;
            billEvent.Details = new List<StorageInsp2DeliveryNoteDetail>();
            details.Where(p => p.FinishResultEnumRead == ResultJudgmentEnum.NG)
                .ForEach(d =>
                {
                    var sub = new StorageInsp2DeliveryNoteDetail();
                    sub.PackageNo = d.PackageNo;
                    sub.LabelNo = d.LabelNo;
                    sub.Supervision = d.FinishResultEnumRead;
                    // Each NG line must have an ItemId here, because reading Value on an empty
                    // nullable throws.
                    sub.ItemId = d.ItemId.Value;
                    sub.VolumeNoSortie = d.VolumeNo;
                    billEvent.Details.Add(sub);
                    //生成安灯单
                    //手动安灯的描述要写详细
                    var AndoonDes = "消息类型：装柜异常";
                    // The andon text joins its fields with newlines. One andon is created per NG
                    // line, and all of them point to the same order Id and number.
                    AndoonDes += "\n交货单号：" + insp.DeliveryNo;
                    AndoonDes += "\n客户名称：" + insp.CustomerName;
                    AndoonDes += "\n上级条码：" + d.PackageNo;
                    AndoonDes += "\n条码：" + d.LabelNo;
                    AndoonDes += "\n卷号：" + d.VolumeNo;
                    AndoonDes += "\n综合判定：不合格";
                    AndoonDes += "\n处理方案：返工返修";
                    ((IServiceResolver)AppRuntime.Service).Resolve<IAndonManage>().CreateAndonManageStorageInspection(insp.Id, insp.CheckNo, AndoonDes);
                
                });
            // The event is published after every NG line has been added and its andon created.
            AppRuntime.EventBus.Publish(billEvent);
        }

        /// <summary>
        /// 提交后，生成质量异常单
        /// 即放行让货
        /// </summary>
        /// <param name="insp"></param>
        /// <param name="detailList"></param>
        void CreateExceptionBill(StorageInspection insp, EntityList<InspectionDetail> detailList)
        {
            //综合判定为不合格
            if (insp.ResultJudgment == ResultJudgmentEnum.NG && (insp.DealScenarios == ZENNOTIAProcessMode.Request || insp.DealScenarios == null))
            {
                #region 同一批次品仅生成一张让货单，并将明细不合格代码拼接上
                //同批次品
                var groupDetailsArray = detailList.GroupBy(p => p.DefectCodes);
                // Runs only when the overall result is NG and the deal scenario is Request or
                // unset. Lines are grouped by DefectCodes, and each group's non-null DefectDesc
                // values are joined with commas and written back onto every line of that group.
                // For example, two lines with the same codes and descriptions "scratch" and "dent"
                // both become "scratch,dent". A group with no description gets null.
                EntityList<InspectionDetail> newDetailList = new EntityList<InspectionDetail>();
                //产生新的明细
                foreach (var item in groupDetailsArray)
                {
                    //重新整理不合格描述
                    String refktbz = null;
                    var bz = item.ToList().Where(p => p.DefectDesc != null).Select(p => p.DefectDesc).ToList();
                    if (bz.Count > 0)
                        refktbz = string.Join(",", bz);
                    var list = item.ToList();
                    foreach (var fram in list)
                    {
                        // This overwrites DefectDesc on the detail entities themselves, not on
                        // copies.
                        fram.DefectDesc = refktbz;
                        newDetailList.Add(fram);
                    }
                }
                #endregion
                // Only NG lines from the regrouped list produce records, one record per line, in
                // group order.
                var newDetails = newDetailList.Where(p => p.FinishResultEnumRead == ResultJudgmentEnum.NG).ToList();
                foreach (var detail in newDetails)
                {
                    var info = new QualityExceptionLawnInfo();
                    info.ProductionNoteId = detail.ProductionNoteId;
                    info.SourceNo = insp.CheckNo;
                    info.ProductModel = detail.ProductModel;
                    info.ParentLabel = detail.PackageNo;
                    info.LabelNo = detail.LabelNo;
                    info.VolumeNoSortie = detail.VolumeNo;
                    info.DefectIds = detail.DefectCodes;
                    info.DefectCodes = detail.JoinDefectCodes;
                    info.DefectDescription = detail.DefectDesc;
                    info.SourceType = 4;
                    // The exception area takes the label quantity of the line.
                    info.ExceptionArea = detail.PackingLabelQty;
                    // ProcessMode is set only for the Request scenario; an unset scenario leaves
                    // it at its default.
                    if (insp.DealScenarios == ZENNOTIAProcessMode.Request)
                        info.ProcessMode = ZENNOTIAProcessMode.Request;
                    info.ProcessByName = insp.DealUsers;
                    info.ProductId = detail.ItemId;
                    ((IServiceResolver)AppRuntime.Service).Resolve<LawnController>().CreateLawnDetail(info);
                }
            }
        }

        /// <summary>
        /// Follows the order's lines to their distinct production note ids, then to the design ids
        /// of those notes' production volumes, and returns the design attachments that have a file
        /// URL.
        /// </summary>
        public virtual EntityList<ProductionDesignAttachment> GetProductionDesignAttachmentById(double id)
        {
            var inspecitonDetails = Query<InspectionDetail>().Where(p => p.StorageInspectionId == id).ToList();
            var productionNoteIds = inspecitonDetails.Where(p => p.ProductionNoteId.HasValue).Select(p => p.ProductionNoteId).Distinct().ToList();
            IList<double> productionDesignIds = Query<ProductionVolume>().Where(p => productionNoteIds.Contains(p.ProductionNoteId)).Select(p => p.ProductionDesignId).ToList<double>(null);
            var productionDesignAttachments = Query<ProductionDesignAttachment>().Where(p => productionDesignIds.Contains(p.ProductionDesignId) && p.FileUrl != null).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return productionDesignAttachments;
        }
    }
}

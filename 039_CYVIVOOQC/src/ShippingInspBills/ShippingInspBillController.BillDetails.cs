/*
 * Merges finished-product inspection bills, builds detail views that expand stored defect ids into
 * codes and descriptions, and saves inspection reports, sample values and cyclic-inspection state.
 * MergeBill loads the chosen bills, clones one into a new bill and saves it together with
 * MergeMethod's work in one OQC transaction. GetViewInspBillDetails and GetWritingReportDetails
 * both pass through GetDetailList, which relies on GetDefectIds to fetch every needed defect in
 * one call. UpdateRecurInspDetail feeds each cyclic detail to SubmitRecurInspDetail, which updates
 * the recurring-inspection row and writes a history record. The two audit handlers react only to
 * events for this bill type.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Linq.Expressions;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Web;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.ItemInspCharacteristicses;
using CYVIVO.QMS.Configs;
using CYVIVO.Warehouses;
using CYVIVO.WorkFlow;
using CYVIVO.CSM;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Defects;
using CYVIVO.Data;

namespace CYVIVO.OQC.ShippingInspBills
{
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        #region public virtual
        /// <summary>
        /// 合并成品检验单
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual ShippingInspBill MergeBill(List<double> ids)
        {
            //查询所有选中成品检验单
            var qer = Query<ShippingInspBill>();
            // When ids is empty no filter is added, so the query is not narrowed to any selection.
            if (ids.Count > 0)
                qer.Where(ExpressionEx.CreateContainsExpression<ShippingInspBill>(ids, "x", "Id"));
            EntityList<ShippingInspBill> rets = qer.ToList();

            rets.ForEach(p =>
            {
                // A single bill holding a cyclic inspection detail aborts the whole merge, before
                // anything is created or saved.
                if (p.DetailList.Any(k => k.InspectionCategory == InspectionCategory.CyclicInspection))
                {
                    throw new ValidationException(StringExtension.L10nFormat("单据{0}包含周期检项目，不支持合并单据。", p.No));
                }
            });

            EntityList<ShippingInspBill> list = new EntityList<ShippingInspBill>();
            // Creation-time order drives the joins below, so bills created as A (batch "B1") then
            // B (batch "B2") give BatchNo "B1,B2"; empty values are skipped.
            list.AddRange(rets.OrderBy(p => p.CreateDate).ToList()); //按成品检验单建单时间正序排序，单据详情的位置信息：itemPos也是按照成品检验单建单时间正序排序赋值的；
            //批次号:多个成品检验单批次号逗号分割后去重，作为新成品检验单的批次号
            ShippingInspBill newBill = new ShippingInspBill();
            // The template is the first bill in rets, the query result, not the sorted list; its
            // fields are copied before the merge-specific values below overwrite some of them.
            newBill.Clone(rets.FirstOrDefault()); //根据第一张成品检验单克隆新建一张成品检验单
            newBill.GenerateId();
            newBill.No = GetShipInspBillNo();

            // Quantities are added up, e.g. bills of 100 and 50 give a merged Qty of 150.
            newBill.Qty = list.Sum(p => p.Qty);
            newBill.BatchNo = string.Join(",", list.Where(p => p.BatchNo.IsNotEmpty()).Select(p => p.BatchNo));
            newBill.ReceiveRecordNo = string.Join(",", list.Where(p => p.ReceiveRecordNo.IsNotEmpty()).Select(p => p.ReceiveRecordNo));

            // Standard links and versions are cleared, and the status is reset to NotStart with
            // MergeState.MergeBill. PersistenceStatus.New makes the save insert a row even though
            // the fields were cloned.
            newBill.ItemStandardId = null;
            newBill.CategoryStandardId = null;
            newBill.ProductStandardVer = null;
            newBill.CategoryStandardVer = null;
            newBill.IsMerge = false;
            newBill.InspectionStatus = InspectionStatus.NotStart;
            newBill.MergeState = MergeState.MergeBill;
            newBill.PersistenceStatus = PersistenceStatus.New;

            // The new bill is saved before MergeMethod runs inside the same scope; if either
            // throws, Complete is skipped and both are rolled back.
            using (var ts = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(newBill);
                MergeMethod(list, newBill);
                ts.Complete();
            }
            return newBill;
        }

        /// <summary>
        /// 方法重载，组织成品检验单子单信息
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<ShippingInspBillDetail> GetDetailList(IList<ShippingInspBillDetail> list)
        {
            // All defects for the whole list are loaded in one call, then matched in memory for
            // each detail instead of being queried per detail.
            EntityList<ShippingInspBillDetail> details = new EntityList<ShippingInspBillDetail>();
            //检验项目的不良代码集合
            var ids = GetDefectIds(list);
            EntityList<Defect> defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(ids);
            //重写项目结果表达式
            foreach (var detail in list)
            {
                //不良代码逗号分隔
                if (!detail.DefectCodes.IsNullOrEmpty())
                {
                    var ds = new List<string>();
                    ds.AddRange(detail.DefectCodes.Split(','));
                    // Each comma-separated segment is matched against the defect Id as text, and
                    // segments with no match are dropped. For "12,15" where only 12 exists, the
                    // joined codes and descriptions hold only defect 12's values.
                    var ents = ds.Select(p => defects.FirstOrDefault(k => k.Id.ToString() == p)).Where(p => p != null);
                    detail.JoinDefectCodes = string.Join(",", ents.Select(p => p.Code));
                    detail.JoinDefectCodeDescriptions = string.Join(",", ents.Select(p => p.Description));

                    // Check values that fail MatchInspectValueResult are listed only for completed
                    // bills, and only for details that carry defect codes; if none fail,
                    // JoinCheckValues is left unchanged.
                    if (detail.ShippingInspBill.InspectionStatus == InspectionStatus.Completed)
                    {
                        var checkValuse = detail.ValueList.Where(p => p.CheckValue.HasValue && !MatchInspectValueResult(p.CheckValue, detail)).Select(p => p.CheckValue).ToList();
                        if (checkValuse.Count > 0)
                            detail.JoinCheckValues = string.Join(",", checkValuse);

                    }
                }
                // Details without defect codes are still added, with their join fields untouched.
                details.Add(detail);

            }

            return details;
        }


        /// <summary>
        /// 在合并成品检验单时，获取该集合包含的所有不合格代码
        /// </summary>
        /// <returns></returns>
        protected virtual List<double> GetDefectIds(IList<ShippingInspBillDetail> details)
        {
            var defectCodes = new List<string>();
            // A null or empty list skips the loop and yields an empty id list.
            if (details != null ? details.Count > 0 : false)
            {
                foreach (var detail in details)
                {
                    if (detail == null || detail.DefectCodes.IsNullOrEmpty())
                        continue;
                    var codes = detail.DefectCodes.Split(',');
                    // Union removes duplicates across details, so "1,2" and "2,3" collect as 1, 2,
                    // 3.
                    defectCodes = defectCodes.Union(codes).ToList();
                }
            }

            var ids = defectCodes.ConvertAll<double>(p => Convert.ToDouble(p));
            return ids;
        }

        /// <summary>
        /// 根据成品检验单详细信息视图
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingInspBillDetail> GetViewInspBillDetails(ShippingInspBill bill)
        {
            // The bill's own detail collection is expanded through the shared GetDetailList.
            var list = bill.DetailList.ToList();
            var details = GetDetailList(list);
            return details;
        }

        /// <summary>
        /// 根据成品检验单填写报告视图
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingInspBillDetail> GetWritingReportDetails(List<ShippingInspBillDetail> list)
        {
            var details = GetDetailList(list);
            // The total count is set to the number of returned rows because this list is built in
            // memory rather than paged by a query.
            details.SetTotalCount(details.Count);
            return details;
        }

        /// <summary>
        /// 根据过滤条件获取成品检验子单实体视图
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingInspBillDetail> GetShippingInspDetails(ShippingInspBillDetailCriteria criteria, PagingInfo pagingInfo = null)
        {
            var qe = Query<ShippingInspBillDetail>();
            // Each filter applies only when its criterion is set. Item name uses a partial match,
            // and view properties are loaded eagerly with the page.
            qe.WhereIf(criteria.ShippingInspBillId.HasValue, p => p.ShippingInspBillId == criteria.ShippingInspBillId);
            qe.WhereIf(criteria.CheckTag.HasValue, p => p.CheckTag == criteria.CheckTag);
            qe.WhereIf(criteria.InspectItemName.IsNotEmpty(), p => p.InspectItemName.Contains(criteria.InspectItemName));
            qe.WhereIf(criteria.InspectionResult.HasValue, p => p.InspectionResult == criteria.InspectionResult);

            return qe.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 按检验方式更新成品检验子单信息
        /// </summary>
        /// <param name="inspBill"></param>
        private void UpdateRecurInspDetail(ShippingInspBill inspBill)
        {
            // Only cyclic inspection details are handled; a bill without any returns at once.
            var details = inspBill.DetailList.Where(p => p.InspectionCategory == InspectionCategory.CyclicInspection).ToList();
            if (details.IsNullOrEmpty())
                return;
            foreach (var detail in details)
            {
                // The first cyclic detail with no linked recurring item throws; details before it
                // have already been processed.
                if (!detail.RecurInspDetailId.HasValue)
                {
                    throw new ValidationException(StringExtension.L10nFormat("{0}项目周期检不能为空。", detail.InspectItemName));
                }
                var recurDetail = detail.RecurInspDetail;
                SubmitRecurInspDetail(inspBill, detail, recurDetail);
            }
        }

        /// <summary>
        /// 保存周期检项目
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="detail"></param>
        /// <param name="recurDetail"></param>
        private void SubmitRecurInspDetail(ShippingInspBill bill, ShippingInspBillDetail detail, RecurInspDetail recurDetail)
        {
            #region 更新执行周期检项目表 & 添加执行周期检项目记录表

            // The load type is taken from IsFailInsp before any branch below changes it, so the
            // record shows the state that held before this inspection.
            var loadType = recurDetail.IsFailInsp ? RecurLoadType.Failed : RecurLoadType.Successed; //载入类型
            RecurInspDetailRecord recurRecord;
            // Three cases: a failed result starts consecutive inspection and stamps LastFailTime;
            // an item already failing counts batches toward leaving that mode; otherwise the item
            // is marked qualified and any fail state is cleared.
            if (detail.InspectionResult == InspectionResult.UnQualified)
            {
                #region 上次周期检不合格
                recurDetail.InspNo = bill.No;
                recurDetail.BatchNo = bill.BatchNo;
                recurDetail.InspTime = bill.InspectDateEnd;
                recurDetail.InspCount++;
                //进入不合格后必须连续检验
                recurDetail.LastFailTime = bill.InspectDateEnd;
                recurDetail.IsFailInsp = true;
                recurDetail.InspectionResult = InspectionResult.UnQualified;
                recurDetail.ItemId = bill.ItemId; //从入库时记录的物料id获取物料信息
                recurDetail.InspectorId = bill.InspectorId;
                #endregion
            }
            else if (recurDetail.IsFailInsp)
            {
                #region 上次周期检不合格并已进入连续检验
                // If the item is failing but LastFailTime is null, the recurring row is left
                // unchanged, yet the record below is still created and saved.
                if (recurDetail.LastFailTime.HasValue)
                {
                    //获取配置过来的连续检验批次
                    var config = ConfigService.GetConfig(new RecurInspFailedItemInspectionBatchConfig(), typeof(ShippingInspBill));
                    if (config == null || !config.FailedBatch.HasValue)
                        throw new ValidationException(StringExtension.L10N("未找到成品检验单周期检项目不合格时连续检验批次配置信息,请检查配置项"));
                    //查询出进入连续检验后的批次数
                    var count = Query<ShippingInspBillDetail>().Join<ShippingInspBill>((dtl, b) => dtl.ShippingInspBillId == b.Id && b.InspectionStatus == InspectionStatus.Completed)
                        .Where(p => p.CreateDate > recurDetail.LastFailTime && p.RecurInspDetailId == recurDetail.Id).Count();
                    //如果进入连续检验后的批次数>=要求的连续批次数，则退出连续检验状态
                    if (count >= config.FailedBatch.Value)
                    {
                        recurDetail.LastFailTime = null;
                        recurDetail.IsFailInsp = false;
                    }
                    recurDetail.InspNo = bill.No;
                    recurDetail.BatchNo = bill.BatchNo;
                    recurDetail.InspTime = bill.InspectDateEnd;
                    recurDetail.InspCount++;
                    // While in failing mode the stored result copies this detail's result rather
                    // than a fixed value.
                    recurDetail.InspectionResult = detail.InspectionResult;
                    recurDetail.ItemId = bill.ItemId; //从入库时记录的物料id获取物料信息
                    recurDetail.InspectorId = bill.InspectorId;
                }

                #endregion
            }
            else
            {
                #region 上次周期检合格
                recurDetail.InspNo = bill.No;
                recurDetail.BatchNo = bill.BatchNo;
                recurDetail.InspTime = bill.InspectDateEnd;
                recurDetail.InspCount++;
                recurDetail.LastFailTime = null;
                recurDetail.IsFailInsp = false;
                recurDetail.InspectionResult = InspectionResult.Qualified;
                recurDetail.ItemId = bill.ItemId; //从入库时记录的物料id获取物料信息
                recurDetail.InspectorId = bill.InspectorId;

                #endregion
            }

            // Building the record throws when the bill has no end time or inspector; the recurring
            // row has been changed in memory by then but is not yet saved.
            recurRecord = new RecurInspDetailRecord
            {
                InspNo = bill.No
                ,
                InspTime = bill.InspectDateEnd ?? throw new ValidationException(StringExtension.L10N("单据检验结束时间不能为空"))
                ,
                InspectionResult = detail.InspectionResult
                ,
                PeriodType = recurDetail.PeriodType
                ,
                Period = recurDetail.Period
                ,
                EmployeeId = bill.InspectorId ?? throw new ValidationException(StringExtension.L10N("单据检验人不能为空"))
                ,
                RecurInspDetailId = recurDetail.Id
                ,
                LoadType = loadType
            };

            // The recurring row is saved first, then its history record, which refers to it by
            // recurDetail.Id.
            RepositoryFactory.Save(recurDetail);
            RepositoryFactory.Save(recurRecord);
            #endregion
        }
        /// <summary>
        /// 保存成品检验单报告
        /// </summary>
        /// <param name="bill"></param>
        public virtual void SaveReport(ShippingInspBill bill)
        {
            // Checks run against the stored copy of the bill, while the incoming bill object is
            // what gets saved.
            ShippingInspBill queryBill = RepositoryFactory.GetById<ShippingInspBill>(bill.Id);
            //检查单据
            VerifyBill(queryBill);

            using (var ts = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Only the first save of a NotStart bill moves it to Inspecting and stamps the
                // inspector and the database time, so SaveChildrenValue runs once per bill.
                if (bill.InspectionStatus == InspectionStatus.NotStart)
                {
                    bill.InspectionStatus = InspectionStatus.Inspecting;
                    bill.InspectorId = AppRuntime.IdentityId;
                    bill.InspectDateBegin = RepositoryFactory.Find(bill.GetType()).GetDbTime(); //检验开始时间
                    //整单检设置子单检验结果集合(分样和抽样检验中每个子单的定性检验结果是有用户选择的，不被动态改变)
                    SaveChildrenValue(bill);
                }
                // The bill returned by GetAllBillInfo replaces the incoming one and is the object
                // saved.
                bill = GetAllBillInfo(bill);

                RepositoryFactory.Save(bill);
                ts.Complete();
            }
        }

        /// <summary>
        /// 更新样品值数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="values"></param>
        /// <param name="details"></param>
        public virtual void UpdateSampleValue(double id, List<decimal> values, EntityList<ShippingInspBillDetail> details)
        {
            using (var ts = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {

                // details must hold at least one entry; the first entry's bill id selects the bill
                // row, which is stamped with the app server's clock, not database time.
                DB.Update<ShippingInspBill>().Set(p => p.InspectDateBegin, DateTime.Now)
                                               .Set(p => p.InspectorId, AppRuntime.IdentityId)
                                               .Set(p => p.InspectionStatus, InspectionStatus.Inspecting)
                                               .Where(p => p.Id == details.FirstOrDefault().ShippingInspBillId).Execute();

                // Only the first detail is set to Qualified, written directly with no entity load.
                DB.Update<ShippingInspBillDetail>().Set(p => p.InspectionResult, InspectionResult.Qualified)
                                                         .Where(p => p.Id == details.FirstOrDefault().Id).Execute();
                // Values are assigned by position, so values needs at least as many entries as
                // there are stored rows. For example, three rows and [1.2, 1.5, 1.1] set the
                // values in that order.
                EntityList<ShippingInspVal> dtlList = Query<ShippingInspVal>().Where(p => p.ShippingInspBillDetailId == id).ToList();
                for (int i = 0; i < dtlList.Count; i++)
                {
                    dtlList[i].CheckValue = values[i];
                }
                RepositoryFactory.Save(dtlList);
                ts.Complete();
            }
        }


        /// <summary>
        /// 判退单提交不合格评审处理事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void ProcessingOpinionDoneHandle(ProcessingOpinionDoneEvent e)
        {
            // Events for other inspection types are ignored, and a bill id with no stored bill is
            // dropped silently.
            if (e.InspectionType == InspectionType.OQC_ShippingInspBill)
            {
                var bill = RepositoryFactory.GetById<ShippingInspBill>(e.BillId);
                if (bill != null)
                {
                    SaveAuditOpinion(e, bill);
                }
            }
        }

        /// <summary>
        /// 判退单完成评审处理事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void FinishAuditDoneHandle(FinishAuditDoneEvent e)
        {
            if (e.InspectionType == InspectionType.OQC_ShippingInspBill)
            {
                var bill = RepositoryFactory.GetById<ShippingInspBill>(e.BillId);
                if (bill != null)
                {
                    // The failed-list audit is closed and saved before AuditResultSumitted updates
                    // item characteristics and inspection item states from the child bills.
                    bill.FailedListAudit.AudittingState = AudittingState.End;
                    RepositoryFactory.Save(bill.FailedListAudit);
                    AuditResultSumitted(bill, bill.ShipInspChildBillList); //判退单完成不合格评审更新物料特性以及检验项目状态
                }
            }
        }

        #endregion

        #region private
        /// <summary>
        /// 删除图片，级联删除缩略图
        /// </summary>
        /// <param name="attachId"></param>
        private void DeleteAttachPicture(double attachId)
        {
            // A missing attachment throws so the caller can refresh; otherwise it is removed
            // first.
            var entity = RepositoryFactory.GetById<ShippingInspBillAttachment>(attachId);
            if (entity == null)
            {
                throw new ValidationException(StringExtension.L10N("该图片并不存在。请刷新后再操作。"));
            }
            entity.PersistenceStatus = PersistenceStatus.Removed;
            RepositoryFactory.Save(entity);
            // Every defect-picture link that points to this attachment is also marked removed and
            // saved in one batch.
            var defectPics = Query<ShipInspDefectPic>().Where(p => p.PictureId == attachId).ToList();
            if (defectPics?.Count > 0)
            {
                defectPics.ForEach(defectPic =>
                {
                    defectPic.PersistenceStatus = PersistenceStatus.Removed;
                });
                RepositoryFactory.Save(defectPics);
            }
        }
        #endregion
    }
}

/*
 * Serves finished-product inspection bills as API services. The list service loads matching bills
 * with their quality-category links and standard inspection-time settings, converts each bill,
 * sorts timed-out bills first and pages the result in memory. Save and submit convert the incoming
 * InspBillInfo to a ShippingInspBill and compare it with the stored copy; if another user has
 * changed it, they publish a ShippingInspBill event and throw a ValidationException.
 * Defect-picture upload and delete change attachments and ShipInspDefectPic relations inside one
 * transaction scope. Two analysis services summarise PrepareDataForShipBillReport rows by
 * production line or by period.
 */
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.Security;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.ApiModel;

using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;
using CYVIVO.Resources.WipResources;

using CYVIVO.QMS.Common;
using CYVIVO.Common.Attachments;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using CYVIVO.OQC.Reports;
using CYVIVO.Items;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 成品检验 Api
    /// </summary>
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        #region 成品批次合格率
        /// <summary>
        /// Group name and title used together as the key when GetInspBillRate looks up the quota
        /// target for batch pass rate.
        /// </summary>
        private const string _groupName = "品质类";
        private const string _title = "成品检验批次合格率";
        #endregion

        #region 消息提示
        /// <summary>
        /// Validation messages that the analysis services raise when the analysis type needs a year
        /// or month the caller did not supply.
        /// </summary>
        private const string messageTip_NoChooseAnalyseYear = "未选择要分析的年份";
        private const string messageTip_NoChooseAnalyseMonth = "未选择要分析的月份";
        private const string messageTip_NoChooseAnalyseMonthDay = "未选择要分析的月和天";
        #endregion

        #region Query shipping bill
        /// <summary>
        /// Loads every matching bill, converts and sorts the whole set, then pages it in memory,
        /// because the sort key IsTimeOut is only known after conversion.
        /// </summary>
        [ApiService("获取成品检验单信息集合")]
        [return: ApiReturn("成品检验单信息集合. 参数类型: InspBillInfoList")]
        public virtual InspBillInfoList GetShippingInspBillInfos(InspBillQueryInfo queryInfo)
        {
            var res = new InspBillInfoList();
            var queryer = GetShippingInspBillQueryer(queryInfo);
            // View properties are eager-loaded so the conversion of each bill does not need to go
            // back to the database for them.
            var bills = queryer.ToList(eagerLoadSettings: new EagerLoadOptions().LoadWithViewProperty());
            var inspBillList = new List<InspBillInfo>();
            //获取科目
            var itemIds = bills.Select(p => p.ItemId).Distinct().ToList();
            // Only relations of the item-quality-category type with a category set are kept; the
            // null test is what makes id.Value below non-null.
            var q = this.Query<Items.ItemCategoryRelation>().Where(p => (int)p.Type == (int)ItemRelationType.ItemQualityCategory && p.ItemCategoryId != null);
            // The contains condition on ItemId is built only when there is at least one item id,
            // so no empty id list is passed to CreateContainsExpression.
            if (itemIds.Count > 0)
            {
                q.Where(ExpressionEx.CreateContainsExpression<Items.ItemCategoryRelation>(itemIds, "x", "ItemId"));
            }
            var itItm = q.ToList();
            // Category ids are collected without duplicates, then copied from nullable values into
            // a plain double list, the form passed to the contains expression on
            // QualityCategoryId.
            var itemCategoryIds = itItm.Select(p => p.ItemCategoryId).Distinct().ToList();
            var itemCategoryIds2 = new List<double>();
            itemCategoryIds.ForEach((id) => { itemCategoryIds2.Add(id.Value); });
            //获取时效要求
            var qSTimeSetting = this.Query<QMS.StdInspectionTimeSettings.ViewModels.StdInspectionTimeViewModel>();
            if (itemCategoryIds2.Count > 0)
            {
                qSTimeSetting.Where(ExpressionEx.CreateContainsExpression<QMS.StdInspectionTimeSettings.ViewModels.StdInspectionTimeViewModel>(itemCategoryIds2, "x", "QualityCategoryId"));
            }
            // Time settings and category relations are each fetched once and handed to every bill
            // conversion, so nothing is queried per bill.
            var stdTimeSetting = qSTimeSetting.ToList();
            foreach (var bill in bills)
            {
                inspBillList.Add(this.ShippingInspBillToInspBill(bill, itItm, stdTimeSetting));
            }
            // Descending on the boolean IsTimeOut puts timed-out bills first; within each group,
            // the newest CreateDate comes first.
            var inspBillOrderByDescendingList = inspBillList.OrderByDescending(p => p.IsTimeOut).ThenByDescending(p => p.CreateDate).ToList();
            //处理分页
            //在客户端排序，再手动分页
            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                var pageNum = queryInfo.PageNumber.Value;
                var pageSize = queryInfo.PageSize.Value;
                // PageNumber is treated as 1-based: page 3 with size 20 skips (3-1)*20 = 40 bills
                // and takes the next 20.
                res.InspBillList = inspBillOrderByDescendingList.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
            }
            else
            {
                res.InspBillList = inspBillOrderByDescendingList;
            }
            // TotalCount is the count of all matching bills, not the size of the page returned.
            res.TotalCount = queryer.Count();
            return res;
        }
        #endregion

        #region 成品检验单-写报告
        [ApiService("成品检验单-填写报告")]
        [return: ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo ShippingInspWritingReport(InspBillInfo billInfo)
        {
            // Only the bill id from the request is used. Key inspection item info is refreshed
            // only when the bill already has an inspection log.
            var bill = this.WritingReport(billInfo.Id);

            if (bill.InspLogId.HasValue)
                UpdateKeyInspItemInfo(bill);

            return ShippingInspBillToInspBillWithDetail(bill);
        }
        #endregion

        #region 成品检验单-切换标准
        /// <summary>
        /// 成品检验单-切换标准
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        [ApiService("成品检验单-切换标准")]
        [return: ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo ShippingInspBillUpdateStandard(InspBillInfo billInfo)
        {
            // The standard version is switched on the bill built from the client data, and the
            // result is returned with its details.
            var bill = InspBillToShippingInspBill(billInfo);
            ChangeStandardVersion(bill);
            return ShippingInspBillToInspBillWithDetail(bill);
        }

        #endregion

        #region 成品检验单-保存单据
        [ApiService("成品检验单-保存单据")]
        [return: ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo SaveShippingInspBill(InspBillInfo billInfo)
        {
            // The stored bill is loaded so the client's view of the status can be checked against
            // the database before anything is written.
            var bill = InspBillToShippingInspBill(billInfo);
            var billInDb = RF.GetById<ShippingInspBill>(bill.Id);

            // The client still sees the bill as not inspected while the database says inspecting,
            // so another user has started it; the event is published before the exception is
            // thrown.
            if (bill.InspectionStatus == InspectionStatus.UnInspect &&
                billInDb != null && billInDb.InspectionStatus == InspectionStatus.Inspecting)
            {
                AppRuntime.EventBus.Publish(new ShippingInspBill());
                throw new ValidationException("此单据已由其他人员操作并保存，请退出当前界面重新操作".L10N());
            }
            //判断检验单详情是否已被删除
            if (bill.DetailList.Count > 0)
            {
                // Only the first detail's id is looked up: if that row is gone from the database,
                // the details are taken to have been replaced by another save.
                var inspBillDetailInDb = RF.GetById<ShippingInspBillDetail>(bill.DetailList[0].Id);
                if (inspBillDetailInDb == null)
                {
                    AppRuntime.EventBus.Publish(new ShippingInspBill());
                    throw new ValidationException("此单据已由其他人员操作并保存，请退出当前界面重新操作".L10N());
                }
            }
            // A bill already marked inspected in the database has been submitted and can no longer
            // be saved.
            if (billInDb != null && billInDb.InspectionStatus == InspectionStatus.Inspected)
            {
                AppRuntime.EventBus.Publish(new ShippingInspBill());
                throw new ValidationException("此单据已由其他人员提交，请退出当前界面重新操作".L10N());
            }
            // The repository is cast to EntityRepository to reach GetDbTime, so the inspection
            // start time comes from the database clock.
            var repo = bill.GetRepository() as EntityRepository;
            // 当状态为待检验时：保存数据的时候首先会保存检验开始日期及改变检验状态为检验中
            if (bill.InspectionStatus == InspectionStatus.UnInspect)
            {
                // On the first save of a bill that is still not inspected, the start time is
                // stamped and the status moves to inspecting before the save.
                bill.InspectDateBegin = repo.GetDbTime();
                bill.InspectionStatus = InspectionStatus.Inspecting;
            }

            RF.Save(bill);
            return ShippingInspBillToInspBillWithDetail(bill);
        }
        #endregion

        #region 成品检验单-提交单据
        [ApiService("成品检验单-提交单据")]
        [return: ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo SumbitShippingInspBill(InspBillInfo billInfo)
        {
            // A null request is rejected before its type is read; then only bills of the
            // ShipInspect type are accepted.
            if (billInfo == null)
            {
                throw new ValidationException("没有数据可以提交。".L10N());
            }
            if (billInfo.InspBillType != InspectionType.ShipInspect)
                throw new ValidationException("该数据不是成品检验数据格式。".L10N());            

            var bill = InspBillToShippingInspBill(billInfo);

            // The same stale-data checks as in saving are made: a bill already submitted is
            // refused, and so is a bill whose first detail no longer exists.
            var billInDb = RF.GetById<ShippingInspBill>(bill.Id);
            if (billInDb != null && billInDb.InspectionStatus == InspectionStatus.Inspected)
            {
                AppRuntime.EventBus.Publish(new ShippingInspBill());
                throw new ValidationException("此单据已由其他人员提交，请退出当前界面重新操作".L10N());
            }
            //判断检验单详情是否已被删除
            if (bill.DetailList.Count > 0)
            {
                var inspBillDetailInDb = RF.GetById<ShippingInspBillDetail>(bill.DetailList[0].Id);
                if (inspBillDetailInDb == null)
                {
                    AppRuntime.EventBus.Publish(new ShippingInspBill());
                    throw new ValidationException("此单据已由其他人员操作并保存，请退出当前界面重新操作".L10N());
                }
            }
            // SumbitBill returns the bill that is sent back, converted without its detail list,
            // unlike the save path.
            bill = SumbitBill(bill);

            return ShippingInspBillToInspBill(bill);
        }       
        #endregion
        #region 外观检验缺陷图片
        /// <summary>
        /// 上传图片
        /// </summary>
        [ApiService("上传图片")]
        public virtual object UploadShippingInspAttachment(AttachmentInfoList attachmentList)
        {

            // The upload needs a list with at least one attachment; a null or empty list ends in a
            // ValidationException.
            if (attachmentList != null && attachmentList.AttachmentList != null && attachmentList.AttachmentList.Count() > 0)
            {
                var entityType = typeof(ShippingInspBillAttachment);
                // The upload and the defect-picture relation rows share one scope on the OQC
                // connection. If either step throws, Complete is never reached.
                using (var scope = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    // The shared QMS controller is resolved from the service container to store
                    // the files as ShippingInspBillAttachment entities.
                    var attachs = AppRuntime.Service.Resolve<QMS.ApiInterface.QmsApiController>().UploadAttachment<ShippingInspBillAttachment>(attachmentList, entityType);

                    //保存到关系表
                    SaveDefectPicRelation(attachmentList, attachs);

                    scope.Complete();
                }

                return "上传成功。".L10N();
            }
            else
            {
                throw new ValidationException("请上传图片数据！");
            }
        }
        /// <summary>
        /// 查看图片
        /// </summary>
        [ApiService("查看图片")]
        public virtual AttachmentInfoList GetShippingInspAttachment(AttachmentQueryInfo queryInfo)
        {
            AttachmentInfoList res = new AttachmentInfoList();
            res.AttachmentList = new List<AttachmentInfo>();
            // Attachments are joined to defect-picture relations on PictureId and filtered by both
            // detail and defect, so only pictures of that defect on that detail are returned.
            IEntityQueryer<ShippingInspBillAttachment> q = this.Query<ShippingInspBillAttachment>().Join<ShipInspDefectPic>((a, d) => a.Id == d.PictureId);
            q.Where<ShipInspDefectPic>((a, p) => p.DetailId == queryInfo.DetailId);
            q.Where<ShipInspDefectPic>((a, p) => p.DefectId == queryInfo.DefectId);
            EntityList<ShippingInspBillAttachment> attachs = q.ToList();
            if (attachs != null && attachs.Count() > 0)
            {
                attachs.ForEach(attach =>
                {
                    // DefectId and DetailId are copied from the query rather than read from the
                    // attachment.
                    AttachmentInfo attachmentInfo = new AttachmentInfo()
                    {
                        Id = attach.Id,
                        FileExtension = attach.FileExtesion,
                        FileName = attach.FileName,
                        FilePath = attach.FilePath,
                        FileSize = attach.FileSize,
                        DefectId = queryInfo.DefectId,
                        DetailId = queryInfo.DetailId
                    }; 
                    res.AttachmentList.Add(attachmentInfo);
                });
            }

            return res;
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        [ApiService("删除图片")]
        public virtual bool DeleteShippingInspAttachment(List<double> attachIds)
        {
            // All ids are deleted in one scope. An id that does not exist throws inside the loop,
            // so Complete is not reached.
            using (var scope = DbAccesserFactory.TransactionScope(OqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                attachIds.ForEach(attachId =>
                {
                    //删除关系
                    DeleteDefectPic(attachId);
                });
                scope.Complete();

                return true;
            }
        }

        /// <summary>
        /// 删除一张出货检验图片附件，以及指向它的缺陷图片关系
        /// </summary>
        private void DeleteDefectPic(double attachId)
        {
            // The attachment is looked up first so that a missing id gives a clear message instead
            // of a failed delete.
            var attachment = RF.GetById<ShippingInspBillAttachment>(attachId);
            if (attachment == null) throw new ValidationException("该图片并不存在。请刷新后再操作。".L10N());
            RF.Delete(attachment);

            // Every relation row that points at the deleted picture is removed as well.
            var defectPicList = Query<ShipInspDefectPic>().Where(p => p.PictureId == attachId).ToList();
            defectPicList.ForEach(defectPic => RF.Delete(defectPic));
        }
        #endregion

        #region ① 数据分析-成品-主要不良产线
        [ApiService("获取成品主要不良产线")]
        [return: ApiReturn("成品主要不良产线信息集合. 参数类型: InspBillRateInfo")]
        public virtual InspBillMainFailedLineInfoList GetStatisticsShipInspMainFailedLine(InspBillRateDateType queryInfo)
        {
            // Groups the report rows by production line, sums FailQty, keeps the five lines with
            // the most failures and looks up each line's name.
            InspBillMainFailedLineInfoList res = new InspBillMainFailedLineInfoList();
            List<InspBillMainFailedLineInfo> infoList = new List<InspBillMainFailedLineInfo>();
            var mainFailedLines = this.Query<PrepareDataForShipBillReport>();

            #region 按条件过滤数据
            if (queryInfo.Type == AnalysisTimeType.Month)
            {
                if (queryInfo.Month == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                // Month mode always uses the current calendar year; only the month comes from the
                // request.
                var year = DateTime.Now.Year;
                var month = queryInfo.Month;
                mainFailedLines.Where(p => p.Year == year && p.Month== month);
            }else if (queryInfo.Type == AnalysisTimeType.Year)
            {
                if (queryInfo.Year == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                var year = queryInfo.Year;
                mainFailedLines.Where(p => p.Year== year);
            }
            #endregion
            var mainFailedLines2 = mainFailedLines.ToList();
            // Example: rows for line A with 4 and 8 failures and line B with 30 give A = 12 and B
            // = 30. Sorting puts B first, and Take(5) keeps at most five lines.
            var mainFailedLines2Grouped = mainFailedLines2.GroupBy(p => p.LineId).Select(m => new { FailQty = m.Sum(k => k.FailQty), LineId = m.Key });
            var groupAfterFiltered = mainFailedLines2Grouped.OrderByDescending(p => p.FailQty).Take(5);
            var lineIds = groupAfterFiltered.Select(p => p.LineId).ToList();
            var q = this.Query<WipResource>();
            // The contains condition on WipResource ids is built only when at least one line id
            // was found.
            if(lineIds.Count>0)
            {
                q.Where(ExpressionEx.CreateContainsExpression<WipResource>(lineIds, "x", "Id"));
            }
            var lines = q.ToList();            
            groupAfterFiltered.ForEach(group =>
            {
                var mainFailedLineInfo = new InspBillMainFailedLineInfo()
                {
                    Qty = group.FailQty,
                    LineName = lines.FirstOrDefault(p => p.Id == group.LineId)?.Name
                };
                infoList.Add(mainFailedLineInfo);
            });
            res.LineInfoList = infoList;
            return res;
        }
        #endregion

        #region ②数据分析成品-批次合格率趋势
        [ApiService("数据分析成品-批次合格率趋势")]
        [return: ApiReturn("检验单信息. 参数类型: InspBillRateDateType")]
        public virtual InspBillRateInfoList GetInspBillRate(InspBillRateDateType date)
        {
            // Builds pass-rate points for each period plus an optional target. Year mode gives one
            // point per month, and month mode gives one point per day of that month in the current
            // or given year.
            InspBillRateInfoList res = new InspBillRateInfoList();
            ///过滤查询数据
            var rates = this.Query<PrepareDataForShipBillReport>();
            // When no year is given, the current year is used. It affects month mode, because year
            // mode still throws if Year is missing.
            var nowYear = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            if (date.Type == AnalysisTimeType.Year)
            {
                if (date.Year == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                rates.Where(p => p.Year == date.Year);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (date.Month == null)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                rates.Where(p =>p.Year==nowYear && p.Month == date.Month);
            }
            var rates2 = rates.ToList();
            // Each bucket's rate is total pass over total quantity as a double: 45 passed out of
            // 50 gives 0.9.
            var dayGroup = date.Type == AnalysisTimeType.Year
                ? rates2.GroupBy(p => p.Month).Select(p => new
                {
                    Key = p.Key,
                    PassQty = p.Sum(g => g.PassQty),
                    TotalQty = p.Sum(g => g.TotalQty),
                    rate = (double)p.Sum(g => g.PassQty) / (double)p.Sum(g => g.TotalQty)
                })
                : rates2.GroupBy(p => p.Day).Select(p => new
                {
                    Key = p.Key,
                    PassQty = p.Sum(g => g.PassQty),
                    TotalQty = p.Sum(g => g.TotalQty),
                    rate = (double)p.Sum(g => g.PassQty) / (double)p.Sum(g => g.TotalQty)
                });

            //获取目标
            var target = AppRuntime.Service.Resolve<BillBaseController>().GetQuotaTargetSetting(_groupName, _title, date);
            ///获取数据
            ///可能为空
            ///构建数据模型回传
            var rateInfoList = new List<InspBillRateInfo>();
            foreach (var group in dayGroup)
            {
                var rateInfo = new InspBillRateInfo();
                rateInfo.Rate = group.rate;
                // The date shape is chosen by the analysis type. A month-mode bucket becomes
                // nowYear/Month/Key, and a year-mode bucket becomes Year/Key/1.
                if (date.Type == AnalysisTimeType.Year)
                    rateInfo.AdmittedDate = new DateTime((int)date.Year, (int)group.Key, 1);
                else
                    rateInfo.AdmittedDate = new DateTime(nowYear, (int)date.Month, group.Key);
                rateInfoList.Add(rateInfo);
            }
            res.RateInfoList = rateInfoList;
            // If no target is configured, Target keeps its default value.
            if (target != null)
                res.Target = (double)target.Target;

            return res;
        }
        #endregion
    }
}

/*
 * Exposes API services for incoming-material inspection bills. It uploads, deletes and lists
 * defect pictures through IqcBillDefectPic rows that link an IqcAttachment to a detail line and a
 * defect. It looks up reel IDs against a delivery note, and returns a bill list ordered by
 * urgency, timeout and creation date, then paged. It saves and submits bills after checks that
 * stop stale screens from overwriting newer database state, and it computes batch pass rates per
 * month or per day. Write paths for pictures run inside a transaction scope on the IQC connection
 * string.
 */
using CYVIVO.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.QMS.Common;
using CYVIVO.Api;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.Reports;
using CYVIVO.IQC.Common;
using CYVIVO.QMS.ApiModel;
using System.Linq.Expressions;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.IQC.IqcBills.ApiModel;
using CYVIVO.Common.Attachments;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;
using CYVIVO.Items;
using CYVIVO.Core.Common;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单控制器
    /// </summary>
    public partial class IqcBillController : BillController, IInspBillInterface
    {
        /// <summary>
        /// The group name and title together pick the quota target setting that GetInspBillRate
        /// attaches to its rate figures.
        /// </summary>
        private const string _groupName = "品质类";
        private const string _title = "来料检验批次合格率";
        private const string messageTip_NoChooseAnalyseYear = "未选择要分析的年份";
        private const string messageTip_NoChooseAnalyseMonth = "未选择要分析的月份";
        private const string messageTip_NoChooseAnalyseMonthDay = "未选择要分析的月和天";

        #region 上传/删除文件

        /// <summary>
        /// Requires a non-empty attachment list and throws a validation error otherwise. The files
        /// are uploaded as IqcAttachment records, and then a defect-picture relation is saved for
        /// them in the same transaction scope.
        /// </summary>
        [ApiService("上传图片")]
        public virtual object UploadIqcBillAttachment(AttachmentInfoList attachmentList)
        {
            if (attachmentList != null && attachmentList.AttachmentList != null && attachmentList.AttachmentList.Count() > 0)
            {
                //获取附件的业务类型
                Type t = typeof(IqcAttachment);

                // If the upload or the relation save throws, ts.Complete is never reached, so the
                // scope does not commit either write.
                using (var ts = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
                {
                    //上传附件
                    var fileList = AppRuntime.Service.Resolve<QmsApiController>().UploadAttachment<IqcAttachment>(attachmentList, t);

                    //保存缺陷项和图片关系表数据
                    SaveDefectPicRelation(attachmentList, fileList);

                    ts.Complete();
                }
                return ("上传成功。").L10N();
            }
            else
            {
                throw new CYVIVO.Domain.Validation.ValidationException("请上传图片数据！");
            }

        }


        /// <summary>
        /// The ids passed in are IqcBillDefectPic ids, not attachment ids. Each relation row is
        /// deleted first, and then the attachment it points to through PictureId is deleted.
        /// </summary>
        [ApiService("删除图片")]
        public virtual bool DeleteIqcBillAttachment(List<double> attachIds)
        {
            // All deletions share one scope, so an exception on any id stops the whole batch from
            // committing.
            using (var ts = DbAccesserFactory.TransactionScope(IqcEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                attachIds.ForEach(c =>
                {
                    var item = RF.GetById<IqcBillDefectPic>(c);
                    RF.Delete(item);

                    var attach = RF.GetById<IqcAttachment>(item.PictureId);
                    RF.Delete(attach);
                });

                ts.Complete();
                return true;
            }
        }

        /// <summary>
        /// Returns the pictures attached to one detail line for one defect. When nothing matches,
        /// it returns an empty list rather than null.
        /// </summary>
        [ApiService("查看图片")]
        public virtual AttachmentInfoList GetIqcBillAttachment(AttachmentQueryInfo queryInfo)
        {
            AttachmentInfoList res = new AttachmentInfoList();
            res.AttachmentList = new List<AttachmentInfo>();
            //获取明细行关联的附件列表
            IEntityQueryer<IqcAttachment> q = this.Query<IqcAttachment>();
            // The join lets the filters below act on the relation table while the attachment rows
            // are returned.
            q.Join<IqcBillDefectPic>((a, d) => a.Id == d.PictureId);
            // Both the DetailId and the DefectId conditions must hold for a picture to match.
            q.Where<IqcBillDefectPic>((a, p) => (p.DetailId == queryInfo.DetailId));
            q.Where<IqcBillDefectPic>((a, p) => (p.DefectId == queryInfo.DefectId));
            var entityList = q.ToList();
            if (entityList != null && entityList.Count() > 0)
            {
                entityList?.ForEach(attach =>
                {
                    // DefectId and DetailId are copied from the query, because every matched row
                    // was filtered to exactly those values.
                    var attachment = new AttachmentInfo()
                    {
                        Id = attach.Id,
                        FileExtension = attach.FileExtesion,
                        FileName = attach.FileName,
                        FilePath = attach.FilePath,
                        FileSize = attach.FileSize,
                        DefectId = queryInfo.DefectId,
                        DetailId = queryInfo.DetailId
                    };
                    res.AttachmentList.Add(attachment);
                });
            }
            return res;
        }

        #endregion

        #region 多Reel明细行关联的功能

        /// <summary>
        /// 获取ReelID信息,并校验ReelID是否在Asn单范围内
        /// </summary>
        /// <param name="SN"></param>
        /// <param name="asnNo">补货单编码</param>
        /// <returns></returns>
        [ApiService("获取ReelID信息,并校验ReelID是否在Asn单范围内")]
        [return: ApiReturn("ReelID信息. 参数类型: IqcReelIDInfo")]
        public virtual IqcReelIDInfo GetSnInAsnNo(string SN, string asnNo, double? billId)
        {
            // The method returns null when the SN is not yet on the bill and no delivery-note
            // number is given.
            IqcReelIDInfo res = null;
            IqcReelIDInfo reelId = null;
            // A bill id is required because the bill's item, lot and ASN detail narrow the reel
            // lookup.
            if (billId == null)
            {
                throw new ValidationException("单据Id不能为空".L10N());
            }
            var bill = RF.GetById<IqcBill>(billId.Value);

            // An SN already recorded as a barcode on this bill is returned with its existing Id,
            // and the delivery-note check is skipped.
            var query = this.Query<IqcBillBarcode>();
            query.Where(p => p.IqcBillId == billId && p.SN == SN);
            var isExist = query.ToList().FirstOrDefault();
            if (isExist != null)
            {
                res = new IqcReelIDInfo()
                {
                    Id = isExist.Id,
                    ReelID = isExist.SN
                };
            }
            else
            {
                if (asnNo.IsNotEmpty())
                {
                    // The reel must belong to the delivery note and match the bill's item, lot and
                    // ASN detail line. If it does not, the lookup yields null and the exception
                    // below is thrown.
                    reelId = GetReelIDInAsn(SN, asnNo, bill.ItemId, bill.Lot, bill.AsnDetailId);

                    if (reelId == null)
                    {
                        throw new ValidationException("ReelId[{0}]不在该单据送货单号[{1}]范围内。".L10nFormat(new object[] { SN, asnNo }));
                    }

                    // The reel is marked New so that a later save inserts it as a new barcode row.
                    reelId.PersistenceStatus = PersistenceStatus.New;
                    res = reelId;
                }
            }
            return res;
        }

        #endregion

        #region 贸易数据查询

        /// <summary>
        /// 获取来料检验单信息集合
        /// </summary>
        /// <param name="queryInfo"></param>
        [return: ApiReturn("来料检验单信息集合. 参数类型: IqcInspBillInfoList")]
        [ApiService("获取来料检验单信息集合")]
        public virtual IqcInspBillInfoList GetIqcBillInfos(InspBillQueryInfo queryInfo)
        {
            // Loads every bill that matches the query, enriches each one with reading-priority
            // categories and standard inspection times, sorts them, and only then pages in memory.
            IqcInspBillInfoList res = new IqcInspBillInfoList();

            var queryer = GetIqcBillQueryer(queryInfo);
            var doList = queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            List<IqcInspBillInfo> customList = new List<IqcInspBillInfo>();
            //阅读优先级类型
            List<double> itemIds = doList.Select(p => p.ItemId).Distinct().ToList();
            var itemCategoryQueryer = this.Query<ItemCategoryRelation>();
            itemCategoryQueryer.Where(p => p.Type == ItemCategoryRelation.TypeEnum.ReadingPriority && p.ItemCategoryId != null);
            if (itemIds.IsNotEmpty())
            {
                itemCategoryQueryer.Where(ExpressionEx.CreateContainsExpression<ItemCategoryRelation>(itemIds, "x", "ItemId"));
            }
            var itemCategoryList = itemCategoryQueryer.ToList();
            var CategoryIdList = itemCategoryList.Select(p => p.ItemCategoryId).Distinct().ToList();
            var stdInspTimeQueryer = this.Query<StdInspectionTimeViewModel>();
            List<double> categoryIds = new List<double>();
            // Unwrapping .Value is safe here because the query above excludes relations whose
            // ItemCategoryId is null.
            CategoryIdList.ForEach(item =>
            {
                categoryIds.Add(item.Value);
            });
            if (categoryIds.Count > 0)
            {
                // Standard times are narrowed to the found categories. With no categories, the
                // filter is skipped and all standard times are loaded.
                stdInspTimeQueryer.Where(ExpressionEx.CreateContainsExpression<StdInspectionTimeViewModel>(categoryIds, "x", "QualityCategoryId"));
            }
            var stdTimeList = stdInspTimeQueryer.ToList();
            foreach (var Do in doList)
            {
                // The category relations and standard times are passed in so that each conversion
                // can work out the priority and timeout without querying again.
                customList.Add(IqcBillToInspBill(Do, itemCategoryList, stdTimeList));
            }
            // Urgent bills come first, then timed-out bills, then the newest by creation date.
            var customOrderList = customList
                 .OrderByDescending(p => p.IsUrgent)
                 .ThenByDescending(p => p.IsTimeOut)
                 .ThenByDescending(p => p.CreateDate)
                 .ToList();
            int skipCount, takeCount;
            // PageNumber is 1-based. For example, page 3 with size 10 skips 20 rows and takes 10.
            // Without both values, the full sorted list is returned.
            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                skipCount = queryInfo.PageNumber.Value;
                takeCount = queryInfo.PageSize.Value;
                res.InspBillList = customOrderList.Skip((skipCount - 1) * takeCount).Take(takeCount).ToList();
            }
            else
            {
                res.InspBillList = customOrderList;
            }
            // TotalCount is the database count of the unpaged query, not the size of the returned
            // page.
            res.TotalCount = queryer.Count();

            return res;
        }
        #endregion

        #region 单据本体

        /// <summary>
        /// 来料检验单-一键判退
        /// </summary>
        /// <param name="billInfo"></param>
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        [ApiService("来料检验单-一键判退")]
        public virtual IqcInspBillInfo UpdateIqcBillInfo(IqcInspBillInfo billInfo)
        {
            //1.为对象赋值
            var model = RF.GetById<IqcBill>(billInfo.Id);
            // Only RejectedReason is taken from the client. Every other field comes from the
            // stored bill before the rejection overload runs.
            model.RejectedReason = billInfo.RejectedReason;

            this.UpdateIqcBillInfo(model);
            return IqcBillToInspBill(model);
        }

        /// <summary>
        /// 来料检验单-确认合格
        /// </summary>
        /// <param name="billInfo"></param>
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        [ApiService("来料检验单-确认合格")]
        public virtual IqcInspBillInfo ConfirmPass(IqcInspBillInfo billInfo)
        {
            // The id-based ConfirmPass overload does the work, and the result is mapped back
            // without detail lines.
            var res = this.ConfirmPass(billInfo.Id);
            return IqcBillToInspBill(res);
        }

        /// <summary>
        /// 来料检验单-填写报告
        /// </summary>
        /// <param name="billInfo"></param>
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        [ApiService("来料检验单-填写报告")]
        public virtual IqcInspBillInfo IqcBillWritingReport(IqcInspBillInfo billInfo)
        {
            // The detail-including mapper is used so that the report form receives its inspection
            // lines.
            var res = this.WritingReport(billInfo.Id);
            return IqcBillToInspBillWithDetail(res);
        }

        /// <summary>
        /// 来料检验单-切换标准
        /// </summary>
        /// <param name="billInfo"></param>
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        [ApiService("来料检验单-切换标准")]
        public virtual IqcInspBillInfo IqcBillUpdateStandard(IqcInspBillInfo billInfo)
        {
            // The client model is converted first so that the standard-version change works on the
            // edited bill, and the result is returned with details.
            var bill = this.InspBillToIqcBill(billInfo);
            var res = this.ChangeStandardVersion(bill);
            return IqcBillToInspBillWithDetail(res);
        }


        [ApiService("来料检验单-保存单据")]
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        public virtual IqcInspBillInfo SaveIqcBill(IqcInspBillInfo billInfo)
        {
            // Before saving, three checks reject edits made on an outdated screen. Each rejection
            // publishes an IqcBill event and then throws.
            var billDo = InspBillToIqcBill(billInfo);

            //判断单据是否突然不见了
            IqcBill dbBill = RF.GetById<IqcBill>(billDo.Id);
            // If the client still sees NoInspected while the database already holds NewBuild,
            // another user has started and saved this bill.
            if (billDo.InspectionStatus == InspectionStatus.NoInspected && dbBill != null && dbBill.InspectionStatus == InspectionStatus.NewBuild)
            {
                AppRuntime.EventBus.Publish(new IqcBill());
                throw new ValidationException("此单据已由其他人员操作并保存，请退出当前界面重新操作".L10N());
            }
            // A first detail line that no longer exists in the database means the details were
            // rebuilt by someone else.
            if (billDo.DetailList.Count > 0)
            {
                var iqcDetail = RF.GetById<IqcBillDetail>(billDo.DetailList[0].Id);
                if (iqcDetail == null)
                {
                    AppRuntime.EventBus.Publish(new IqcBill());
                    throw new ValidationException("此单据已由其他人员操作并保存，请退出当前界面重新操作".L10N());
                }
            }


            //判断单据是否已被提交
            if (dbBill != null && dbBill.InspectionStatus == InspectionStatus.Inspected)
            {
                AppRuntime.EventBus.Publish(new IqcBill());
                throw new ValidationException("此单据已由其他人员提交，请退出当前界面重新操作".L10N());
            }

            var rspo = billDo.GetRepository() as EntityRepository;
            // On the first save, the inspection start time is taken from the database server
            // clock, and the status moves to NewBuild.
            if (billDo.InspectionStatus == InspectionStatus.NoInspected)
            {
                billDo.InspectDateBegin = rspo.GetDbTime();
                billDo.InspectionStatus = InspectionStatus.NewBuild;
            }


            RepositoryFactory.Save(billDo);

            return IqcBillToInspBillWithDetail(billDo);
        }

        /// <summary>
        /// 来料检验单-提交单据
        /// </summary>
        /// <param name="billInfo"></param>
        [return: ApiReturn("检验单信息. 参数类型: IqcInspBillInfo")]
        [ApiService("来料检验单-提交单据")]
        public virtual IqcInspBillInfo SumbitIqcBill(IqcInspBillInfo billInfo)
        {
            // A submission must be present and must be an IQC inspection. The same submitted-state
            // and missing-detail checks as for saving then apply before Sumbit runs.
            if (billInfo == null)
            {
                throw new ValidationException("没有数据可以提交。".L10N());
            }
            if (billInfo.InspBillType != Core.Inspections.InspectionType.IQC) throw new ValidationException("该数据不是来料检验数据格式。".L10N());
            var billDo = InspBillToIqcBill(billInfo);

            //判断单据是否已被提交
            IqcBill dbBill = RF.GetById<IqcBill>(billDo.Id);
            if (dbBill != null && dbBill.InspectionStatus == InspectionStatus.Inspected)
            {
                AppRuntime.EventBus.Publish(new IqcBill());
                throw new ValidationException("此单据已由其他人员提交，请退出当前界面重新操作".L10N());
            }

            if (billDo.DetailList.Count > 0)
            {
                var iqcDetail = RF.GetById<IqcBillDetail>(billDo.DetailList[0].Id);
                if (iqcDetail == null)
                {
                    AppRuntime.EventBus.Publish(new IqcBill());
                    throw new ValidationException("此单据已由其他人员操作并保存，请退出当前界面重新操作".L10N());
                }
            }

            // The bill returned by Sumbit replaces the converted one, so the response reflects the
            // state after submission.
            billDo = this.Sumbit(billDo);

            return IqcBillToInspBill(billDo);
        }

        #endregion

        #region 报表数据
        //来料检验单 按年(大标题)、月(小标准)
        [return: ApiReturn("来料检验单信息集合. 参数类型: InspBillRateInfo")]
        [ApiService("获取来料检验单批次合格率集合")]
        public virtual InspBillRateInfoList GetInspBillRate(InspBillRateDateType date)
        {
            // Rates come from PrepareDataForIqcBillReport rows. Year mode groups them by month,
            // and Month mode groups them by day.
            InspBillRateInfoList res = new InspBillRateInfoList();
            var queryer = this.Query<PrepareDataForIqcBillReport>();

            // The current year is the fallback, which is used when Month mode is requested without
            // a year.
            int year = date.Year != null ? date.Year.Value : DateTime.Now.Year;
            // Year mode requires an explicit year and filters to it.
            if (date.Type == AnalysisTimeType.Year)
            {
                if (date.Year == null) throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                queryer.Where(p => p.Year == date.Year);

            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                // Month mode requires a month and filters to that month of the resolved year.
                if (date.Month == null) throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                queryer.Where(p => p.Year == year && p.Month == date.Month);
            }

            // Each group's rate is the summed pass quantity divided by the summed total as a
            // double. For example, 45 passed of 50 gives 0.9. A group totalling zero yields NaN or
            // infinity from double division.
            var doGroup = date.Type == AnalysisTimeType.Year
              ? queryer
              .ToList()
              .GroupBy(p => p.Month)
              .Select(p => new { key = p.Key, passQty = p.Sum(g => g.PassQty), totalQty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty) })  //在Year模式下，按月分组
              : queryer
             .ToList()
              .GroupBy(p => p.Day)
              .Select(p => new { key = p.Key, passQty = p.Sum(g => g.PassQty), totalQty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty) });  //在Month模式下，按天分组
            // The quota target is looked up by group name, title and the requested date.
            var target = AppRuntime.Service.Resolve<BillBaseController>().GetQuotaTargetSetting(_groupName, _title, date);
            List<InspBillRateInfo> list = new List<InspBillRateInfo>();
            InspBillRateInfo Do;
            foreach (var a in doGroup)
            {
                Do = new InspBillRateInfo();
                // The rate is reported as a fraction, not a percentage.
                Do.Rate = a.rate;
                // In Year mode the key is a month and the date is the 1st of that month.
                // Otherwise the key is the day within the chosen month.
                if (date.Type == AnalysisTimeType.Year)
                    Do.AdmittedDate = new DateTime(date.Year.Value, a.key, 1);
                else
                    Do.AdmittedDate = new DateTime(year, date.Month.Value, a.key);
                // The output follows the group order of the query results, and no sort is applied.
                list.Add(Do);
            }
            res.RateInfoList = list;

            // The target stays at its default unless a quota setting was found.
            if (target != null) res.Target = (double)target.Target;

            return res;
        }
        #endregion
    }
}

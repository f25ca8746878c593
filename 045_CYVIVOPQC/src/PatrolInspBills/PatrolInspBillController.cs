/*
 * Serves the patrol-inspection bill API: listing bills with timeout flags and paging, opening a
 * bill for report entry, switching its standard, saving, submitting, creating new bills, and
 * managing defect pictures. Incoming InspBillInfo models become PatrolInspBill entities through
 * InspBillToPatrolInspBill, which either loads the stored bill or builds a new one and copies
 * detail values under the patrol value config. Results go back through PatrolInspBillToInspBill or
 * its WithDetail variant. Save and submit first re-read the stored bill and reject stale client
 * copies, publishing an empty PatrolInspBill event before throwing. Timeout flags come from the
 * item's quality category, its standard inspection time and the database clock.
 */
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Items;
using CYVIVO.Core;
using CYVIVO.Api;
using CYVIVO.WorkFlow.Core;
using CYVIVO.Services;
using CYVIVO.Common.Attachments;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.Configs;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.ApiModel.WorkOrder;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel.Process;
using CYVIVO.PQC.Configs;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CYVIVO.PQC.Common;
using CYVIVO.WorkBenchCommon;
using CYVIVO.Common.Configs;
using CYVIVO.DataAuth;
using CYVIVO.Tech;
using CYVIVO.Defects;
using CategoryType = CYVIVO.Items.Items.CategoryType;
using CommonModel = CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.StdInspectionTimeSettings.ViewModels;
using CYVIVO.QMS.StdInspectionTimeSettings;
using CYVIVO.EventMessages;
using CYVIVO.Common;

namespace CYVIVO.PQC.PatrolInspBills
{
    public partial class PatrolInspBillController : BillController, IInspBillInterface
    {
        /// <summary>
        /// Loads every matching bill, adds work orders and process names, computes each bill's
        /// timeout flag, then sorts and pages in memory. TotalCount comes from a separate count on
        /// the same queryer, not from the length of the paged list.
        /// </summary>
        [ApiService("获取巡检单信息集合")]
        [ApiReturn("巡检单信息集合. 参数类型: InspBillInfoList")]
        public virtual InspBillInfoList GetPatrolInspBillInfos(InspBillQueryInfo queryInfo)
        {
            InspBillInfoList infoList = new InspBillInfoList();
            var queryer = GetPatrolInspBillQueryer(queryInfo);
            var entities = queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            SetWorkOrders(entities);
            SetProcessName(entities);
            List<InspBillInfo> list = new List<InspBillInfo>();
            #region 获取开始结束时间
            // Category relations and standard inspection times are fetched once for all bills, and
            // the per-bill converter looks them up in these lists instead of querying for each
            // bill.
            List<double> itemIds = entities.Select(p => p.ItemId).Distinct().ToList();
            var itemCategoryRelationQueryer = Query<ItemCategoryRelation>().Where(p => p.Type == CategoryType.Quality && p.ItemCategoryId != null);
            // With no bills the ItemId filter is not added, so the query returns every quality
            // relation that has a category.
            if (itemIds.Count > 0)
            {
                itemCategoryRelationQueryer.Where(itemIds.CreateContainsExpression<ItemCategoryRelation>("x", "ItemId"));
            }
            var itemCategoryRelations = itemCategoryRelationQueryer.ToList();

            // Calling Value on each id cannot throw here, because the relation query above keeps
            // only rows whose ItemCategoryId is not null.
            List<double?> CategoryIds = itemCategoryRelations.Select(p => p.ItemCategoryId).Distinct().ToList();
            List<double> Ids = new List<double>();
            CategoryIds.ForEach(id =>
            {
                Ids.Add(id.Value);
            });
            var stdInspectionTimeQueryer = Query<StdInspectionTimeViewModel>();
            // As with the items, an empty category list leaves the standard time query unfiltered.
            if (Ids.Count > 0)
            {
                stdInspectionTimeQueryer.Where(Ids.CreateContainsExpression<StdInspectionTimeViewModel>("x", "QualityCategoryId"));
            }
            var stdInspectionTimes = stdInspectionTimeQueryer.ToList();
            #endregion
            foreach (var bill in entities)
            {
                list.Add(PatrolInspBillToInspBill(bill, itemCategoryRelations, stdInspectionTimes));
            }
            // Descending on the bool puts timed-out bills (true) first, and the newest bills come
            // first within each group.
            var tolist = list.OrderByDescending(p => p.IsTimeOut).ThenByDescending(p => p.CreateDate).ToList();
            //分页
            if (queryInfo.PageNumber.HasValue && queryInfo.PageSize.HasValue)
            {
                // For example, page 3 with size 20 skips 40 rows and takes 20. Page 1 skips none,
                // and a page of 0 or less gives a negative skip, which LINQ treats as zero.
                int pageNum = queryInfo.PageNumber.Value;
                int pageSize = queryInfo.PageSize.Value;
                infoList.InspBillList = tolist.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
            }
            else
                infoList.InspBillList = tolist;

            // This counts every bill matching the query, so clients can work out the page count
            // even though only one page is returned.
            infoList.TotalCount = queryer.Count();
            return infoList;
        }

        #region 方法实现
        /// <summary>
        /// Loads one bill with view properties and fills in the same work-order and process-name
        /// data that the list method adds for a collection.
        /// </summary>
        public virtual PatrolInspBill GetPatrolInspBillWithProcessWo(double billId)
        {
            PatrolInspBill bill = RF.GetById<PatrolInspBill>(billId, new EagerLoadOptions().LoadWithViewProperty());
            SetWorkOrder(bill);
            SetProcessName(bill);
            return bill;
        }
        #endregion

        #region 巡检单-填写报告
        [ApiService("巡检单-填写报告")]
        [ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo PatrolInspWritingReport(InspBillInfo billInfo)
        {
            // Only the Id of the incoming model is used, and the bill and its details are reloaded
            // from storage.
            PatrolInspBill patrolInspBill = GetPatrolInspBillDetails(new PatrolInspBill() { Id = billInfo.Id });
            return PatrolInspBillToInspBillWithDetail(patrolInspBill);
        }
        #endregion

        #region 巡检单-切换标准
        [ApiService("巡检单-切换标准")]
        [ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo PatrolInspBillUpdateStandard(InspBillInfo billInfo)
        {
            // The stored bill is loaded and the client's values applied before the standard
            // version changes. Nothing is saved here.
            PatrolInspBill bill = InspBillToPatrolInspBill(billInfo);
            ChangeStandardVersion(bill);
            return PatrolInspBillToInspBillWithDetail(bill);
        }
        #endregion

        #region 巡检单-保存单据
        [ApiService("巡检单-保存单据")]
        [ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo SavePatrolInspBill(InspBillInfo billInfo)
        {
            // The converted bill holds the client's values, while thebill below is a fresh read
            // used only to detect changes made by other users.
            PatrolInspBill bill = InspBillToPatrolInspBill(billInfo);

            var thebill = RF.GetById<PatrolInspBill>(bill.Id);
            // The client still sees Create but storage already says Save, so another user saved
            // this new bill first.
            if (bill.InspectionStatus == InspectionStatus.Create && thebill != null && thebill.InspectionStatus == InspectionStatus.Save)
            {
                AppRuntime.EventBus.Publish(new PatrolInspBill());
                throw new ValidationException(StringExtension.L10N("此单据已由其他人员操作并保存，请退出当前界面重新操作"));
            }
            // Only the first detail is checked. If its id no longer exists, another operation
            // replaced the details and the client's copy is stale.
            if (bill.DetailList.Count > 0)
            {
                var insp = RF.GetById<PatrolInspBillDetail>(bill.DetailList[0].Id);
                if (insp == null)
                {
                    AppRuntime.EventBus.Publish(new PatrolInspBill());
                    throw new ValidationException(StringExtension.L10N("此单据已由其他人员操作并保存，请退出当前界面重新操作"));
                }
            }
            // Once a bill has been submitted, it can no longer be saved.
            if (thebill != null && thebill.InspectionStatus == InspectionStatus.Submit)
            {
                AppRuntime.EventBus.Publish(new PatrolInspBill());
                throw new ValidationException(StringExtension.L10N("此单据已由其他人员提交，请退出当前界面重新操作"));
            }

            EntityRepository entityRepository = bill.GetRepository() as EntityRepository;
            // The first save stamps InspectDateBegin with database time and moves Create to Save.
            // Later saves keep that original start time.
            if (bill.InspectionStatus == InspectionStatus.Create)
            {
                bill.InspectDateBegin = entityRepository.GetDbTime();
                bill.InspectionStatus = InspectionStatus.Save;
            }
            RF.Save(bill);
            return PatrolInspBillToInspBillWithDetail(bill);
        }
        #endregion

        #region 巡检单-提交单据
        [ApiService("巡检单-提交单据")]
        [ApiReturn("检验单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo SumbitPatrolInspBill(InspBillInfo billInfo)
        {
            // Submit repeats the type check that the converter also makes, and it rejects a null
            // model before the conversion can dereference it.
            if (billInfo == null)
            {
                throw new ValidationException(StringExtension.L10N("没有数据可以提交。"));
            }
            if (billInfo.InspBillType != CYVIVO.Core.Inspections.InspectionType.PatrolInspection)
                throw new ValidationException(StringExtension.L10N("该数据不是巡检数据格式。"));
            PatrolInspBill bill = InspBillToPatrolInspBill(billInfo);
            var thebill = RF.GetById<PatrolInspBill>(bill.Id);
            // Unlike save, submit does not check the Create-versus-Save conflict. It rejects only
            // bills already submitted or with replaced details.
            if (thebill != null && thebill.InspectionStatus == InspectionStatus.Submit)
            {
                AppRuntime.EventBus.Publish(new PatrolInspBill());
                throw new ValidationException(StringExtension.L10N("此单据已由其他人员提交，请退出当前界面重新操作"));
            }
            if (bill.DetailList.Count > 0)
            {
                var insp = RF.GetById<PatrolInspBillDetail>(bill.DetailList[0].Id);
                if (insp == null)
                {
                    AppRuntime.EventBus.Publish(new PatrolInspBill());
                    throw new ValidationException(StringExtension.L10N("此单据已由其他人员操作并保存，请退出当前界面重新操作"));
                }
            }
            bill = SubmitAddPatrolInspBill(bill);
            // The converter without cached lists is used, so the timeout lookup queries the
            // category for this one bill.
            return PatrolInspBillToInspBill(bill);
        }
        #endregion

        #region 上传图片
        [ApiService("上传图片")]
        public virtual object UploadPatrolInspAttachment(AttachmentInfoList attachmentList)
        {
            // A null wrapper, a null list or an empty list all fall through to the validation
            // exception.
            if (attachmentList != null && attachmentList.AttachmentList != null && attachmentList.AttachmentList.Count() > 0)
            {
                var type = typeof(PatrolInspBillAttachment);
                // The upload and the defect-picture links share one transaction. If either throws,
                // Complete is not reached and the scope is disposed uncommitted.
                using (var tran = CYVIVO.Data.DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
                {
                    // The returned attachment ids are passed on so that each stored picture can be
                    // linked to its defect.
                    var attachmentIdList = AppRuntime.Service.Resolve<QmsApiController>().UploadAttachment<PatrolInspBillAttachment>(attachmentList, type);
                    //自动关联不良
                    SaveDefectPicRelation(attachmentList, attachmentIdList);
                    tran.Complete();
                }
                return StringExtension.L10N("上传成功。");
            }
            else
            {
                throw new ValidationException("请上传图片数据！");
            }
        }
        #endregion

        #region 查看图片
        [ApiService("查看图片")]
        public virtual AttachmentInfoList GetPatrolInspAttachment(AttachmentQueryInfo queryInfo)
        {
            var res = new AttachmentInfoList();
            res.AttachmentList = new List<AttachmentInfo>();
            // Attachments are joined to their defect-picture links, and both filters must match,
            // so only pictures of the given detail and defect are returned.
            var queryer = Query<PatrolInspBillAttachment>().Join<PatrolInspDefectPic>((a, d) => a.Id == d.PictureId);
            queryer.Where<PatrolInspDefectPic>((a, p) => p.DetailId == queryInfo.DetailId);
            queryer.Where<PatrolInspDefectPic>((a, p) => p.DefectId == queryInfo.DefectId);
            var entity = queryer.ToList();
            // When nothing matches, the result holds an empty list, not null.
            if (entity != null && entity.Count() > 0)
            {
                entity.ForEach(attach =>
                {
                    // DefectId and DetailId are copied from the query and not read from the
                    // attachment row, because the join supplies them only as filters.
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

        #region 删除图片
        [ApiService("删除图片")]
        public virtual bool DeletePatrolInspAttachment(List<double> attachIds)
        {
            // Every id is deleted in one transaction, so a failure on any id leaves all deletions
            // uncommitted. An empty list simply returns true.
            using (var scope = CYVIVO.Data.DbAccesserFactory.TransactionScope(PqcEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                attachIds.ForEach(DeletePatrolInspAttachmentItem);
                scope.Complete();
                return true;
            }
        }
        #endregion

        #region 返回新建的检验单据,包括自动生成的检验单号和Id
        [ApiService("返回新建的检验单据,包括自动生成的检验单号和Id")]
        [ApiReturn("巡检单信息. 参数类型: InspBillInfo")]
        public virtual InspBillInfo GetNewPatrolInspBillNo()
        {
            // The bill is built only in memory with a generated Id and number.
            // SaveNewPatrolInspBill later persists it under the same Id taken from the returned
            // model.
            PatrolInspBill bill = new PatrolInspBill();
            bill.GenerateId();
            bill.No = GetPatrolInspBillNo();
            bill.InspectionStatus = InspectionStatus.Create;
            return PatrolInspBillToInspBill(bill);
        }
        #endregion

        #region 保存新建的检验单
        [ApiService("保存新建的检验单")]
        [ApiReturn("保存新建的检验单据，返回完整单据信息（包括检验项目明细、测试值）. 参数类型: InspBillInfo")]
        public virtual InspBillInfo SaveNewPatrolInspBill(InspBillInfo billInfo)
        {
            // With isNew set, the converter builds a fresh entity in Create status marked New,
            // using the client's Id, and does not read from storage.
            PatrolInspBill bill = InspBillToPatrolInspBill(billInfo, true);
            Check.NotNull(bill, "bill");
            // InspectionModeId is copied only when supplied, so an absent value keeps whatever the
            // converter set.
            if (billInfo.InspectionModeId.HasValue)
                bill.InspectionModeId = billInfo.InspectionModeId.Value;
            bill.LineId = billInfo.LineId;
            bill.WorkGroupId = billInfo.WorkGroupId;
            bill.WorkShopId = billInfo.WorkShopId;
            bill.BatchNo = billInfo.BatchNo;
            bill.ItemId = billInfo.ItemId;
            bill.Qty = billInfo.Qty;
            bill.WorkOrderNo = billInfo.WorkOrderNo;
            // The bill is saved first so that its Id exists before the work-order and process link
            // rows point to it.
            RF.Save(bill);
            if (billInfo.WoNoList?.Count > 0)
            {
                // The text starts from the existing WorkOrderNo and appends the work order ids,
                // not their numbers; for example "WO1" with ids 5 and 6 gives "WO1,5,6". This
                // joined value is persisted by the second save below.
                StringBuilder sb = new StringBuilder(bill.WorkOrderNo + ",");
                foreach (var vv in billInfo.WoNoList)
                {
                    WoNoInPatrolInspBill wo = new WoNoInPatrolInspBill();
                    wo.GenerateId();
                    wo.PatrolInspBillId = bill.Id;
                    wo.WorkOrderId = vv.Id;
                    RF.Save(wo);
                    sb.Append(vv.Id.ToString() + ",");
                }
                bill.WorkOrderNo = sb.ToString().Trim(',');
            }
            if (billInfo.ProcessList?.Count > 0)
            {
                // Process ids are appended with trailing commas, and Trim removes the commas at
                // both ends. For example, a null Process with ids 7 and 8 gives "7,8".
                StringBuilder sb = new StringBuilder(bill.Process);
                foreach (var vv in billInfo.ProcessList)
                {
                    ProcessInPatrolInspBill process = new ProcessInPatrolInspBill();
                    process.GenerateId();
                    process.PatrolInspBillId = bill.Id;
                    process.ProcessId = vv.Id;
                    RF.Save(process);
                    sb.Append(vv.Id.ToString() + ",");
                }
                bill.Process = sb.ToString().Trim(',');
            }
            // The second save stores the joined WorkOrderNo and Process strings built above.
            RF.Save(bill);
            // The bill is reloaded with its details so that the response includes the generated
            // inspection items and test values.
            var retbill = GetPatrolInspBillDetails(bill);
            return PatrolInspBillToInspBillWithDetail(retbill);
        }
        #endregion

        /// <summary>
        /// The detail is matched by Id against the bill's own list. An id not on the bill is
        /// rejected with the item name, which means the client holds an outdated bill.
        /// </summary>
        private void InspBillDetailInfoToPatrolInspBillDetail(PatrolInspBill bill, InspBillDetailInfo detailInfo, PatrolInspValueConfigValue config)
        {
            var detail = bill.DetailList.FirstOrDefault(p => p.Id == detailInfo.Id);
            if (detail == null)
                throw new ValidationException(StringExtension.L10nFormat("检验项目[{0}]不存在，请尝试重新查询单据。", detailInfo.InspectItemName));
            SetInspBillDetail<PatrolInspVal>(bill, detailInfo, config, detail);
        }

        #region 将单据转成Model
        /// <summary>
        /// Applies a client model to an entity. It checks the inspection type, obtains the bill,
        /// copies header data, then merges each submitted detail.
        /// </summary>
        private PatrolInspBill InspBillToPatrolInspBill(InspBillInfo billInfo, bool isNew = false)
        {
            if (billInfo.InspBillType != CYVIVO.Core.Inspections.InspectionType.PatrolInspection)
                throw new ValidationException(StringExtension.L10N("该数据不是巡检数据格式。"));

            PatrolInspBill bill;
            if (isNew)
            {
                bill = new PatrolInspBill();
                bill.Id = billInfo.Id;
                bill.InspectionStatus = InspectionStatus.Create;
                bill.PersistenceStatus = PersistenceStatus.New;
            }
            else
            {
                // Existing bills are loaded from storage, so unchanged fields keep their stored
                // values and only what SetBillData and the details set is overwritten.
                bill = RF.GetById<PatrolInspBill>(billInfo.Id);
            }
            SetBillData(billInfo, bill);
            // The patrol value config is read once and shared by all details of the bill.
            var config = ConfigService.GetConfig(new PatrolInspValueConfig(), typeof(PatrolInspBill));
            if (billInfo.DetailList?.Count > 0)
            {
                foreach (var detail in billInfo.DetailList)
                {
                    InspBillDetailInfoToPatrolInspBillDetail(bill, detail, config);
                }
            }
            return bill;
        }
        #endregion

        #region 将Model转成单据
        /// <summary>
        /// 将Model转成单据
        /// </summary>
        private InspBillInfo PatrolInspBillToInspBill(PatrolInspBill bill, EntityList<ItemCategoryRelation> itemCategories,EntityList<StdInspectionTimeViewModel> stdInspectionTimes)
        {
            // This list variant takes preloaded relations and standard times so that converting
            // many bills issues no category queries.
            var billInfo = NewInspBillInfo(bill);
            var configval = ConfigService.GetConfig(new PatrolInspValueConfig(), typeof(PatrolInspBill));
            // Value throws if the config has no Qty, which stops the conversion.
            billInfo.ConfigValueCount = configval.Qty.Value;
            // Timeout is worked out only for bills in Create or Save. For other statuses IsTimeOut
            // keeps what NewInspBillInfo gave it.
            if (bill.InspectionStatus == InspectionStatus.Create || bill.InspectionStatus == InspectionStatus.Save)
            {
                var entityRepository = bill.GetRepository() as EntityRepository;
                var nowTime = entityRepository.GetDbTime();
                // The first relation for the item decides the category. An item without a
                // category, or a category without a standard time, is never timed out.
                var itemcategory = itemCategories.FirstOrDefault(p => p.ItemId == bill.ItemId) ;
                if (itemcategory!=null && itemcategory.ItemCategoryId.HasValue)
                {
                    var sit=stdInspectionTimes.FirstOrDefault(p => p.QualityCategoryId == itemcategory.ItemCategoryId.Value);
                    if (sit!=null)
                        billInfo.IsTimeOut = AppRuntime.Service.Resolve<InspectionGroupController>().IsInspTimeOut(sit, nowTime, bill.CreateDate);
                    else
                        billInfo.IsTimeOut = false;
                }
                else
                    billInfo.IsTimeOut = false;
            }
            return billInfo;
        }

        /// <summary>
        /// 将Model转成单据
        /// </summary>
        private InspBillInfo PatrolInspBillToInspBill(PatrolInspBill bill)
        {
            // Single-bill variant: it queries the category directly and passes its id to the
            // IsInspTimeOut overload that takes a category id.
            var billInfo = NewInspBillInfo(bill);
            var configval = ConfigService.GetConfig(new PatrolInspValueConfig(), typeof(PatrolInspBill));
            billInfo.ConfigValueCount = configval.Qty.Value;
            if (bill.InspectionStatus == InspectionStatus.Create || bill.InspectionStatus == InspectionStatus.Save)
            {
                var entityRepository = bill.GetRepository() as EntityRepository;
                var nowTime = entityRepository.GetDbTime();
                var itemcategory = Query<ItemCategoryRelation>().Where(p => p.ItemId == bill.ItemId && p.ItemCategoryId != null).FirstOrDefault();
                if (itemcategory!=null && itemcategory.ItemCategoryId.HasValue)
                {
                    billInfo.IsTimeOut = AppRuntime.Service.Resolve<InspectionGroupController>().IsInspTimeOut((double)itemcategory.ItemCategoryId, nowTime, bill.CreateDate);
                }
                else
                    billInfo.IsTimeOut = false;
            }
            return billInfo;
        }
        #endregion
    }
}

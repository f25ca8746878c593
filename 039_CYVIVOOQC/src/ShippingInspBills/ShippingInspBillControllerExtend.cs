/*
 * Maps shipping inspection bills onto the shared inspection-bill model and builds the queries and
 * counts an inspection workstation shows. ShippingInspBillToInspBillWithDetail starts from
 * ShippingInspBillToInspBill, which copies header fields through NewInspBillInfo and adds a
 * timeout flag for open bills. GetShippingInspBillQueryer builds a filtered query of open,
 * unmerged bills and can narrow it to an inspection group through QueryByInspectionGroup.
 * GetWaitingCount and GetOtTaskCount start from that query and add status and date filters.
 * GetInspectionTasks gathers the counts into a task summary for shipping-type groups.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.QMS.Configs;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.Core.Common;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.QMS.ApiModel.Enum;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.QMS.StdInspectionTimeSettings;
using System.Diagnostics;
using CYVIVO.Common.Configs;

namespace CYVIVO.OQC.ShippingInspBills
{
    public partial class ShippingInspBillController : BillBaseController, IInspBillInterface
    {
        /// <summary>
        /// 制二检验单转换为检验单共通接口
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        private InspBillInfo ShippingInspBillToInspBill(ShippingInspBill bill)
        {
            var inspBill = NewInspBillInfo(bill);
            // The configured quantity is looked up for the ShippingInspBill type and copied
            // unchanged into ConfigValueCount.
            var countConfig = ConfigService.GetConfig<ValueConfigValue>(
                new ValueConfig(), typeof(ShippingInspBill)).Qty.Value;
            inspBill.ConfigValueCount = countConfig;


            // Only bills that are waiting or in progress get a timeout check; for any other status
            // IsTimeOut is not set here.
            if (bill.InspectionStatus == InspectionStatus.InspectionWait ||
                bill.InspectionStatus == InspectionStatus.InspectionIng)
            {
                //当为待检验或检验中状态时，进行超时判断
                var repostory = bill.GetRepository() as EntityRepository;
                // The current time comes from the database through the bill's repository, so the
                // comparison with CreateDate does not depend on the application server's clock.
                var nowTime = repostory.GetDbTime();
                //通过帐单Itemid在物料种类关系表中获取品种种类id
                var relation = this.Query<ItemCategoryRelation>().Where(p =>
                        p.ItemId == bill.ItemId && p.Type == (CategoryType)1
                        && p.ItemCategoryId != null).FirstOrDefault();
                // Without a category id no timeout is computed and the bill is reported as not
                // timed out.
                if (relation?.ItemCategoryId != null)
                {
                    //根据知足体检时间:配置题检时间=现在时间>体检时间 则体检超时
                    inspBill.IsTimeOut = new InspectionGroupController()
                        .IsInspTimeOut(relation.ItemCategoryId.Value, nowTime, bill.CreateDate);
                }
                else
                {
                    inspBill.IsTimeOut = false;
                }
            }
            return inspBill;
        }

        /// <summary>
        /// Header fields are copied one-to-one, and the task type is always Normal; bill.Qty must
        /// have a value because .Value is read directly.
        /// </summary>
        private static InspBillInfo NewInspBillInfo(ShippingInspBill bill)
        {
            var inspBill = new InspBillInfo();
            inspBill.Id = bill.Id;
            inspBill.InspBillType = InspectionType.ShippingInsp;
            inspBill.TaskType = BillTaskType.Normal;
            inspBill.No = bill.No;
            inspBill.WorkOrderId = bill.WorkOrderId;
            inspBill.WorkOrderNo = bill.WorkOrderNo;
            inspBill.ItemId = bill.ItemId;
            inspBill.ItemCode = bill.ItemCode;
            inspBill.ItemName = bill.ItemName;
            inspBill.Qty = bill.Qty.Value;
            inspBill.InspectionStatus = bill.InspectionStatus;
            inspBill.CreateDate = bill.CreateDate;
            inspBill.ItemStandardId = bill.ItemStandardId;
            inspBill.ProductStandardVer = bill.ProductStandardVer;
            inspBill.CategoryStandardId = bill.CategoryStandardId;
            inspBill.CategoryStandardVer = bill.CategoryStandardVer;
            inspBill.LineName = bill.WipResourceName;
            inspBill.CustomerId = bill.CustomerId;
            return inspBill;
        }


        /// <summary>
        /// 制二检验单转换为检验单共同接口
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        protected virtual InspBillInfo ShippingInspBillToInspBillWithDetail(ShippingInspBill bill)
        {
            // Header fields and the timeout flag come first; details are added only when the bill
            // has at least one, otherwise DetailList stays unset.
            InspBillInfo inspBill = ShippingInspBillToInspBill(bill);
            if ((bill.DetailList)?.Count > 0)
            {
                inspBill.DetailList = new List<InspBillDetailInfo>();
                foreach (var detail in bill.DetailList)
                {
                    var inspDetail = new InspBillDetailInfo();
                    inspDetail.Id = detail.Id;
                    inspDetail.IsEnable = detail.IsSuitable;
                    inspDetail.InspectItemName = detail.InspectItemName;
                    inspDetail.TechnicalRequirements = detail.TechnicalRequirements;
                    inspDetail.SamplingQty = detail.SamplingQty;
                    inspDetail.DefectQty = detail.DefectQty;
                    // Stringency and the two limit comparisons are enums that are passed on as
                    // their display labels, not as raw values.
                    inspDetail.Stringency = detail.Stringency.ToLabel();
                    inspDetail.Aql = detail.Aql;
                    inspDetail.Ac = detail.Ac;
                    inspDetail.Re = detail.Re;
                    inspDetail.LimitMaxCompare = detail.LimitMaxCompare.ToLabel();
                    inspDetail.LimitMax = detail.LimitMax;
                    inspDetail.LimitLowCompare = detail.LimitLowCompare.ToLabel();
                    inspDetail.LimitLow = detail.LimitLow;
                    inspDetail.CheckTag = detail.CheckTag;
                    inspDetail.InspectionResult = detail.InspectionResult;
                    inspDetail.InspectionBasis = detail.InspectionBasis;
                    // DefectCodes is a comma-separated list of numeric ids.
                    if (detail.DefectCodes.IsNotEmpty())
                    {
                        try
                        {
                            inspDetail.DefectIdList = new List<double>();
                            // Parts are parsed in order, so a bad part such as in "3,x,5" stops
                            // the loop with the list holding only 3; the exception is written to
                            // debug output and the detail is still returned.
                            detail.DefectCodes.Split(',').ForEach(p => inspDetail.DefectIdList.Add(Convert.ToDouble(p)));
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex);
                        }
                    }
                    // Check values are copied, then sorted by Index so callers get them in sample
                    // order whatever order the entity list had.
                    if ((detail.ValueList)?.Count > 0)
                    {
                        inspDetail.ValueList = new List<CheckValueInfo>();
                        foreach (var value in detail.ValueList)
                        {
                            var checkValue = new CheckValueInfo();
                            checkValue.Id = value.Id;
                            checkValue.Index = value.Index;
                            checkValue.CheckValue = value.CheckValue;
                            inspDetail.ValueList.Add(checkValue);
                        }
                        if (inspDetail.ValueList.Count > 0)
                            inspDetail.ValueList = inspDetail.ValueList.OrderBy(p => p.Index).ToList();
                    }
                    // The recorded sample count is the number of check values, for example 3
                    // values give 3, and 0 when the detail has none.
                    inspDetail.RecordedSamplQty = inspDetail.ValueList == null ? 0 : inspDetail.ValueList.Count;
                    inspBill.DetailList.Add(inspDetail);
                }
            }
            return inspBill;
        }

        /// <summary>
        /// 共同接口获取检验帐单查询器
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        protected virtual IEntityQueryer<ShippingInspBill> GetShippingInspBillQueryer(InspBillQueryInfo queryInfo)
        {
            if (queryInfo == null)
                throw new ArgumentNullException("queryInfo");
            var query = Query<ShippingInspBill>();
            //只查询待检验、检验中单据
            query.Where(p => p.InspectionStatus == InspectionStatus.InspectionWait
                    || p.InspectionStatus == InspectionStatus.InspectionIng);
            //先过滤待并合单，已并合单的做一个过滤
            query.Where(p => p.MergeState != MergeState.Merged);
            // The optional status is added on top of the wait/in-progress filter, so a status
            // outside those two returns no bills.
            if (queryInfo.InspStatus.HasValue)
            {
                query.Where(p => p.InspectionStatus == queryInfo.InspStatus);
            }
            if (queryInfo.ItemIds?.Count > 0)
            {
                // A contains-style predicate on ItemId is built from the id list, with "x" as the
                // lambda parameter name.
                query.Where(ExpressionEx.CreateContainsExpression<ShippingInspBill>(queryInfo.ItemIds, "x", "ItemId"));
            }
            if (queryInfo.WorkShopIds?.Count > 0)
            {
                var ids = new List<double>();
                // Workshop ids are nullable, and each one is unwrapped with .Value before it
                // filters EnterpriseId; a null element throws here.
                queryInfo.WorkShopIds.ForEach(id => { ids.Add(id.Value); });
                query.Where(ExpressionEx.CreateContainsExpression<ShippingInspBill>(ids, "x", "EnterpriseId"));
            }
            if (queryInfo.CustomersIds?.Count > 0)
            {
                var ids = new List<double>();
                // Customer ids are unwrapped the same way and filter CustomerId.
                queryInfo.CustomersIds.ForEach(id => { ids.Add(id.Value); });
                query.Where(ExpressionEx.CreateContainsExpression<ShippingInspBill>(ids, "x", "CustomerId"));
            }
            //时间段--日期
            if (queryInfo.QueryDateType.HasValue)
            {
                DateTime startTime, endTime;
                // The date type is turned into a start and end time, and both ends are inclusive
                // in the filter below.
                QmsCommonHelper.GetBetweenTime(queryInfo.QueryDateType.Value, out startTime, out endTime);
                query.Where(p => p.CreateDate >= startTime && p.CreateDate <= endTime);
            }


            //关键字--订单号
            if (queryInfo.Keyword.IsNotEmpty())
            {
                // A left join keeps bills without a work order, so the keyword can match either
                // the bill number or the linked work order number.
                query.LeftJoin<WorkOrder>((bill, wo) => bill.WorkOrderId == wo.Id)
                        .Where<WorkOrder>((bill, wo) =>
                            bill.No.Contains("%" + queryInfo.Keyword + "%")
                            || wo.No.Contains("%" + queryInfo.Keyword + "%"));
            }

            if (queryInfo.InspGroupId.HasValue)
            {
                // The query is passed by ref because the group filter is added through a chain of
                // joins.
                QueryByInspectionGroup(ref query, queryInfo.InspGroupId.Value);
            }
            return query;
        }

        /// <summary>
        /// 根据检验组查询
        /// </summary>
        /// <param name="query"></param>
        /// <param name="groupId"></param>
        protected virtual void QueryByInspectionGroup(ref IEntityQueryer<ShippingInspBill> query, double groupId)
        {
            // The inner joins run from item to category to group link to group, so bills whose
            // item has no category in this group are dropped, and a bill can give one row per
            // matching category link. GetOtTaskCount relies on the Item and ItemCategoryRelation
            // joins made here.
            query.Join<Item>((bill, it) => bill.ItemId == it.Id)
                .Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, group) => groupItemRelation.InspectionGroupId == group.Id)
                .Where<InspectionGroup>((bill, group) => group.Id == groupId);
        }

        /// <summary>
        ///  保存制二不良图片关联表
        /// </summary>
        /// <param name="attachmentList"></param>
        /// <param name="list"></param>
        private void SaveDefectPicRelation(AttachmentInfoList attachmentList, EntityList<ShippingInspBillAttachment> list)
        {
            // Attachments and saved attachment entities are paired by index, so AttachmentList
            // must have at least as many entries as list, in the same order.
            var shipInspDefectPics = new EntityList<ShipInspDefectPic>();
            var repo = CYVIVO.Domain.RepositoryFactory.Find<ShipInspDefectPic>();
            for (int i = 0; i < list.Count(); i++)
            {
                var att = attachmentList.AttachmentList[i];
                var bill = list[i];
                var pic = repo.New() as ShipInspDefectPic;
                pic.DefectId = att.DefectId;
                // The picture id is the id of the saved attachment entity, not of the incoming
                // attachment info.
                pic.PictureId = bill.Id;
                pic.DetailId = att.DetailId;
                shipInspDefectPics.Add(pic);
            }

            // Nothing is saved when list is empty.
            if (shipInspDefectPics != null && shipInspDefectPics.Count() > 0)
                CYVIVO.Domain.RepositoryFactory.Save(shipInspDefectPics);
        }

        /// <summary>
        /// 百分比四舍五入取整
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        private decimal PercentRound(decimal percent)
        {
            // A fraction becomes a percentage with one decimal, halves away from zero: 0.12345
            // gives 12.345 and then 12.3, and 0.12355 gives 12.4.
            return Math.Round(percent * 100, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 为出货报告查询数据
        /// </summary>
        /// <returns></returns>
        private IEntityQueryer<Reports.PrepareDataForShipBillReport> QueryForBillReport()
        {
            // No filters are applied; callers narrow the report query themselves.
            var query = Query<Reports.PrepareDataForShipBillReport>();
            return query;
        }

        /// <summary>
        /// 检验是否已经超时
        /// </summary>
        /// <returns></returns>
        public virtual bool IsInspTimeOut(double? id, DateTime currentTime, DateTime createDate, EntityList<CYVIVO.QMS.StdInspectionTimeSettings.ViewModels.StdInspectionTimeViewModel> stdInspTimeList)
        {
            var isTimeOut = false;
            // A bill without a category id never counts as timed out.
            if (id == null)
                return false;
            //获取此品种对应知足体检时间配置
            var inspTime = stdInspTimeList.FirstOrDefault(p => p.QualityCategoryId == id);
            //若存在
            if (inspTime != null)
            {
                //配置体检时间
                var configTime = inspTime.ConfigInspetionTime;
                // Configured hours are added to the create date and only a strictly later current
                // time counts: created at 08:00 with 4 hours is timed out at 12:01, not at 12:00.
                if (configTime != null && currentTime > createDate.AddHours(Convert.ToDouble(configTime.Value)))
                {
                    isTimeOut = true;
                }
            }
            else
            {
                //若不存在则超时标志为false
                isTimeOut = false;
            }
            return isTimeOut;
        }

        /// <summary>
        /// 获取检验加急工作站加急单数量
        /// </summary>
        /// <param name="group"></param>
        /// <param name="dateStart"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        public virtual int GetUrgentBillCount(InspectionGroup group, DateTime? dateStart, DateTime? dateEnd)
        {
            // No urgent bills are counted for shipping inspection; the result is always 0.
            return 0;
        }

        /// <summary>
        /// 获取检验工作站等待任务数量
        /// </summary>
        /// <param name="group"></param>
        /// <param name="dateStart"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        public virtual int GetWaitingCount(InspectionGroup group, DateTime? dateStart, DateTime? dateEnd)
        {
            int count = 0;
            var queryInfo = new InspBillQueryInfo()
            {
                InspGroupId = group.Id,
            };
            // When the group is unsaved or not found, the group filter is dropped and the count
            // covers all open shipping bills.
            if (group.IsNew || RF.GetById<InspectionGroup>(group.Id, null) == null)
                queryInfo.InspGroupId = null;
            // Of the open bills, only those still waiting are counted.
            var query = GetShippingInspBillQueryer(queryInfo)
                //获取待检状态的单据
                .Where(p => p.InspectionStatus == InspectionStatus.InspectionWait);
            // The start date is inclusive and the end date is exclusive.
            if (dateStart.HasValue)
                query.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd.HasValue)
                query.Where(p => p.CreateDate < dateEnd.Value);

            count = query.Count();
            //添加审核失效的任务数量
            int failedCount = AppRuntime.Service.Resolve<CYVIVO.QMS.AuditFailedList.FailedListAuditController>().GetFailedListAuditTaskCount();
            count += failedCount;
            return count;
        }

        /// <summary>
        /// 获取体检超时任务数量
        /// 报表分析：检验待检数量（包含检验超时）
        /// </summary>
        /// <param name="group"></param>
        /// <param name="dateStart"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        public virtual int GetOtTaskCount(InspectionGroup group, DateTime? dateStart, DateTime? dateEnd)
        {
            int count = 0;
            var queryInfo = new InspBillQueryInfo()
            {
                InspGroupId = group.Id,
            };
            // Same rule as in GetWaitingCount: an unknown group means no group filter.
            if (group.IsNew || RF.GetById<InspectionGroup>(@group.Id, null) == null)
                queryInfo.InspGroupId = null;
            var query = this.GetShippingInspBillQueryer(queryInfo)
                 //获取待检状态的单据
                 .Where(p => p.InspectionStatus == InspectionStatus.InspectionWait);
            var repostroy = group.GetRepository() as EntityRepository;
            // Overdue status is judged against database time.
            var nowTime = repostroy.GetDbTime();
            // The category-relation join is needed for the standard-time join below; with a group
            // filter QueryByInspectionGroup has already made it, so it is added only when there is
            // no group.
            if (!queryInfo.InspGroupId.HasValue)
            {
                query.Join<Item>((bill, item) => bill.ItemId == item.Id)
                     .Join<Item, ItemCategoryRelation>((item, itemRelation) => item.Id == itemRelation.ItemId);
            }
            // Inner join to the standard inspection time per category, so bills whose category has
            // no time setting are not counted.
            query.Join<ItemCategoryRelation, StandardInspectionTime>((itemRelation, inspTime) =>
                    itemRelation.ItemCategoryId == inspTime.QualityCategoryId);
            if (dateStart.HasValue)
                query.Where(p => p.CreateDate >= dateStart.Value);
            if (dateEnd.HasValue)
                query.Where(p => p.CreateDate < dateEnd.Value);
            // Only the bill id, create time and standard hours are loaded, and the overdue test
            // runs in memory.
            var list = query.Select<StandardInspectionTime>(
                (bill, inspTime) => new { BillId = bill.Id, CreateTime = bill.CreateDate, InspStdTime = inspTime.ConfigInspetionTime })
                .ToList<BillInspTimeModel>();
            // A missing standard time counts as 0 hours; otherwise a bill created at 09:00 with 2
            // hours is overdue once database time passes 11:00.
            var otBill = list.Where(p => p.CreateTime.AddHours((double)p.InspStdTime.GetValueOrDefault()) < nowTime);
            count = otBill.Count();
            return count;
        }

        /// <summary>
        /// 获取检验任务清单
        /// </summary>
        /// <returns></returns>
        public InspTaskInfo GetInspectionTasks(InspTaskQueryInfo queryInfo)
        {
            // An id that is not found gives a new shipping-type group, and the count methods then
            // drop the group filter if that group is new or not found.
            var group = RF.GetById<InspectionGroup>(queryInfo.InspGroupId, null);
            //若检验组对象不存在则创建一个新的
            if (group == null)
                group = new InspectionGroup()
                {
                    InspectionType = InspectionType.ShippingInsp,
                };
            // Only shipping-inspection groups get a summary, and each count is taken without date
            // bounds.
            if (group.InspectionType == InspectionType.ShippingInsp)
            {
                var result = new InspTaskInfo();
                result.UrgentTaskCount = GetUrgentBillCount(group, null, null);
                result.OtTaskCount = this.GetOtTaskCount(group, null, null);
                result.WaitingTaskCount = GetWaitingCount(group, null, null);
                return result;
            }
            else
            {
                // Groups of other inspection types get null instead of an empty summary.
                return null;
            }
        }
    }

}

/*
 * Counts first-inspection bills waiting for inspection, and how many of them are overdue. A given
 * group must be a first-inspection group, or the result is null. Waiting bills are loaded once.
 * Their items' quality-category relations and those categories' standard inspection times are then
 * read, and each bill is checked against database time.
 */
using System;
using System.Linq;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.QMS.ApiModel;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.InspectionGroups;
using CYVIVO.QMS.StdInspectionTimeSettings;
using CategoryType = CYVIVO.Items.Items.CategoryType;

namespace CYVIVO.PQC.FirstInspBills
{
    public partial class FirstInspBillController : IInspBillInterface
    {
        /// <summary>
        /// 首检任务汇总：待检数与超时数（按检验组的物料分类过滤；无检验组时统计全部）。
        /// 检验组不是首检组时返回 null。
        /// </summary>
        public InspTaskInfo GetInspectionTasks(InspTaskQueryInfo queryInfo)
        {
            InspectionGroup group = null;
            if (queryInfo?.InspGroupId != null)
                group = RF.GetById<InspectionGroup>(queryInfo.InspGroupId.Value);
            // An id that resolves to no group is treated like no id, so all waiting bills are
            // counted.
            if (group != null && group.InspectionType != InspectionType.FirstInspection)
                return null;

            var query = Query<FirstInspBill>().Where(p => p.InspectionStatus == InspectionStatus.WaitInspection);
            if (group != null)
            {
                var groupId = group.Id;
                query.Join<Item>((bill, it) => bill.ItemId == it.Id).Join<Item, ItemCategoryRelation>((it, icRelation) => it.Id == icRelation.ItemId)
                    .Join<ItemCategoryRelation, ItemCategory>((icRelation, category) => icRelation.ItemCategoryId == category.Id)
                    .Join<ItemCategory, InspectGroupItemCategory>((category, groupItemRelation) => category.Id == groupItemRelation.ItemCategoryId)
                    .Join<InspectGroupItemCategory, InspectionGroup>((groupItemRelation, g) => groupItemRelation.InspectionGroupId == g.Id)
                    .Where<InspectionGroup>((bill, g) => g.Id == groupId);
            }
            var bills = query.ToList();

            var info = new InspTaskInfo { WaitingTaskCount = bills.Count };
            // With no waiting bills, the overdue count keeps its default and no further queries
            // run.
            if (bills.Count == 0) return info;

            // 超时：创建时间加上物料质量分类的标准检验时长早于数据库时间
            var itemIds = bills.Select(p => p.ItemId).Distinct().ToList();
            var relations = Query<ItemCategoryRelation>().Where(p => p.Type == CategoryType.Quality && p.ItemCategoryId != null)
                .Where(itemIds.CreateContainsExpression<ItemCategoryRelation>("x", "ItemId")).ToList();
            var categoryIds = relations.Select(p => p.ItemCategoryId.Value).Distinct().ToList();
            // Items without a quality category cannot be overdue, so only the waiting count is
            // returned.
            if (categoryIds.Count == 0) return info;
            var stdTimes = Query<StandardInspectionTime>().Where(categoryIds.CreateContainsExpression<StandardInspectionTime>("x", "QualityCategoryId")).ToList();
            // Overdue checks use the database clock, not the local one.
            DateTime now = this.GetRepository<FirstInspBill>().GetDbTime();
            // A bill is overdue if any of its item's quality categories has a standard time that,
            // added in hours to CreateDate, falls before now. A bill created at 08:00 with 4 hours
            // is overdue after 12:00. A missing time counts as 0 hours.
            info.OtTaskCount = bills.Count(bill =>
                relations.Where(r => r.ItemId == bill.ItemId)
                    .Join(stdTimes, r => r.ItemCategoryId.Value, t => t.QualityCategoryId, (r, t) => t)
                    .Any(t => bill.CreateDate.AddHours((double)t.ConfigInspetionTime.GetValueOrDefault()) < now));
            return info;
        }
    }
}

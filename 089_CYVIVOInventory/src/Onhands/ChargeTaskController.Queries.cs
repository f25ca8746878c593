/*
 * Lists charge tasks either through a criteria object with paging, or by status plus an optional
 * keyword. Both queries order by descending id and eager-load view properties. Filtering by item
 * manager or by serial number first runs a separate query to collect task ids, which then restrict
 * the main query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 充电任务控制器：按条件与按状态的查询
    /// </summary>
    public partial class ChargeTaskController : DomainController
    {
        /// <summary>
        /// 按查询条件获取充电任务单（任务单号模糊匹配；物料管理员为明细物料的管理员）
        /// </summary>
        public virtual EntityList<ChargeTask> GetChargeTasks(ChargeTaskCriteria criteria)
        {
            var query = Query<ChargeTask>();
            // criteria must not be null. Only the task number is trimmed and matched as a
            // substring; the other values are compared exactly, and WipResourceId filters only
            // when it is positive.
            var no = criteria.No?.Trim();
            var wipResourceId = criteria.WipResourceId;
            var status = criteria.Status;
            var issuerId = criteria.IssuerId;
            var cancellerId = criteria.CancellerId;
            var itemManagerId = criteria.ItemManagerId;
            if (!string.IsNullOrEmpty(no)) query.Where(p => p.No.Contains(no));
            if (wipResourceId > 0) query.Where(p => p.WipResourceId == wipResourceId);
            if (status.HasValue) query.Where(p => p.Status == status.Value);
            if (issuerId.HasValue) query.Where(p => p.IssuerId == issuerId);
            if (cancellerId.HasValue) query.Where(p => p.CancellerId == cancellerId);
            if (itemManagerId.HasValue)
            {
                // Example: a manager whose items are 5 and 7, with details for item 5 in tasks 10,
                // 10 and 12, narrows the query to tasks 10 and 12. If there are no items or no
                // tasks, an empty list is returned before the main query runs.
                var itemIds = Query<Item>().Where(p => p.ItemManagerId == itemManagerId).ToList().Select(p => p.Id).ToList();
                var taskIds = itemIds.Count == 0 ? new List<double>()
                    : Query<ChargeTaskDetail>().Where(p => itemIds.Contains(p.ItemId)).ToList().Select(p => p.ChargeTaskId).Distinct().ToList();
                if (taskIds.Count == 0) return new EntityList<ChargeTask>();
                query.Where(p => taskIds.Contains(p.Id));
            }
            return query.OrderByDescending(p => p.Id).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 某状态的充电任务单；关键字为任务单号或序列号（为空时取该状态的全部）
        /// </summary>
        public virtual EntityList<ChargeTask> GetChargeTaskList(string keyword, ChargeTaskStatus status)
        {
            var query = Query<ChargeTask>().Where(p => p.Status == status);
            keyword = keyword?.Trim();
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword must equal a serial exactly. If no serial matches, only an exact
                // task number can match; otherwise a task matches either way. Results are not
                // paged.
                var snTaskIds = Query<ChargeTaskSn>().Where(p => p.Sn == keyword).ToList().Select(p => p.ChargeTaskId).Distinct().ToList();
                if (snTaskIds.Count > 0)
                    query.Where(p => p.No == keyword || snTaskIds.Contains(p.Id));
                else
                    query.Where(p => p.No == keyword);
            }
            return query.OrderByDescending(p => p.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

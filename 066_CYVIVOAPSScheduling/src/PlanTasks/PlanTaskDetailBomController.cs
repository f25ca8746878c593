/*
 * Reads, deletes and saves PlanTaskDetailBom rows, and derives each ProcessTechOrder's
 * RawMaterialDate from the rows' matching dates. Lookups filter by process order, plan, detail ids
 * or plan ids. List-based lookups hand the ids to SplitContains and run a Contains query over each
 * set it supplies. SavePlanTaskDetailBom runs in a fixed order: an optional delete of the whole
 * table, then the order date update, then the save of the new rows.
 */
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Senders;
using MimeKit;
using CYVIVO.Common;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Kitting;
using CYVIVO.Items;
using System.Data;
using CYVIVO.CSM;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    public class PlanTaskDetailBomController : DomainController
    {
        /// <summary>
        /// Reaches the order through each row's PlanTaskDetail.ProcessTechTaskId, not through the
        /// row's own ProcessTechOrderId. It eager-loads view properties such as ItemName.
        /// </summary>
        public virtual EntityList<PlanTaskDetailBom> GetPlanTaskDetailBomList(double processOrderId)
        {
            var query = Query<PlanTaskDetailBom>()
                 .Join<PlanTaskDetail>((x, y) => x.PlanTaskDetailId == y.Id)
                 .Join<PlanTaskDetail, ProcessTechOrder>((y, z) => y.ProcessTechTaskId == z.Id)
                 .Where<ProcessTechOrder>((x, y) => y.Id == processOrderId);
            return query.ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<PlanTaskDetailBom> GetPlanTaskDetailBomList(string planid)
        {
            var query = Query<PlanTaskDetailBom>()
                 .Join<PlanTaskDetail>((x, y) => x.PlanTaskDetailId == y.Id)
              .Where<PlanTaskDetail>((x, y) => y.PlanTaskId == planid);
            return query.ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Returns rows without view properties loaded, unlike the other two overloads.
        /// </summary>
        public virtual EntityList<PlanTaskDetailBom> GetPlanTaskDetailBomList(List<string> planTaskDetailIds)
        {
            return planTaskDetailIds.SplitContains(tempTaskDetailIds =>
            {
                return Query<PlanTaskDetailBom>().Where(p => tempTaskDetailIds.Contains(p.PlanTaskDetailId)).ToList();
            });
        }

        public virtual void DeletePlanTaskDetailBom(List<string> planTaskDetailIds)
        {
            var planTaskDetailBoms = GetPlanTaskDetailBomList(planTaskDetailIds);
            // Marks every loaded row Deleted so the following Save removes them.
            planTaskDetailBoms.ForEach(x => x.PersistenceStatus = PersistenceStatus.Deleted);
            RepositoryFactory.Save(planTaskDetailBoms);
        }

        public virtual void SavePlanTaskDetailBom(EntityList<PlanTaskDetailBom> planTaskDetailBoms, bool isTruncate)
        {
            // Deletes every row of the table with no filter. This runs before the new rows are
            // saved so they are not removed with it.
            if (isTruncate) DB.Delete<PlanTaskDetailBom>().Execute();

            UpdateProcessTechOrderRawMaterialDate(planTaskDetailBoms);

            RepositoryFactory.Save(planTaskDetailBoms);
        }

        public virtual void UpdateProcessTechOrderRawMaterialDate(EntityList<PlanTaskDetailBom> planTaskDetailBoms)
        {
            EntityList<ProcessTechOrder> orders = new EntityList<ProcessTechOrder>();
            // Latest MatchingDate per order, counting only dated rows that affect kitting.
            var dictAffect = planTaskDetailBoms.Where(x => x.IsAffectKitting && x.MatchingDate.HasValue)
                .GroupBy(x => x.ProcessTechOrderId)
                .ToDictionary(x => x.Key, y => y.Max(k => k.MatchingDate) ?? DateTime.Now);
            // Same grouping over all dated rows; its keys decide which orders are loaded and
            // rewritten.
            var dictAll = planTaskDetailBoms.Where(x => x.MatchingDate.HasValue)
                .GroupBy(x => x.ProcessTechOrderId)
                .ToDictionary(x => x.Key, y => y.Max(k => k.MatchingDate) ?? DateTime.Now);

            var allProcessTechOrderIds = dictAll.Keys.ToList();
            var allProcessTechOrders = allProcessTechOrderIds.SplitContains(tmpIds =>
            {
                return Query<ProcessTechOrder>().Where(x => tmpIds.Contains(x.Id)).ToList();
            }).ToList();
            foreach (var processTechOrder in allProcessTechOrders)
            {
                // Example: an order with rows dated day 3 and day 5 that have IsAffectKitting,
                // plus a day 9 row without it, gets day 5. An order whose dated rows all have
                // IsAffectKitting false is set to null. Orders with no dated rows are not loaded
                // and keep their value.
                if (dictAffect.ContainsKey(processTechOrder.Id))
                    processTechOrder.RawMaterialDate = dictAffect[processTechOrder.Id];
                else
                    processTechOrder.RawMaterialDate = null;
                // Status is set explicitly so the Save below writes every loaded order.
                processTechOrder.PersistenceStatus = PersistenceStatus.Modified;
            }
            orders.AddRange(allProcessTechOrders);
            RepositoryFactory.Save(orders);
        }

        public virtual EntityList<PlanTaskDetailBomViewModel> GetPlanTaskDetailBomViewModels(List<string> planIds)
        {
            return planIds.SplitContains(tempTaskIds =>
            {
                return Query<PlanTaskDetailBomViewModel>().Where(p => tempTaskIds.Contains(p.PlanId)).ToList();
            });
        }

        /// 获取任务需求明细对应的齐套情况
        public virtual EntityList<PlanTaskDetailBomSupply> GetPlanTaskDetailBomSupplys(List<string> taskdomIds)
        {
            return taskdomIds.SplitContains(tempTaskIds =>
            {
                // Matches supplies by PlanTaskDetailBomId against the given ids and eager-loads
                // their view properties.
                return Query<PlanTaskDetailBomSupply>().Where(p => tempTaskIds.Contains(p.PlanTaskDetailBomId))
                .ToList(eagerLoad: new EagerLoadOptions().LoadWithViewProperty());
            });
        }
    }
}

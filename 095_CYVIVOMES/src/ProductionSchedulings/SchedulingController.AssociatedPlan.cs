/*
 * Creates one summary schedule for a single aggregated component demand and links the product
 * schedules it came from to it. The process comes from the component's MRP controller, and its
 * enum form decides which flag marks a source as already summarised. The new schedule is saved
 * before the source query so that its Id can be excluded from that query. Each source then gets an
 * AssociatedPlan row with its share of the total quantity and is flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.MES.ProductionSchedulings
{
    public partial class SchedulingController
    {
        /// <summary>
        /// 汇总排产单号（与排产单号同一规则）
        /// </summary>
        private string GetAssociatedPlanNo()
        {
            return GetSchedulingCode();
        }

        /// <summary>
        /// 按一条汇总数据（子件料号、需求数量、来源产品）创建汇总排产单：工序按子件的MRP控制者取
        /// （processDic 以工序编码为键），并把来源产品尚未汇总到该工序的排产关联到它
        /// </summary>
        /// <param name="data">汇总数据</param>
        /// <param name="getNo">取汇总排产单号</param>
        /// <param name="processDic">工序（按编码）</param>
        private void CreateAssociatedPlan(GenerateSchedulingData data, Func<string> getNo, Dictionary<string, Process> processDic)
        {
            var item = RF.GetById<Item>(data.ItemId);
            if (item == null)
                throw new ValidationException("没有找到Id:[{0}]的物料".L10nFormat(data.ItemId));
            // No resource is passed, so there is no fallback to a line binding: an MRP controller
            // other than B01–B04, B06 or B07 throws here.
            var process = GetProcess(item, null, processDic);

            var sch = new SchedulingBase();
            sch.GenerateId();
            sch.No = getNo();
            sch.OrderNo = "";
            sch.OrderLocked = false;
            sch.ItemId = item.Id;
            sch.Qty = data.Qty;
            sch.Process = GetSchedulingProcess(process);
            sch.MesProcess = process;
            sch.BillState = BillState.NotReleased;
            sch.Source = SourceType.Create;
            sch.State = SchedulingState.Enable;
            sch.PreparationDate = DateTime.Now;
            sch.Creator = AppRuntime.Identity.Name;
            // Saving first means the schedule persists even when no sources are found below.
            RF.Save(sch);

            // 来源：产品的有效排产中，还没有汇总到该工序的
            var productIds = data.ProductIds.Distinct().ToList();
            // With no product ids, the summary schedule remains saved without any links.
            if (productIds.Count == 0) return;
            var q = this.Query<SchedulingBase>().Where(p => productIds.Contains(p.ItemId) && p.Id != sch.Id
                && p.BillState != BillState.Cancelled && p.BillState != BillState.OrderCancel);
            switch (sch.Process)
            {
                case SchedulingProcess.Masterbatch: q.Where(p => p.IsMasterbatch == false); break;
                case SchedulingProcess.ColorMasterbatch: q.Where(p => p.IsColorMasterbatch == false); break;
                case SchedulingProcess.KDK: q.Where(p => p.IsKdkscheduling == false); break;
                case SchedulingProcess.Twisting: q.Where(p => p.IsTwisting == false); break;
            }
            // View properties are eager-loaded so that t.MesProcess?.Name can be read for each
            // plan row.
            var sources = q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var total = sources.Sum(p => p.Qty);
            var plans = new EntityList<AssociatedPlan>();
            foreach (var t in sources)
            {
                // For example, sources of 30 and 70 give a total of 100, so the shares are 0.3 and
                // 0.7, shown as "30%" and "70%". Three sources of 10 each give 0.33, so the shares
                // can sum to less than 1. A zero total gives 0 and an empty label.
                var proportion = total > 0 ? Math.Round(t.Qty / total, 2) : 0;
                plans.Add(new AssociatedPlan
                {
                    AssociatedId = sch.Id,
                    SchedulingId = t.Id,
                    ProcessName = t.MesProcess?.Name,
                    OrderNo = sch.No,
                    CombinedBatch = false,
                    Proportion = proportion,
                    ProportionValue = total > 0 ? Convert.ToInt32(proportion * 100).ToString() + "%" : ""
                });
            }
            // The batch insert is skipped when there are no rows.
            if (plans.Count > 0) RepositoryFactory.BatchInsert(plans);

            // 来源排产标记已汇总
            var ids = sources.Select(p => p.Id).ToList();
            if (ids.Count == 0) return;
            // Only these four processes set a flag; for any other process, the sources stay
            // unflagged.
            switch (sch.Process)
            {
                case SchedulingProcess.Masterbatch: DB.Update<SchedulingBase>().Set(p => p.IsMasterbatch, true).Where(p => ids.Contains(p.Id)).Execute(); break;
                case SchedulingProcess.ColorMasterbatch: DB.Update<SchedulingBase>().Set(p => p.IsColorMasterbatch, true).Where(p => ids.Contains(p.Id)).Execute(); break;
                case SchedulingProcess.KDK: DB.Update<SchedulingBase>().Set(p => p.IsKdkscheduling, true).Where(p => ids.Contains(p.Id)).Execute(); break;
                case SchedulingProcess.Twisting: DB.Update<SchedulingBase>().Set(p => p.IsTwisting, true).Where(p => ids.Contains(p.Id)).Execute(); break;
            }
        }
    }
}

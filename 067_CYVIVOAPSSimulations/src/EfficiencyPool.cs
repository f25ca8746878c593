/*
 * Works out the efficiency factor the simulation uses for a task detail on a resource. Load pulls
 * manual overrides for the From–To window and builds rule tables from product-efficiency records,
 * so it must run before any lookup. GetEff and GeLimitEff try a manual override first, then fall
 * back through the rule tiers (process tech + item + resource, tech + item, tech + resource, tech
 * alone), and return 1 when nothing matches. SetEff and RemoveEff edit the manual overrides in
 * memory, keeping each entry's PersistenceStatus so later saving can tell new, modified and
 * deleted rows apart.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.APS.Scheduling.ManualEfficients;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.APS.Simulations
{
    public class EfficiencyPool : DataPool
    {
        /// <summary>
        /// Only the constructor creates the four rule dictionaries, so a second Load adds to or
        /// overwrites entries rather than starting them afresh.
        /// </summary>
        public EfficiencyPool(DateTime from, DateTime to, Simulation sim) : base(from, to, sim)
        {
            DicEff_P_M_W = new Dictionary<double, Dictionary<double, Dictionary<double, ProductEfficientInfo>>>();
            DicEff_PM = new Dictionary<string, ProductEfficientInfo>();
            DicEff_PW = new Dictionary<string, ProductEfficientInfo>();
            DicEff_P = new Dictionary<double, ProductEfficientInfo>();

            DicManualEff = new Dictionary<string, List<ManualEfficient>>();
        }

        /// <summary>
        /// Nested lookup: process tech id, then item id, then resource id. It holds only rules that
        /// name all three, and only for resources whose facility is active.
        /// </summary>
        private Dictionary<double, Dictionary<double, Dictionary<double, ProductEfficientInfo>>> DicEff_P_M_W { set; get; }
        /// <summary>
        /// Keyed by "processTechId + KeyDivision + itemId", for rules that name no resource.
        /// </summary>
        private Dictionary<string, ProductEfficientInfo> DicEff_PM { set; get; }
        /// <summary>
        /// Keyed by "processTechId + KeyDivision + resourceId", for rules that name no item.
        /// </summary>
        private Dictionary<string, ProductEfficientInfo> DicEff_PW { set; get; }
        private Dictionary<double, ProductEfficientInfo> DicEff_P { set; get; }
   
        /// <summary>
        /// Keyed by "taskId + KeyDivision + resourceId". Each list holds that task's overrides on
        /// that resource, one per process tech order.
        /// </summary>
        public Dictionary<string, List<ManualEfficient>> DicManualEff { private set; get; }

        public override void Load()
        {
            var lstManuals = ((IServiceResolver)AppRuntime.Service)
                .Resolve<PlanTaskController>().GetManualEfficient(From, To);

            // Rows are grouped by task and resource so each key maps to a single list. A later
            // group with the same formatted key would overwrite an earlier one.
            var lstManualGroup = lstManuals.GroupBy(x => new { x.PlanTaskId, x.WipResourceId });
            DicManualEff = new Dictionary<string, List<ManualEfficient>>();
            StringBuilder sb = new StringBuilder();
            foreach (var gp in lstManualGroup)
            {
                sb.Clear();
                string strKey = sb.Append(gp.Key.PlanTaskId).Append(KeyDivision).Append(gp.Key.WipResourceId).ToString();
                DicManualEff[strKey] = gp.ToList();
            }

            CreateEffRuleObject();
        }

        private void CreateEffRuleObject()
        {
            var lst = ((IServiceResolver)AppRuntime.Service)
                .Resolve<ProcessTechController>().GetProductEfficientInfo((List<double>)null);
            // ItemId and WipResourceId are nullable, and the null pattern decides the tier. Here
            // both are set, which allows the .Value calls below.
            var lstEC = lst.Where(x => x.WipResourceId != null && x.ProcessTechId > 0 && x.ItemId != null).ToList();
            var procGroupEC = lstEC.GroupBy(x => x.ProcessTechId);

            string strKey = string.Empty;
            foreach (var p_gp in procGroupEC)
            {
                DicEff_P_M_W[p_gp.Key] = new Dictionary<double, Dictionary<double, ProductEfficientInfo>>();
                var pidGroup = p_gp.GroupBy(x => x.ItemId);
                foreach (var pid_gp in pidGroup)
                {
                    var wGroup = pid_gp.GroupBy(x => x.WipResourceId);
                    DicEff_P_M_W[p_gp.Key][pid_gp.Key.Value] = new Dictionary<double, ProductEfficientInfo>();
                    foreach (var w_gp in wGroup)
                    {
                        // The item dictionary is created even when no resource passes this check.
                        // A lookup then finds the item but no resource and drops to the tech +
                        // item tier.
                        var facility = GetFacility(w_gp.Key.Value);
                        if (facility != null && facility.IsActivity)
                        {
                            // If several records share tech, item and resource, only the first one
                            // is kept.
                            DicEff_P_M_W[p_gp.Key][pid_gp.Key.Value][w_gp.Key.Value] = w_gp.First();
                        }
                    }
                }
            }

            // Tech + item rules have a null resource, so they apply on any machine that has no
            // three-way rule.
            lstEC = lst.Where(x => x.WipResourceId == null && x.ProcessTechId > 0 && x.ItemId != null).ToList();
            var pmGroup = lstEC.GroupBy(x => new { x.ProcessTechId, x.ItemId });
            foreach (var gp in pmGroup)
            {
                strKey = gp.Key.ProcessTechId.ToString() + KeyDivision + gp.Key.ItemId.ToString();
                DicEff_PM[strKey] = gp.First();
            }
            lstEC = lst.Where(x => x.WipResourceId != null && x.ProcessTechId > 0 && x.ItemId == null).ToList();
            var pwGroup = lstEC.GroupBy(x => new { x.ProcessTechId, x.WipResourceId });
            foreach (var gp in pwGroup)
            {
                strKey = gp.Key.ProcessTechId.ToString() + KeyDivision + gp.Key.WipResourceId.ToString();
                DicEff_PW[strKey] = gp.First();
            }
            // Records with ProcessTechId of 0 or less are never loaded into any tier.
            lstEC = lst.Where(x => x.ProcessTechId > 0 && x.ItemId == null && x.WipResourceId == null).ToList();
            var pGroup = lstEC.GroupBy(x => x.ProcessTechId);
            foreach (var gp in pGroup)
            {
                DicEff_P[gp.Key] = gp.First();
            }
        }
        /// <summary>取得效率(用作排程末尾)
        /// </summary>
        /// <param name="resId">號機</param>
        /// <returns>效率</returns>
        public virtual double GetEff<D, R, M>(BaseTask<D, R, M> task, BaseTaskDetail detail, DateTime toStart,
            double resId = -1, bool byNoCompletion = false)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            ProductEfficientInfo e;
            // With byNoCompletion set, manual overrides are skipped and only the leisure check and
            // the rules decide the value.
            if (!byNoCompletion)
            {
                var mannual = GetManualEfficient(task.ID, resId, detail.ProcessTechOrderID);
                if (mannual != null)
                    return (double)mannual.Efficient;
            }
            // A task marked AlgorithmLeisureState runs at efficiency 1 whatever rules exist. A
            // manual override still wins over this.
            if (task.AlgorithmMarking == AlgorithmMarking.AlgorithmLeisureState) return 1;
            e = GetEffByRule(detail.CaculateItemID, detail.ProcessTechID, resId);
            if (e == null) return 1;
            // Callers pass DateTime.MinValue to mean "use the task's own start". The rule's
            // time-dependent efficiency is then read at that instant.
            if (toStart == DateTime.MinValue) toStart = task.StartTime;
            return (double)(e.GetEfficient(toStart));
        }
        /// <summary>取得任務的所有產品效率
        /// </summary>
        /// <param name="task">任務排程</param>
        /// <param name="resId">號機ID</param>
        public virtual Dictionary<double, double> GetEff<D, R, M>(BaseTask<D, R, M> task, double resId)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            Dictionary<double, double> dicEff = new Dictionary<double, double>();
            foreach (var detail in task.CaculateDetails)
            {
                // The result is keyed by ProcessTechOrderID, so details sharing an order id keep
                // only the last value. byNoCompletion stays false here, so manual overrides apply.
                dicEff[detail.ProcessTechOrderID] = GetEff(task, detail, task.StartTime, resId);
              
            }
            return dicEff;
        }

        /// <param name="resId">號機</param>
        public virtual double GeLimitEff<D, R, M>(BaseTask<D, R, M> task, BaseTaskDetail detail, double resId, DateTime toStart, DateTime toEnd, bool isMin)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {

            var man = GetManualEfficient(task.ID, resId, detail.ProcessTechOrderID);
            if (man != null)
                return (double)man.Efficient;
            if (task.AlgorithmMarking == AlgorithmMarking.AlgorithmLeisureState) return 1;
            var e = GetEffByRule(detail.CaculateItemID, detail.ProcessTechID, resId);
            if (e == null) return 1;
            // Same precedence as GetEff, with no byNoCompletion switch. The rule gives a limit
            // over the toStart–toEnd span, and isMin chooses which bound is returned.
            return (double)(e.GetLimitEfficient(toStart, toEnd, isMin));
        }

        private ProductEfficientInfo GetEffByRule(double itemId, double processTechId, double resId)
        {
            // The most specific rule is checked first. For tech 5, item 12 and resource 3, the
            // order is [5][12][3], then "5"+KeyDivision+"12", then "5"+KeyDivision+"3", then tech
            // 5 alone.
            if (DicEff_P_M_W.ContainsKey(processTechId) && DicEff_P_M_W[processTechId].ContainsKey(itemId))
            {
                if (DicEff_P_M_W[processTechId][itemId].ContainsKey(resId))
                    return DicEff_P_M_W[processTechId][itemId][resId];
            }
            StringBuilder sb = new StringBuilder();
            string strKey = sb.Append(processTechId).Append(KeyDivision).Append(itemId).ToString();
            if (DicEff_PM.ContainsKey(strKey))
                return DicEff_PM[strKey];
            sb.Clear();
            // The resource id is formatted as a double. The default resId of -1 only matches a
            // rule stored under that exact text.
            strKey = sb.Append(processTechId).Append(KeyDivision).Append(resId).ToString();
            if (DicEff_PW.ContainsKey(strKey))
                return DicEff_PW[strKey];
            if (DicEff_P.ContainsKey(processTechId))
                return DicEff_P[processTechId];
            return null;
        }

        private List<ManualEfficient> GetEffByManual(string taskId, double resId)
        {
            StringBuilder sb = new StringBuilder();
            string strKey = sb.Append(taskId).Append(KeyDivision).Append(resId).ToString();
            // When the key is missing, a new empty list is returned and is not stored.
            // SetEff(dictionary) relies on this and writes the list back itself.
            if (!DicManualEff.ContainsKey(strKey)) return new List<ManualEfficient>();
            return DicManualEff[strKey];
        }

        /// <summary>取得人工設定稼動的
        /// </summary>
        private ManualEfficient GetManualEfficient(string taskId, double resId, double processOrderId)
        {
            ManualEfficient manual = null;
            var lstManual = GetEffByManual(taskId, resId);
            if (lstManual.Count > 0)
            {
                // Entries marked Deleted stay in the list until saved, so they are filtered out
                // here. Only the first live match for the process tech order is used.
                manual = lstManual.FirstOrDefault(x => x.ProcessTechOrderId == processOrderId &&
                    x.PersistenceStatus != PersistenceStatus.Deleted);
            }

            return manual;
        }
        /// <summary>清除人工設定效率
        /// </summary>
        public void RemoveEff(double taskId, double resId)
        {
            StringBuilder sb = new StringBuilder();
            string strKey = sb.Append(taskId).Append(KeyDivision).Append(resId).ToString();
            if (!DicManualEff.ContainsKey(strKey)) return;
            var lstManual = DicManualEff[strKey];
            List<ManualEfficient> lstToDel = new List<ManualEfficient>();
            foreach (var man in lstManual)
            {
                // Entries that were never persisted are dropped outright. Stored ones are only
                // flagged, so deleting them can still be persisted later.
                if (man.PersistenceStatus == PersistenceStatus.New)
                    lstToDel.Add(man);
                else
                    man.PersistenceStatus = PersistenceStatus.Deleted;
            }
            // Deleted entries stay in the list; GetManualEfficient skips them, so they are not
            // returned as overrides.
            DicManualEff[strKey].RemoveAll(x => lstToDel.Contains(x));
        }
        /// <summary>設定人工產品效率
        /// </summary>
        public void SetEff<D, R, M>(BaseTask<D, R, M> task, Dictionary<double, double> dicEff)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            StringBuilder sb = new StringBuilder();
            string strKey = sb.Append(task.ID).Append(KeyDivision).Append(task.ResourceID).ToString();
            var lstManual = GetEffByManual(task.ID, task.ResourceID);
            List<ManualEfficient> lstToDel = new List<ManualEfficient>();
            foreach (var man in lstManual)
            {
                // New overrides for orders being set again are thrown away first, so they are
                // replaced by freshly generated entries below, not edited in place.
                if (dicEff.Keys.Contains(man.ProcessTechOrderId))
                {
                    if (man.PersistenceStatus == PersistenceStatus.New)
                        lstToDel.Add(man);
                }
            }
            lstManual.RemoveAll(x => lstToDel.Contains(x));
            foreach (var kv in dicEff)
            {
                var manual = lstManual.FirstOrDefault(
                    x => x.PlanTaskId == task.ID && x.WipResourceId == task.ResourceID &&
                x.ProcessTechOrderId == kv.Key);
                if (manual != null)
                {
                    // A loaded entry, including one flagged Deleted, becomes Modified and is
                    // revived with the new value. Only unsaved entries keep the New status.
                    manual.PersistenceStatus = manual.PersistenceStatus == PersistenceStatus.New ?
                        PersistenceStatus.New : PersistenceStatus.Modified;
                    manual.Efficient = (decimal)kv.Value;
                }
                else
                {
                    manual = new ManualEfficient
                    {
                        PlanTaskId = task.ID,
                        Efficient = (decimal)kv.Value,
                        ProcessTechOrderId = kv.Key,
                        WipResourceId = task.ResourceID,
                    };
                    // Each created override gets its own id, so replacing a New entry yields a
                    // different id.
                    manual.GenerateId();
                    lstManual.Add(manual);
                }
            }
            // Writing back is needed when GetEffByManual handed out an unstored empty list.
            // Otherwise it stores the same list again.
            DicManualEff[strKey] = lstManual;
        }
        /// <summary>設定任務的人工效率
        /// </summary>
        public void SetEff<D, R, M>(BaseTask<D, R, M> task, List<ManualEfficient> lst)
            where D : BaseTaskDetail where R : BaseTaskSubRes where M : BaseTask<D, R, M>
        {
            StringBuilder sb = new StringBuilder();
            string strKey = sb.Append(task.ID).Append(KeyDivision).Append(task.ResourceID).ToString();
            // The given list replaces the stored overrides as it is, with no status changes. Later
            // edits through this pool change that same list object.
            DicManualEff[strKey] = lst;
        }
        /// <summary>
        /// Frees the lookup tables when the pool is finished. Nothing recreates the rule
        /// dictionaries afterwards, so no lookup or Load may follow this call.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (DicEff_P_M_W != null)
            {
                DicEff_P_M_W.Clear();
                DicEff_P_M_W = null;
            }
            if (DicEff_PM != null)
            {
                DicEff_PM.Clear();
                DicEff_PM = null;
            }
            if (DicEff_PW != null)
            {
                DicEff_PW.Clear();
                DicEff_PW = null;
            }
            if (DicEff_P != null)
            {
                DicEff_P.Clear();
                DicEff_P = null;
            }
            if (DicManualEff != null)
            {
                DicManualEff.Clear();
                DicManualEff = null;
            }
        }
    }
}

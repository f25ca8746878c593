/*
 * Loads the continuous-production rules once and sorts them into two lookup trees, then decides
 * whether two tasks that follow each other may run as one continuous run. Rules that have a
 * FactoryId go into DicData, keyed by factory, process tech and parameter; rules without one go
 * into DicTechData, keyed by process tech and parameter. Load must run before either IsContinous
 * overload, because both read DicFas, DicData and DicTechData without null checks. Each overload
 * finds the factory from the target resource, merges the parameters from both trees, and requires
 * every one of them to match between the previous and current task.
 */
namespace CYVIVO.APS.Simulations.OptimizeTargetProjects
{
    using System.Linq;
    using CYVIVO.APS.Scheduling.TargetProjects;
    using CYVIVO.APS.Scheduling.TargetProjects.Enums;
    using CYVIVO.APS.Scheduling.TargetProjects.Models;
    using CYVIVO.APS.Common.Facilitys;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.Simulations.Solver;
    using System.Collections.Generic;

    public class ContinuousProducePool
    {
        public ContinuousProducePool(Simulation sim)
        {
            this.Sim = sim;
        }

        private Simulation Sim { get; set; }
        private Dictionary<double, Dictionary<double, Dictionary<ContinueParam, List<ContinuousProduceInfo>>>> DicData { get; set; }//依厂区、制程技术、连续生产参数分组

        private Dictionary<double, Dictionary<ContinueParam, List<ContinuousProduceInfo>>> DicTechData { get; set; }//依制程技术、连续生产参数分组
        /// <summary>
        /// Resource id to Facility, taken from Sim.DicAllFacility at Load; the IsContinous
        /// overloads use it to find the factory of a target resource.
        /// </summary>
        private Dictionary<double, Facility> DicFas { get; set; }

        public void Load()
        {
            this.DicFas = this.Sim.DicAllFacility;
            var list = AppRuntime.Service.Resolve<TargetProjectController>().GetContinuousProduceInfoList();
            // Rules with a FactoryId feed DicData and rules without one feed DicTechData, so the
            // two trees never share a source record.
            var dictionaryData = list.Where(x => x.FactoryId.HasValue).ToList();
            var dictionaryTechData = list.Where(x => !x.FactoryId.HasValue).ToList();
            var grouping = dictionaryData.GroupBy(x => x.FactoryId);
            this.DicData = new Dictionary<double, Dictionary<double, Dictionary<ContinueParam, List<ContinuousProduceInfo>>>>();
            foreach (var itemFactory in grouping)
            {
                var dataItem = itemFactory.GroupBy(x => x.ProcessTechId);
                // Key.Value cannot throw here because the list was filtered on HasValue above;
                // Load builds new dictionaries each time, so calling it again rebuilds instead of
                // merging.
                this.DicData[itemFactory.Key.Value] = new Dictionary<double, Dictionary<ContinueParam, List<ContinuousProduceInfo>>>();
                foreach (var techItem in dataItem)
                {
                    this.DicData[itemFactory.Key.Value][techItem.Key] = new Dictionary<ContinueParam, List<ContinuousProduceInfo>>();
                    var groupDetail = techItem.GroupBy(x => x.ContinueParam);
                    foreach (var detail in groupDetail)
                    {
                        // Each list keeps the order returned by GetContinuousProduceInfoList;
                        // IsContinous reads only the ContinueParam keys, never the list contents.
                        this.DicData[itemFactory.Key.Value][techItem.Key][detail.Key] = detail.ToList();
                    }
                }
            }
            var groupTechData = dictionaryTechData.GroupBy(x => x.ProcessTechId);
            this.DicTechData = new Dictionary<double, Dictionary<ContinueParam, List<ContinuousProduceInfo>>>();
            foreach (var techItem in groupTechData)
            {
                this.DicTechData[techItem.Key] = new Dictionary<ContinueParam, List<ContinuousProduceInfo>>();
                var groupDetail = techItem.GroupBy(x => x.ContinueParam);
                foreach (var detail in groupDetail)
                {
                    this.DicTechData[techItem.Key][detail.Key] = detail.ToList();
                }
            }
        }

        /// <summary>
        /// The factory comes from toResId, the resource the task is moving to, not from the task
        /// itself. Example: factory 2 has a 料号 rule for tech 5 and the factory-independent tree has
        /// a 客户 rule for tech 5; both tasks must then share ItemCode and CustomerId to count as
        /// continuous.
        /// </summary>
        public bool IsContinous<D1, R1, M1>(BaseTask<D1, R1, M1> pre, BaseTask<D1, R1, M1> current, double toResId)
            where D1 : BaseTaskDetail
            where R1 : BaseTaskSubRes
            where M1 : BaseTask<D1, R1, M1>
        {
            // A resource missing from DicFas maps to -1, and a FactoryID of 0 or less is treated
            // the same way, so both return false before any rule lookup.
            double factoryId = DicFas.ContainsKey(toResId) ? DicFas[toResId].FactoryID : -1;
            if (factoryId <= 0)
            {
                return false;
            }

            // Parameters from both trees are gathered together, so factory rules add to the
            // factory-independent ones for the same tech and do not replace them.
            var conParams = new List<ContinueParam>();
            if (this.DicData.ContainsKey(factoryId) && this.DicData[factoryId].ContainsKey(current.ProcessTechId))
            {
                conParams.AddRange(this.DicData[factoryId][current.ProcessTechId].Keys);
            }

            if (this.DicTechData.ContainsKey(current.ProcessTechId))
            {
                conParams.AddRange(this.DicTechData[current.ProcessTechId].Keys);
            }

            // With no rules at all the answer is false; a tech without configured parameters never
            // counts as continuous.
            if (!conParams.Any())
            {
                return false;
            }

            // Distinct stops a parameter listed in both trees from being checked twice; the loop
            // returns false at the first mismatch, and any parameter value without a case is
            // ignored.
            foreach (var contReasonType in conParams.Distinct())
            {
                switch (contReasonType)
                {
                    case ContinueParam.料号:
                        if (current.ItemCode != pre.ItemCode)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.产品族:
                        if (current.ItemExtPropName != pre.ItemExtPropName)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.客户:
                        if (current.CustomerId != pre.CustomerId)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.机台:
                        if (current.SubResourceBarCode != pre.SubResourceBarCode)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.模式:
                        if (current.ModelId != pre.ModelId)
                        {
                            return false;
                        }

                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Works the same as the generic overload, but takes the factory from current.ToResID and
        /// the task fields from each Job, and it compares SubResBarIds for the 机台 rule.
        /// </summary>
        public bool IsContinous(JobSolution pre, JobSolution current)
        {
            double factoryId = DicFas.ContainsKey(current.ToResID) ? DicFas[current.ToResID].FactoryID : -1;
            if (factoryId <= 0)
            {
                return false;
            }

            var conParams = new List<ContinueParam>();
            if (this.DicData.ContainsKey(factoryId) && this.DicData[factoryId].ContainsKey(current.Job.ProcessTechId))
            {
                conParams.AddRange(this.DicData[factoryId][current.Job.ProcessTechId].Keys);
            }

            if (this.DicTechData.ContainsKey(current.Job.ProcessTechId))
            {
                conParams.AddRange(this.DicTechData[current.Job.ProcessTechId].Keys);
            }

            if (!conParams.Any())
            {
                return false;
            }

            foreach (var contReasonType in conParams.Distinct())
            {
                switch (contReasonType)
                {
                    case ContinueParam.料号:
                        if (current.Job.ItemCode != pre.Job.ItemCode)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.产品族:
                        if (current.Job.ItemExtPropName != pre.Job.ItemExtPropName)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.客户:
                        if (current.Job.CustomerId != pre.Job.CustomerId)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.机台:
                        if (current.SubResBarIds != pre.SubResBarIds)
                        {
                            return false;
                        }

                        break;
                    case ContinueParam.模式:
                        if (current.Job.ModelId != pre.Job.ModelId)
                        {
                            return false;
                        }

                        break;
                }
            }

            return true;
        }
        /// <summary>
        /// Once this has run the instance cannot be reused: Sim is null, so Load cannot run again,
        /// and the IsContinous overloads would hit the null dictionaries.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            this.Sim = null;
            if (this.DicData != null)
            {
                this.DicData.Clear();
                this.DicData = null;
            }

            if (this.DicTechData != null)
            {
                this.DicTechData.Clear();
                this.DicTechData = null;
            }

            if (this.DicFas != null)
            {
                // This empties the dictionary object that was obtained from Sim.DicAllFacility at
                // Load; no copy of it was made here.
                this.DicFas.Clear();
                this.DicFas = null;
            }
        }
    }
}

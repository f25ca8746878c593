/*
 * Loads optimization target projects and score parameters from TargetProjectController, indexes
 * the projects by Id and the score parameters by target type, and attaches their detail lists.
 * Each target project detail also receives the score details for its target type. LoadTargetData
 * must run before GetTargetProjectInfo or GetTargetProjectDetailInfos, which read TargetProjectDic
 * without a null check.
 */
namespace CYVIVO.APS.Simulations.OptimizeTargetProjects
{
    using System.Linq;
    using CYVIVO.APS.Scheduling.TargetProjects;
    using CYVIVO.APS.Scheduling.TargetProjects.Enums;
    using CYVIVO.APS.Scheduling.TargetProjects.Models;
    using System.Collections.Generic;

    public class TargetProjectPool
    {
        public Dictionary<double, TargetProjectInfo> TargetProjectDic { get; protected set; }
        public Dictionary<TargetType, ScoreParamInfo> ScoreParamDic { get; protected set; }
        protected TargetProjectController TargetCtrl { get; set; }
        public TargetProjectPool()
        {
            this.TargetCtrl = AppRuntime.Service.Resolve<TargetProjectController>();
        }
        public void LoadTargetData()
        {
            // ToDictionary throws ArgumentException if two projects share an Id, or two score
            // parameters share an OptimizeTargetType, so a load with duplicates fails entirely.
            this.TargetProjectDic = this.TargetCtrl.GetOptimizeTargetProjectInfoList().ToDictionary(p => p.Id);
            this.ScoreParamDic = this.TargetCtrl.GetScoreParamInfoList().ToDictionary(p => p.OptimizeTargetType);

            var tmpTargetProjectDetails = this.TargetCtrl.GetOptimizeTargetProjectDetailInfoList();
            var tmpScoreParamDetails = this.TargetCtrl.GetScoreParamDetailInfoList();

            var tmpTargetProjectDic = tmpTargetProjectDetails.GroupBy(p => p.OptimizeTargetProjectId).ToDictionary(p => p.Key, p => p.ToList());
            var tmpScoreParamDic = tmpScoreParamDetails.GroupBy(p => p.ScoreParamId).ToDictionary(p => p.Key, p => p.ToList());

            // A score parameter with no detail rows gets an empty list, so DetailList is never
            // null after loading.
            foreach (var scoreParam in this.ScoreParamDic.Values)
            {
                if (tmpScoreParamDic.TryGetValue(scoreParam.Id, out List<ScoreParamDetailInfo> detailList))
                {
                    scoreParam.DetailList = detailList;
                }
                else
                {
                    scoreParam.DetailList = new List<ScoreParamDetailInfo>();
                }
            }

            // Score parameter details are attached first, because the loop below copies them onto
            // each project detail by target type.
            foreach (var targetProject in this.TargetProjectDic.Values)
            {
                if (tmpTargetProjectDic.TryGetValue(targetProject.Id, out List<TargetProjectDetailInfo> detailList))
                {
                    targetProject.DetailList = detailList;
                }
                else
                {
                    targetProject.DetailList = new List<TargetProjectDetailInfo>();
                }
                foreach (var targetDetail in targetProject.DetailList)
                {
                    if (this.ScoreParamDic.TryGetValue(targetDetail.OptimizeTargetType, out var scoreParam))
                    {
                        targetDetail.ScoreDetailList = scoreParam.DetailList;
                    }
                    else
                    {
                        // A detail whose target type has no score parameter gets an empty list
                        // rather than null.
                        targetDetail.ScoreDetailList = new List<ScoreParamDetailInfo>();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Id of the first project marked IsDefault in dictionary order, or 0 when none
        /// is marked or nothing has been loaded.
        /// </summary>
        public virtual double GetDefaultTargetProjectId()
        {
            double defaultId = 0;
            if (this.TargetProjectDic != null && this.TargetProjectDic.Values.Any(p => p.IsDefault))
            {
                defaultId = this.TargetProjectDic.Values.First(p => p.IsDefault).Id;
            }

            return defaultId;
        }
        /// <summary>
        /// Id 0 is replaced by the default project Id: with default project 7, asking for 0 returns
        /// project 7. An unknown Id, or 0 with no default, returns a new empty TargetProjectInfo
        /// instead of null.
        /// </summary>
        public virtual TargetProjectInfo GetTargetProjectInfo(double targetProjectId)
        {
            TargetProjectInfo info = null;

            if (targetProjectId == 0)
            {
                targetProjectId = this.GetDefaultTargetProjectId();
            }

            if (this.TargetProjectDic.TryGetValue(targetProjectId, out info))
            {
                return info;
            }
            return new TargetProjectInfo();
        }

        /// <summary>
        /// Unlike GetTargetProjectInfo, 0 is not mapped to the default here. Each call returns a
        /// new list, so callers may change it without touching DetailList; with filterUnAvailable
        /// set, only details with DoJoinCal are kept.
        /// </summary>
        public List<TargetProjectDetailInfo> GetTargetProjectDetailInfos(double targetProjectId, bool filterUnAvailable = false)
        {
            TargetProjectInfo targetObj = null;
            if (this.TargetProjectDic.TryGetValue(targetProjectId, out targetObj))
            {
                if (filterUnAvailable)
                {
                    return targetObj.DetailList.Where(p => p.DoJoinCal).ToList();
                }
                else
                {
                    return targetObj.DetailList.ToList();
                }
            }
            return new List<TargetProjectDetailInfo>();
        }
        /// <summary>
        /// After this TargetCtrl is null, so LoadTargetData cannot run again on the same instance.
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (TargetProjectDic != null)
            {
                this.TargetProjectDic.Clear();
                this.TargetProjectDic = null;
            }

            if (ScoreParamDic != null)
            {
                this.ScoreParamDic.Clear();
                this.ScoreParamDic = null;
            }

            this.TargetCtrl = null;
        }
    }
}

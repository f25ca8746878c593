/*
 * Collects the rule settings a scheduling solver works from and scores a facility for job
 * placement. RuleParameter holds an ordered list of scheme project details, each setting a
 * direction and options, along with a rule name and a solution type. Its constructors build a
 * default forward rule, a forward or backward optimization rule, or a rule copied from a saved
 * scheme. CreateAssociateRuleParameter instead builds projects that link tasks to their preceding
 * and following tasks. SchedulingScore keeps similarity figures and works out an orbit priority
 * from the SAM values of a facility and its child facilities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Simulations;
using CYVIVO.Domain;


namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 用于配置自己使用的排程规则参数
    /// </summary>
    public class RuleParameter
    {
        /// <summary>
        /// 计划联动
        /// </summary>
        public List<SchemeProjects.SchemeProjectDetailModel> ProjectDetailModelList
        {
            get;
            set;
        }= new List<SchemeProjects.SchemeProjectDetailModel>();
        /// <summary>
        /// For each task, its following tasks become one forward project and its preceding tasks
        /// one backward project. Each project is numbered by a running Seq in the order it is
        /// created, and a task with neither adds nothing. All linked tasks are appended to the
        /// caller's list, so the argument changes. Duplicates are kept: two tasks sharing one
        /// following task add it twice.
        /// </summary>
        public static RuleParameter CreateAssociateRuleParameter(List<ProductionTask> tasks,Simulation sim)
        {
            RuleParameter ruleParameter = new RuleParameter { RuleName = "计划联动".L10N() };
            // The object initializer runs the parameterless constructor, which adds a default
            // forward project; clearing it leaves only the linked projects.
            ruleParameter.ProjectDetailModelList.Clear();
            int seq = 0;
            List<ProductionTask> allPostTasks = new List<ProductionTask>();//所有待插入的前后置任务工单
            foreach (var task in tasks)
            {
                var postProdTasks = sim.ProdTaskPool.GetAllPostpositionTasks(task);
                var prepProdTasks = sim.ProdTaskPool.GetAllPrepositionTasks(task);
                allPostTasks.AddRange(postProdTasks);
                allPostTasks.AddRange(prepProdTasks);
                if (postProdTasks.Any())
                {
                    var postSchedulingProject = CreateProjectDetailModel(AssignDirection.Forward, postProdTasks);
                    postSchedulingProject.Seq = ++seq;
                    ruleParameter.ProjectDetailModelList.Add(postSchedulingProject);
                } 
                if (prepProdTasks.Any())
                {
                    var preSchedulingProject = CreateProjectDetailModel(AssignDirection.Backward, prepProdTasks);
                    preSchedulingProject.Seq = ++seq;
                    ruleParameter.ProjectDetailModelList.Add(preSchedulingProject);
                } 
            }
            // Appending only after the loop avoids changing the list while foreach enumerates it,
            // which would throw InvalidOperationException.
            tasks.AddRange(allPostTasks);
            return ruleParameter;
        }

        /// <summary>
        /// The returned project has one equality condition on PlanTaskid per task, all with Seq 1
        /// and joined by And. An empty list gives a project with no conditions, which is why the
        /// caller checks Any first.
        /// </summary>
        public static SchemeProjects.SchemeProjectDetailModel CreateProjectDetailModel(AssignDirection assignDirection,List<ProductionTask> tasks)
        {
            SchemeProjects.SchemeProjectDetailModel postSchedulingProject =
                new SchemeProjects.SchemeProjectDetailModel
                {
                    AssignDirection = assignDirection,
                    IsEfficiencyFirst = true,
                    IsResUtilizeRate = false,
                    LinkStyle = LinkStyle.WithoutHopOn
                };
            foreach (var task in tasks)
            {
                var wherePostSchedulingProject = new SchemeProjects.ProjectWhereRuleModel
                {
                    Seq = 1,
                    LogicalType = LogicalType.And,
                    OperatorType = OperatorType.E,
                    Property = "PlanTaskid",
                    TargetValue = task.ID
                };
                postSchedulingProject.ProjectWhereList.Add(wherePostSchedulingProject);
            }

            return postSchedulingProject;
        }
        /// <summary>
        /// The default is a single forward project that puts efficiency first and allows automatic
        /// mould changes.
        /// </summary>
        public RuleParameter()
        {
            RuleName = "None";
            SolutionType = typeof(Solution);
            var projectDetail=new SchemeProjects.SchemeProjectDetailModel();
            projectDetail.IsEfficiencyFirst = true;
            projectDetail.IsAutoChangeMould = true;
            projectDetail.IsIgnoreSubRes = false;
            projectDetail.AssignDirection = AssignDirection.Forward;
            ProjectDetailModelList.Add(projectDetail);
        }

        public RuleParameter(AssignDirection assignDirection,double targetProjectId)
        {
            // Any direction other than Forward gets the backward-scheduling name.
            RuleName = assignDirection == AssignDirection.Forward ? "正向排程" : "逆向排程";
            SolutionType = typeof(Solution);
            var projectDetail = new SchemeProjects.SchemeProjectDetailModel();
            // Unlike the default rule, this one favours resource utilization over efficiency and
            // records the project to optimize.
            projectDetail.IsEfficiencyFirst = false;
            projectDetail.IsResUtilizeRate = true;
            projectDetail.IsAutoChangeMould = true;
            projectDetail.IsIgnoreSubRes = false;
            projectDetail.AssignDirection = assignDirection;
            projectDetail.OptimizeTargetProjectId = targetProjectId;
            ProjectDetailModelList.Add(projectDetail);
        }

        public RuleParameter(SchemeProjects.SchemeProjectModel schProjectModel,bool isImport)
        {
            RuleName = schProjectModel.Name;
            IsOptimizationGrantPlan = schProjectModel.IsOptimizationGrantPlan;
            SolutionType = typeof(Solution);
            // Details marked for deletion are dropped and the rest are taken in Seq order, each
            // added as a DeepCopy result.
            var projectModels= schProjectModel.ProjectDetailList.Where(p => p.PersistenceStatus != PersistenceStatus.Delete).OrderBy(p => p.Seq).ToList();
            foreach (var m in projectModels)
            {
                SchemeProjects.SchemeProjectDetailModel newProject = m.DeepCopy();
                ProjectDetailModelList.Add(newProject);
            }

            // An import adds one trailing forward project numbered after the copies; for example,
            // three copied details give it Seq 4.
            if (isImport)
            {
                ProjectDetailModelList.Add(new SchemeProjects.SchemeProjectDetailModel()
                {
                    Seq=ProjectDetailModelList.Count+1,
                    AssignDirection = AssignDirection.Forward
                });
            }
        }
        public string RuleName { get; set; }
        public Type SolutionType { get; set; }
        public bool IsOptimizationGrantPlan { get; set; }//加强整合计划优化
        public bool ContainAutoChangeMould
        {
            get
            {
                // This is true when at least one project allows automatic mould changes; an empty
                // list gives false.
                return ProjectDetailModelList.Any(p => p.IsAutoChangeMould);
            }
        }
        /// <summary>
        /// 两个订单时间比较误差值
        /// </summary>
        public static double AccuracyValue { get; set; } = 0.0006;
    }

    /// <summary>
    /// Holds a similarity rate, a visible similarity count, a comparison count and an orbit
    /// priority. CalOrbitPriority sets the orbit priority from the SAM value of a facility compared
    /// with those of its children, all read at the job's start time.
    /// </summary>
    public class SchedulingScore
    {
        public SchedulingScore()
        {
            // Every new score starts with a similarity rate of 0.1.
            SimilarityRate = 0.1;
        }

        /// <summary>
        /// 相似度比率
        /// </summary>
        public double SimilarityRate { get; set; }

        /// <summary>
        /// 可视的相似度
        /// </summary>
        public int Similarity { get; set; }

        /// <summary>
        /// 比较总度数目
        /// </summary>
        public int TotalCompare { get; set; }

        /// <summary>
        /// 轨道优先度
        /// </summary>
        public double OrbitPriority { get; set; }

        /// <summary>
        /// 计算轨道优先度
        /// </summary>
        public void CalOrbitPriority(Simulation sim, JobSolution currJs, double resId)
        {
            var job = currJs.Job;
            var curFacility = sim.DicAllFacility[resId];
            // Only a facility that has children can get a nonzero priority; any other facility
            // gets 0.
            if (curFacility.Childs != null && curFacility.Childs.Count > 0)
            {
                // Only the job's first active detail is used, and First throws if the job has
                // none.
                var jobDetail = job.ActiveDetails.First();
                var curRes = sim.SamPool.GetSAM(job, jobDetail, resId, true);
                // If either the parent facility or any child facility lacks a SAM, the priority is
                // 0, and the loop stops at the first child that lacks one.
                if (curRes == null) OrbitPriority = 0;
                else
                {
                    var curSamValue = curRes.GetSamValue(currJs.ToStartTime);
                    List<double> childSamValList = new List<double>();
                    foreach (var child in curFacility.Childs)
                    {
                        var chilSam = sim.SamPool.GetSAM(job, jobDetail, child.ID, true);
                        if (chilSam == null)
                        {
                            OrbitPriority = 0;
                            return;
                        }

                        var childSamVal = chilSam.GetSamValue(currJs.ToStartTime);
                        childSamValList.Add(childSamVal);
                    }

                    // The mean of the child SAM values is divided by twice the parent's value,
                    // then 1 is subtracted. For example, a parent value of 10 and child values of
                    // 12 and 8 give 20/(10*2*2) = 0.5, so the priority is -0.5. The result is 0
                    // when the child mean is exactly twice the parent's value.
                    OrbitPriority = childSamValList.Sum() / (curSamValue * childSamValList.Count * 2) - 1; //轨道优先度
                }
            }
            else OrbitPriority = 0;
        }
    }
}

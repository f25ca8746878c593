/*
 * Prepares scheduler scheme details for a run and builds the shared list of resource-loading
 * handlers. RegisterRuleParameters fills in default handler type names and, for details with no
 * constraints, a generated constraint list. It then instantiates one handler per distinct
 * constraint type that implements IResourceLoading. ClearMemoryData releases those handlers.
 */
using CYVIVO.APS.SchemeProjects;
using CYVIVO.APS.Simulations.Solver.Impls;
using CYVIVO.APS.Common.Expressions;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using CYVIVO.APS.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    /// <summary>
    /// 排程器句柄管理工具
    /// </summary>
    public class InterfaceScheduleManager
    {

        /// <summary>
        /// Rebuilt from scratch on each RegisterRuleParameters call and set to null by
        /// ClearMemoryData.
        /// </summary>
        public List<IResourceLoading> ResourceLoadingHandleList { get; set; }

        public void RegisterRuleParameters(List<RuleParameter> ruleParameters)
        {


            ResourceLoadingHandleList = new List<IResourceLoading>();

            List<string> fullCodeList = new List<string>();

            var hanlerType = typeof(IResourceLoading);


            foreach (RuleParameter rule in ruleParameters)
            {
                foreach (var detail in rule.ProjectDetailModelList)
                {
                    // Empty handler names on each detail are overwritten with the
                    // assembly-qualified names of this namespace's default implementations, so the
                    // input models are changed in place.
                    if (detail.AdjustingFullCode.IsNullOrEmpty())
                        detail.AdjustingFullCode = typeof(JobSequenceAdjusting).AssemblyQualifiedName;

                    if (detail.ChooseFullCode.IsNullOrEmpty())
                        detail.ChooseFullCode = typeof(JobsChoose).AssemblyQualifiedName;

                    if (detail.GeneratingFullCode.IsNullOrEmpty())
                        detail.GeneratingFullCode = typeof(JobSolutionGenerating).AssemblyQualifiedName;

                    if (detail.ChooseResultFullCode.IsNullOrEmpty())
                        detail.ChooseResultFullCode = typeof(JobSolutionChooseResult).AssemblyQualifiedName;

                    if (detail.UpdatingFullCode.IsNullOrEmpty())
                        detail.UpdatingFullCode = typeof(JobUpdating).AssemblyQualifiedName;

                    // A generated list is created only when a detail has none; an existing
                    // configured list is used as is.
                    if (!detail.ConstraintExecuteList.Any())
                    {
                        InitConstraintList(detail);
                    }

                    foreach (ConstraintExecuteModel ce in detail.ConstraintExecuteList)
                    {
                        Type locType = ReflectionHelper.CreateTypeByAssemblyQualifiedName(ce.ExecuteFullCode);
                        // Only constraint types implementing IResourceLoading are collected; every
                        // other constraint type is skipped here.
                        if (locType.GetInterfaces().Contains(hanlerType))
                        {
                            fullCodeList.Add(ce.ExecuteFullCode);
                        }
                    }
                }
            }

            // Deduplicating by type name gives a constraint shared by several details or rule
            // parameters a single handler instance.
            fullCodeList = fullCodeList.Distinct().ToList();

            foreach (var fullCode in fullCodeList)
            {
                IResourceLoading handle = ReflectionHelper.CreateInstance<IResourceLoading>(fullCode);

                if (handle != null)
                {
                    ResourceLoadingHandleList.Add(handle);
                }
                else
                {
                    // A null instance aborts registration with a validation error, leaving the
                    // list holding only the handlers created before it.
                    throw new ValidationException("配置初始化资源有误，请检查维护的数据!");
                }
            }

        }

        /// <summary>
        /// Builds the default constraint list from every constraint point the attribute reports,
        /// numbering Seq from the current count plus one.
        /// </summary>
        private void InitConstraintList(SchemeProjectDetailModel detail)
        {

            var constraintPoints = ConstraintPointAttribute.GetConstraintPointList();

            // For backward assignment, each point is added once with its own start and end indexes
            // and no explicit ApplyDirection.
            if (detail.AssignDirection == AssignDirection.Back)
            {
                foreach (var tuple in constraintPoints)
                {
                    ConstraintExecuteModel constraint = new ConstraintExecuteModel()
                    {
                        Seq = detail.ConstraintExecuteList.Count + 1,
                        ExecuteFullCode = tuple.Item3.AssemblyQualifiedName,
                        ExecuteCaption = tuple.Item1,
                        StartIndex = tuple.Item5,
                        EndIndex = tuple.Item6
                    };
                    detail.ConstraintExecuteList.Add(constraint);
                }
            }
            else
            {
                // Any other direction sets SwitchDirection and adds each point twice: first all as
                // Back with their own indexes, then all as Front with indexes 1 to 1. With four
                // points, the Back entries get Seq 1 to 4 and the Front entries Seq 5 to 8.
                detail.SwitchDirection = true;

                foreach (var tuple in constraintPoints)
                {

                    ConstraintExecuteModel constraintBack = new ConstraintExecuteModel()
                    {
                        Seq = detail.ConstraintExecuteList.Count + 1,
                        ExecuteFullCode = tuple.Item3.AssemblyQualifiedName,
                        ExecuteCaption = tuple.Item1,
                        StartIndex = tuple.Item5,
                        EndIndex = tuple.Item6,
                        ApplyDirection = AssignDirection.Back
                    };
                    detail.ConstraintExecuteList.Add(constraintBack);

                }

                foreach (var tuple in constraintPoints)
                {
                    ConstraintExecuteModel constraintFront = new ConstraintExecuteModel()
                    {
                        Seq = detail.ConstraintExecuteList.Count + 1,
                        ExecuteFullCode = tuple.Item3.AssemblyQualifiedName,
                        ExecuteCaption = tuple.Item1,
                        StartIndex = 1,
                        EndIndex = 1,
                        ApplyDirection = AssignDirection.Front
                    };
                    detail.ConstraintExecuteList.Add(constraintFront);
                }

            }
        }

        /// <summary>
        /// 清除内存数据
        /// </summary>
        public virtual void ClearMemoryData()
        {
            if (ResourceLoadingHandleList != null)
            {
                // Each handler clears its own data before the list is emptied. A second call finds
                // the list null and does nothing.
                ResourceLoadingHandleList.ForEach(p => p.ClearMemoryData());
                ResourceLoadingHandleList.Clear();
                ResourceLoadingHandleList = null;
            }
        }
    }
}

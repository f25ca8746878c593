/*
 * Converts a scheduling scheme between its stored SchemeProject entity tree and a serializable
 * editable model. ToSchemeProjectModel walks each detail in Seq order and copies its sort rules,
 * filter rules and constraint executions, each also in Seq order, into models marked as saved.
 * ToSchemeProject goes the other way, building a new entity tree that skips every detail or rule
 * whose status is Deleted. Ids are not copied in that direction, so the result is not tied to the
 * ids of the loaded records.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.SchemeProjects
{
    /// <summary>
    /// 排产方案视图模型：方案及其方案项目、排序/过滤规则、约束的可编辑副本
    /// </summary>
    [Serializable]
    public class SchemeProjectModel
    {
        /// <summary>
        /// Starts with an empty detail list, so callers can add to it without a null check.
        /// </summary>
        public SchemeProjectModel()
        {
            ProjectDetailList = new List<SchemeProjectDetailModel>();
        }

        /// <summary>
        /// Id of the source entity; ToSchemeProject does not copy it back.
        /// </summary>
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 加强整合计划优化
        /// </summary>
        public bool IsOptimizationGrantPlan { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// 方案项目
        /// </summary>
        public List<SchemeProjectDetailModel> ProjectDetailList { get; set; }

        /// <summary>
        /// 由方案实体生成模型（方案项目按序号排列，均标记为已保存）
        /// </summary>
        public static SchemeProjectModel ToSchemeProjectModel(SchemeProject entity)
        {
            // Header fields are copied one to one from the entity.
            var model = new SchemeProjectModel
            {
                Id = entity.Id,
                Code = entity.Code,
                Name = entity.Name,
                IsOptimizationGrantPlan = entity.IsOptimizationGrantPlan,
                Description = entity.Description,
            };
            // Details are ordered by Seq whatever their stored order, so the model list runs in
            // sequence.
            foreach (var detail in entity.SchemeProjectDetailList.OrderBy(p => p.Seq))
            {
                var detailModel = new SchemeProjectDetailModel
                {
                    Id = detail.Id,
                    Seq = detail.Seq,
                    OptimizeTargetProjectId = detail.OptimizeTargetProjectId,
                    AssignDirection = detail.AssignDirection,
                    SwitchDirection = detail.SwitchDirection,
                    AdjustingFullCode = detail.AdjustingFullCode,
                    AdjustingCaption = detail.AdjustingCaption,
                    ChooseFullCode = detail.ChooseFullCode,
                    ChooseCaption = detail.ChooseCaption,
                    GeneratingFullCode = detail.GeneratingFullCode,
                    GeneratingCaption = detail.GeneratingCaption,
                    ChooseResultFullCode = detail.ChooseResultFullCode,
                    ChooseResultCaption = detail.ChooseResultCaption,
                    UpdatingFullCode = detail.UpdatingFullCode,
                    UpdatingCaption = detail.UpdatingCaption,
                };
                // Each child list is sorted by its own Seq before copying; e.g. sort rules stored
                // with Seq 3, 1, 2 come out as 1, 2, 3.
                foreach (var sort in detail.ProjectSortRulesList.OrderBy(p => p.Seq))
                {
                    var sortModel = new ProjectSortRuleModel { Id = sort.Id, Seq = sort.Seq, Property = sort.Property, IsAsc = sort.IsAsc };
                    // Marks the new model as saved so its status reflects a row that already
                    // exists rather than a freshly added one.
                    sortModel.MarkSaved();
                    detailModel.ProjectSortList.Add(sortModel);
                }
                foreach (var where in detail.ProjectWhereRuleList.OrderBy(p => p.Seq))
                {
                    var whereModel = new ProjectWhereRuleModel
                    {
                        Id = where.Id,
                        Seq = where.Seq,
                        Property = where.Property,
                        TargetValue = where.TargetValue,
                        LogicalType = where.LogicalType,
                        OperatorType = where.OperatorType,
                    };
                    whereModel.MarkSaved();
                    detailModel.ProjectWhereList.Add(whereModel);
                }
                // Constraint executions also carry a start index, an end index and an apply
                // direction next to their code and caption.
                foreach (var execute in detail.ConstraintExecuteList.OrderBy(p => p.Seq))
                {
                    var executeModel = new ConstraintExecuteModel
                    {
                        Id = execute.Id,
                        Seq = execute.Seq,
                        ExecuteFullCode = execute.ExecuteFullCode,
                        ExecuteCaption = execute.ExecuteCaption,
                        StartIndex = execute.StartIndex,
                        EndIndex = execute.EndIndex,
                        ApplyDirection = execute.ApplyDirection,
                    };
                    executeModel.MarkSaved();
                    detailModel.ConstraintExecuteList.Add(executeModel);
                }
                // The detail itself is marked saved once its three child lists have been filled.
                detailModel.MarkSaved();
                model.ProjectDetailList.Add(detailModel);
            }
            return model;
        }

        /// <summary>
        /// 由模型生成新的方案实体（删除状态的方案项目与规则不生成）
        /// </summary>
        public static SchemeProject ToSchemeProject(SchemeProjectModel model)
        {
            // No Id is set, so the new entity is not linked to the model's Id.
            var entity = new SchemeProject
            {
                Code = model.Code,
                Name = model.Name,
                IsOptimizationGrantPlan = model.IsOptimizationGrantPlan,
                Description = model.Description,
            };
            // Deleted details are dropped and the rest ordered by Seq; e.g. details with Seq 2
            // (deleted), 3 and 1 yield entity details 1 then 3.
            foreach (var detailModel in model.ProjectDetailList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).OrderBy(p => p.Seq))
            {
                var detail = new SchemeProjectDetail
                {
                    Seq = detailModel.Seq,
                    RuleParams = detailModel.RuleParams,
                    OptimizeTargetProjectId = detailModel.OptimizeTargetProjectId,
                    AssignDirection = detailModel.AssignDirection,
                    SwitchDirection = detailModel.SwitchDirection,
                    AdjustingFullCode = detailModel.AdjustingFullCode,
                    AdjustingCaption = detailModel.AdjustingCaption,
                    ChooseFullCode = detailModel.ChooseFullCode,
                    ChooseCaption = detailModel.ChooseCaption,
                    GeneratingFullCode = detailModel.GeneratingFullCode,
                    GeneratingCaption = detailModel.GeneratingCaption,
                    ChooseResultFullCode = detailModel.ChooseResultFullCode,
                    ChooseResultCaption = detailModel.ChooseResultCaption,
                    UpdatingFullCode = detailModel.UpdatingFullCode,
                    UpdatingCaption = detailModel.UpdatingCaption,
                };
                // Child rules are filtered the same way but added in list order, with their Seq
                // values carried over as they are, not renumbered.
                foreach (var sortModel in detailModel.ProjectSortList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted))
                {
                    detail.ProjectSortRulesList.Add(new ProjectSortRule { Seq = sortModel.Seq, Property = sortModel.Property, IsAsc = sortModel.IsAsc });
                }
                foreach (var whereModel in detailModel.ProjectWhereList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted))
                {
                    detail.ProjectWhereRuleList.Add(new ProjectWhereRule
                    {
                        Seq = whereModel.Seq,
                        Property = whereModel.Property,
                        TargetValue = whereModel.TargetValue,
                        LogicalType = whereModel.LogicalType,
                        OperatorType = whereModel.OperatorType,
                    });
                }
                foreach (var executeModel in detailModel.ConstraintExecuteList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted))
                {
                    detail.ConstraintExecuteList.Add(new ConstraintExecute
                    {
                        Seq = executeModel.Seq,
                        ExecuteFullCode = executeModel.ExecuteFullCode,
                        ExecuteCaption = executeModel.ExecuteCaption,
                        StartIndex = executeModel.StartIndex,
                        EndIndex = executeModel.EndIndex,
                        ApplyDirection = executeModel.ApplyDirection,
                    });
                }
                // Each detail joins the scheme only after its children are attached.
                entity.SchemeProjectDetailList.Add(detail);
            }
            return entity;
        }
    }
}

/*
 * Editable view models for an assignment scheme: the scheme header with its item list, assignment
 * rules, filter rules, sort rules and execution options. Every property reads and writes through
 * BaseProjectModel's GetProperty and SetProperty, keyed by a name string that repeats the
 * property's own name. The three rule models expose MarkSaved to set PersistenceStatus to
 * Unchanged. SelectRuleModel also keeps an error entry for TargetValue that UpdateErrorData fills
 * when the value is empty.
 */
using System;
using System.ComponentModel;

using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// 分配方案视图模型
    /// </summary>
    [Serializable]
    public class AssignProjectModel : BaseProjectModel
    {
        /// <summary>
        /// Values live in the base-class store under the key given here, not in a backing field;
        /// the same pattern holds for every property below.
        /// </summary>
        public string Code
        {
            get { return GetProperty<string>("Code"); }
            set { SetProperty<string>(value, "Code"); }
        }

        public string Name
        {
            get { return GetProperty<string>("Name"); }
            set { SetProperty<string>(value, "Name"); }
        }

        public string Remark
        {
            get { return GetProperty<string>("Remark"); }
            set { SetProperty<string>(value, "Remark"); }
        }

        /// <summary>
        /// 方案明细
        /// </summary>
        public BindingList<AssignProjectItemModel> AssignProjectItemList { get; set; } = new BindingList<AssignProjectItemModel>();
    }

    /// <summary>
    /// 分配规则视图模型
    /// </summary>
    [Serializable]
    public class AssignRuleModel : BaseProjectModel
    {
        public int ExecuteOrder
        {
            get { return GetProperty<int>("ExecuteOrder"); }
            set { SetProperty<int>(value, "ExecuteOrder"); }
        }

        public AssignMethod AssignMethod
        {
            get { return GetProperty<AssignMethod>("AssignMethod"); }
            set { SetProperty<AssignMethod>(value, "AssignMethod"); }
        }

        /// <summary>
        /// 标记已保存
        /// </summary>
        public void MarkSaved()
        {
            // Only the status changes; no property value is touched or validated.
            PersistenceStatus = PersistenceStatus.Unchanged;
        }
    }

    /// <summary>
    /// 筛选规则视图模型
    /// </summary>
    [Serializable]
    public class SelectRuleModel : BaseProjectModel
    {
        /// <summary>
        /// Registers TargetValue with an empty message, meaning no error, before any check has run.
        /// </summary>
        public SelectRuleModel() : base()
        {
            this.propertyErrors.Add("TargetValue", string.Empty);
        }

        public int ExecuteOrder
        {
            get { return GetProperty<int>("ExecuteOrder"); }
            set { SetProperty<int>(value, "ExecuteOrder"); }
        }

        /// <summary>
        /// 筛选属性（SelectProperty 的值）
        /// </summary>
        public int Property
        {
            get { return GetProperty<int>("Property"); }
            set { SetProperty<int>(value, "Property"); }
        }

        public LogicalType LogicalType
        {
            get { return GetProperty<LogicalType>("LogicalType"); }
            set { SetProperty<LogicalType>(value, "LogicalType"); }
        }

        public OperatorType OperatorType
        {
            get { return GetProperty<OperatorType>("OperatorType"); }
            set { SetProperty<OperatorType>(value, "OperatorType"); }
        }

        public string TargetValue
        {
            get { return GetProperty<string>("TargetValue"); }
            set { SetProperty<string>(value, "TargetValue"); }
        }

        /// <summary>
        /// 目标值不能为空
        /// </summary>
        public override void UpdateErrorData(string propertyName = null)
        {
            // Runs when no property name is given (check everything) or when TargetValue itself
            // changed; other names leave the entry as it is. E.g. TargetValue null or "" sets the
            // localized message, while "5" resets it to an empty string.
            if (string.IsNullOrEmpty(propertyName) || propertyName == "TargetValue")
            {
                this.propertyErrors["TargetValue"] = string.IsNullOrEmpty(this.TargetValue) ? "目标值不允许为空！".L10N() : string.Empty;
            }
        }

        /// <summary>
        /// 标记已保存
        /// </summary>
        public void MarkSaved()
        {
            PersistenceStatus = PersistenceStatus.Unchanged;
        }
    }

    /// <summary>
    /// 排序规则视图模型
    /// </summary>
    [Serializable]
    public class SequenceRuleModel : BaseProjectModel
    {
        public int ExecuteOrder
        {
            get { return GetProperty<int>("ExecuteOrder"); }
            set { SetProperty<int>(value, "ExecuteOrder"); }
        }

        /// <summary>
        /// 排序属性（SequenceProperty 的值）
        /// </summary>
        public int Property
        {
            get { return GetProperty<int>("Property"); }
            set { SetProperty<int>(value, "Property"); }
        }

        /// <summary>
        /// 1 升序，2 降序
        /// </summary>
        public int OrderType
        {
            // Values other than 1 and 2 are not rejected by this setter.
            get { return GetProperty<int>("OrderType"); }
            set { SetProperty<int>(value, "OrderType"); }
        }

        /// <summary>
        /// 标记已保存
        /// </summary>
        public void MarkSaved()
        {
            PersistenceStatus = PersistenceStatus.Unchanged;
        }
    }

    /// <summary>
    /// 执行选项视图模型
    /// </summary>
    [Serializable]
    public class ExecutionOptionModel : BaseProjectModel
    {
        /// <summary>
        /// 是否继续分配
        /// </summary>
        public bool IsContinueAssign
        {
            get { return GetProperty<bool>("IsContinueAssign"); }
            set { SetProperty<bool>(value, "IsContinueAssign"); }
        }

        /// <summary>
        /// 是否模具约束
        /// </summary>
        public bool IsMouldConstraint
        {
            get { return GetProperty<bool>("IsMouldConstraint"); }
            set { SetProperty<bool>(value, "IsMouldConstraint"); }
        }

        /// <summary>
        /// Four independent AssignMode settings follow, each kept under its own name key.
        /// </summary>
        public AssignMode EarliestMode
        {
            get { return GetProperty<AssignMode>("EarliestMode"); }
            set { SetProperty<AssignMode>(value, "EarliestMode"); }
        }

        public AssignMode LatestMode
        {
            get { return GetProperty<AssignMode>("LatestMode"); }
            set { SetProperty<AssignMode>(value, "LatestMode"); }
        }

        public AssignMode AssignEndMode
        {
            get { return GetProperty<AssignMode>("AssignEndMode"); }
            set { SetProperty<AssignMode>(value, "AssignEndMode"); }
        }

        public AssignMode AssignStartMode
        {
            get { return GetProperty<AssignMode>("AssignStartMode"); }
            set { SetProperty<AssignMode>(value, "AssignStartMode"); }
        }
    }
}

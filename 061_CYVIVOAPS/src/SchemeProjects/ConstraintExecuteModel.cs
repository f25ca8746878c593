/*
 * Holds one constraint logic unit for editing: its order, execute code and caption, a start and
 * end constraint level, and an optional assign direction, all stored through the base model's
 * named property bag. The constructor seeds defaults and empty error entries. UpdateErrorData then
 * fills or clears those entries by property name, where an empty string means no error. MarkSaved
 * resets the persistence status, and DeepCopy builds a new model field by field.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using System;

namespace CYVIVO.APS.SchemeProjects
{
	/// <summary>约束逻辑单元 视图模型
	/// </summary>
	[Serializable]
	public class ConstraintExecuteModel : BaseProjectModel
	{
		#region 属性

		/// <summary>
		/// 序号 属性
		/// </summary>
		public int Seq { get { return GetProperty<int>("Seq"); } set { SetProperty<int>(value, "Seq"); } }

		/// <summary>
		/// 执行编码 属性
		/// </summary>
		public String ExecuteFullCode { get { return GetProperty<String>("ExecuteFullCode"); } set { SetProperty<String>(value, "ExecuteFullCode"); } }

		/// <summary>
		/// 执行名称 属性
		/// </summary>
		public String ExecuteCaption { get { return GetProperty<String>("ExecuteCaption"); } set { SetProperty<String>(value, "ExecuteCaption"); } }

		/// <summary>
		/// 约束层级起 属性
		/// </summary>
		public int StartIndex { get { return GetProperty<int>("StartIndex"); } set { SetProperty<int>(value, "StartIndex"); } }

		/// <summary>
		/// 约束层级止 属性
		/// </summary>
		public int EndIndex { get { return GetProperty<int>("EndIndex"); } set { SetProperty<int>(value, "EndIndex"); } }

		/// <summary>
		/// 分配方向 属性
		/// </summary>
		public AssignDirection? ApplyDirection { get { return GetProperty<AssignDirection?>("ApplyDirection"); } set { SetProperty<AssignDirection?>(value, "ApplyDirection"); } }
	    /// <summary>
	    /// Exposes ApplyDirection as a nullable int, so code can read and write it without the enum
	    /// type. Null maps to null in both directions, and any other value converts through the
	    /// enum's underlying number: a member with value 2 reads as 2, and setting 2 stores that
	    /// member.
	    /// </summary>
	    public int? iApplyDirection
	    {
	        get => ApplyDirection == null ? null : (int?) (AssignDirection?) ApplyDirection;
            set => ApplyDirection = value == null ? null : (AssignDirection?) value;

        }

		#endregion
		
		#region 构造函数
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public ConstraintExecuteModel() : base()
		{
			// Both level bounds start at 1, so a new unit begins with the range 1 to 1.
			this.StartIndex = 1;
			this.EndIndex = 1;
			// Each validated property starts with an empty entry, meaning no error, until
			// UpdateErrorData runs.
			this.propertyErrors.Add("ExecuteFullCode", string.Empty);
            this.propertyErrors.Add("ExecuteCaption", string.Empty);
        }
        #endregion

        #region 业务方法


        /// <summary>
        /// 修改属性后激发 用于需要计算的项目更新错误提示等
        /// </summary>
        /// <param name="propertyName">修改的属性 为空则表示更新了所有可能涉及错误提示的属性</param>
        public override void UpdateErrorData(string propertyName = null)
		{
				// A null or empty propertyName revalidates both fields. Otherwise only the named
				// field is checked, and the other entry keeps its current value.
				if (string.IsNullOrEmpty(propertyName) || propertyName == "ExecuteFullCode")
				{
					if (string.IsNullOrEmpty(this.ExecuteFullCode))
					{
						this.propertyErrors["ExecuteFullCode"] = "执行编码不允许为空！".L10N();
					}
					else
					{
						this.propertyErrors["ExecuteFullCode"] = string.Empty;
					}
				}
				if (string.IsNullOrEmpty(propertyName) || propertyName == "ExecuteCaption")
				{
					if (string.IsNullOrEmpty(this.ExecuteCaption))
					{
						this.propertyErrors["ExecuteCaption"] = "执行名称不允许为空！".L10N();
					}
					else
					{
						this.propertyErrors["ExecuteCaption"] = string.Empty;
					}
				}
		}

        /// <summary>
        /// 标记保存
        /// </summary>
        public void MarkSaved()
        {
            // Only the status changes here; no data is written.
            PersistenceStatus = PersistenceStatus.Normal;
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public ConstraintExecuteModel DeepCopy()
        {
            // The copy gets Id and the six data properties. Its persistence status and error
            // entries are not copied; they are whatever a fresh model's constructors give it, so
            // run UpdateErrorData on the copy if its errors are needed.
            ConstraintExecuteModel model = new ConstraintExecuteModel();
            model.Id = this.Id;
            model.Seq = this.Seq;
            model.ExecuteFullCode = this.ExecuteFullCode;
            model.ExecuteCaption = this.ExecuteCaption;
            model.StartIndex = this.StartIndex;
            model.EndIndex = this.EndIndex;
            model.ApplyDirection = this.ApplyDirection;
            return model;
        }

		#endregion 业务方法
	}
}

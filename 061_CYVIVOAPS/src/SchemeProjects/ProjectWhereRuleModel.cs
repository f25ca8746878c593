/*
 * Holds one query condition for editing: order, the property name, a target value as text, a
 * logical operator joining it to other conditions, and a comparison operator. The constructor
 * defaults to And with Equal and seeds empty error entries for the property name and the target
 * value. UpdateErrorData refreshes one or both entries by name. DeepCopy copies Id and all five
 * fields into a fresh model whose error entries start empty.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using System;

namespace CYVIVO.APS.SchemeProjects
{
	/// <summary>查询条件 视图模型
	/// </summary>
	[Serializable]
	public class ProjectWhereRuleModel : BaseProjectModel
	{
		#region 属性

		/// <summary>
		/// 序号 属性
		/// </summary>
		public int Seq { get { return GetProperty<int>("Seq"); } set { SetProperty<int>(value, "Seq"); } }

		/// <summary>
		/// 属性名 属性
		/// </summary>
		public String Property { get { return GetProperty<String>("Property"); } set { SetProperty<String>(value, "Property"); } }

		/// <summary>
		/// 目标值 属性
		/// </summary>
		public String TargetValue { get { return GetProperty<String>("TargetValue"); } set { SetProperty<String>(value, "TargetValue"); } }

		/// <summary>
		/// 逻辑运算符 属性
		/// </summary>
		public LogicalType LogicalType { get { return GetProperty<LogicalType>("LogicalType"); } set { SetProperty<LogicalType>(value, "LogicalType"); } }

		/// <summary>
		/// 比较运算符 属性
		/// </summary>
		public OperatorType OperatorType { get { return GetProperty<OperatorType>("OperatorType"); } set { SetProperty<OperatorType>(value, "OperatorType"); } }

		#endregion
		
		#region 构造函数
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public ProjectWhereRuleModel() : base()
		{
			// These defaults make a new condition an equality test joined with And.
			this.LogicalType = LogicalType.And;
			this.OperatorType = OperatorType.Equal;
			this.propertyErrors.Add("Property", string.Empty);
			this.propertyErrors.Add("TargetValue", string.Empty);
		}
		#endregion

		#region 业务方法

        /// <summary>
        /// 修改属性后激发 用于需要计算的项目更新错误提示等
        /// </summary>
        /// <param name="propertyName">修改的属性 为空则表示更新了所有可能涉及错误提示的属性</param>
        public override void UpdateErrorData(string propertyName = null)
		{
				if (string.IsNullOrEmpty(propertyName) || propertyName == "Property")
				{
					if (string.IsNullOrEmpty(this.Property))
					{
						this.propertyErrors["Property"] = "属性名不允许为空！".L10N();
					}
					else
					{
						this.propertyErrors["Property"] = string.Empty;
					}
				}
				if (string.IsNullOrEmpty(propertyName) || propertyName == "TargetValue")
				{
					// The null check lets a null target pass, so only an empty string gets the
					// message. For example, TargetValue null leaves the entry empty, while
					// TargetValue "" sets the error.
					if (this.TargetValue != null && string.IsNullOrEmpty(this.TargetValue))
					{
						this.propertyErrors["TargetValue"] = "目标值不允许为空！".L10N();
					}
					else
					{
						this.propertyErrors["TargetValue"] = string.Empty;
					}
				}
		}

        /// <summary>
        /// 标记保存
        /// </summary>
        public void MarkSaved()
        {
            PersistenceStatus = PersistenceStatus.Normal;
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public ProjectWhereRuleModel DeepCopy()
        {
            // Status is not copied; the copy keeps whatever status its constructor gives it.
            ProjectWhereRuleModel model = new ProjectWhereRuleModel();
            model.Id = this.Id;
            model.Seq = this.Seq;
            model.Property = this.Property;
            model.TargetValue = this.TargetValue;
            model.LogicalType = this.LogicalType;
            model.OperatorType = this.OperatorType;
            return model;
        }

		#endregion 业务方法
	}
}

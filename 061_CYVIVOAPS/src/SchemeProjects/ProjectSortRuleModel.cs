/*
 * Holds one sort rule for editing: its order, the name of the property to sort by, and whether
 * sorting is ascending, all stored through the base model's named property bag. The constructor
 * defaults to ascending and seeds an empty error entry for the property name, which
 * UpdateErrorData sets or clears. MarkSaved resets the persistence status, and DeepCopy copies Id
 * and the three fields into a new model.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using System;

namespace CYVIVO.APS.SchemeProjects
{
	/// <summary>排序规则 视图模型
	/// </summary>
	[Serializable]
	public class ProjectSortRuleModel : BaseProjectModel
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
		/// 升降序 属性
		/// </summary>
		public bool IsAsc { get { return GetProperty<bool>("IsAsc"); } set { SetProperty<bool>(value, "IsAsc"); } }

		#endregion
		
		#region 构造函数
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public ProjectSortRuleModel() : base()
		{
			// A new rule sorts ascending unless changed.
			this.IsAsc = true;
			this.propertyErrors.Add("Property", string.Empty);
        }
        #endregion

        #region 业务方法


        /// <summary>
        /// 修改属性后激发 用于需要计算的项目更新错误提示等
        /// </summary>
        /// <param name="propertyName">修改的属性 为空则表示更新了所有可能涉及错误提示的属性</param>
        public override void UpdateErrorData(string propertyName = null)
		{
				// Only the property name is validated; Seq and IsAsc have no error entry.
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
        public ProjectSortRuleModel DeepCopy()
        {
            // The copy's persistence status and error entry come from a fresh model, not from this
            // one.
            ProjectSortRuleModel model = new ProjectSortRuleModel();
            model.Id = this.Id;
            model.Seq = this.Seq;
            model.Property = this.Property;
            model.IsAsc = this.IsAsc;
            return model;
        }

        #endregion 业务方法
    }
}

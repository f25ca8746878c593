/*
 * View model carrying only a category name. WorkFlowCategoryManage.FindCategoryList creates one
 * for each matching category.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys
{
	/// <summary>
	/// 工作流分类ViewModel
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("工作流分类ViewModel")]
	public class WorkFlowCategoryViewModel : ViewModel
	{
		#region 属性

		/// <summary>
		/// 名称
		/// </summary>
		public string Name
		{
			// Read through NameProperty, the static field registered below, which FindCategoryList
			// fills from each category's Name.
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

		/// <summary>
		/// 名称
		/// </summary>
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<WorkFlowCategoryViewModel>.Register(e => e.Name);

		#endregion

		#region 关联属性


		#endregion

	}
}

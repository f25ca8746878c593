/*
 * Holds the code and name a user enters to search demand assignment programs. Fetch passes this
 * criteria object itself to DemandAssignProgramController.GetDemandAssignProgram. That method adds
 * an exact-match filter for each non-empty field, applies the criteria's paging, and eager-loads
 * each program's details and their child lists.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;
using CYVIVO.CSM;
using CYVIVO.Localization;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.MRP.DemandAssignPrograms
{
	/// <summary>
	/// 需求分配方案
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("需求分配方案查询")]
	public class DemandAssignProgramCriteria : Criteria
	{
		#region 属性

        /// <summary>
		/// 编号属性静态数据
		/// </summary>
        [Label("编号")]
        public static readonly Property<string> CodeProperty =P<DemandAssignProgramCriteria>.Register(e => e.Code);

        /// <summary>
		/// 名称属性静态数据
		/// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty =P<DemandAssignProgramCriteria>.Register(e => e.Name);

 /// <summary>
      /// 编号
      /// </summary>
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}

 /// <summary>
      /// 名称
      /// </summary>
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}
		#endregion

        /// <summary>
		/// 查询
		/// </summary>
		protected override EntityList Fetch()
        {
            // Passing this object lets the controller read Code, Name and PagingInfo directly from
            // it.
            return AppRuntime.Service.Resolve<DemandAssignProgramController>().GetDemandAssignProgram(this);
        }
	}
}

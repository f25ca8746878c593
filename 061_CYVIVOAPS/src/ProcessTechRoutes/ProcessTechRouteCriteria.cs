/*
 * Holds the search fields for querying process routes: code, name, state and process count, each
 * registered as a managed property like the entity's own fields. The class is partial; its Fetch
 * is defined separately and passes this criteria object to the route controller.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.ProcessTechRoutes
{
	/// <summary>
	/// 制程路线查询
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("制程路线查询")]
	public partial class ProcessTechRouteCriteria : Criteria
	{
		#region Property
		/// <summary>
		/// '编号'属性
		/// </summary>
		[Label("编号")]
		public static readonly Property<string> CodeProperty = P<ProcessTechRouteCriteria>.Register(e=>e.Code);
		/// <summary>
		/// 编号。
		/// </summary>
		public string Code
		{
			// Code and Name are plain strings, so an unset value is null.
			get { return this.GetProperty(CodeProperty); }
			set { this.SetProperty(CodeProperty, value); }
		}
		/// <summary>
		/// '名称'属性
		/// </summary>
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<ProcessTechRouteCriteria>.Register(e=>e.Name);
		/// <summary>
		/// 名称。
		/// </summary>
		public string Name
		{
			get { return this.GetProperty(NameProperty); }
			set { this.SetProperty(NameProperty, value); }
		}
		/// <summary>
		/// '状态'属性
		/// </summary>
		[Label("状态")]
		public static readonly Property<State?> StateProperty = P<ProcessTechRouteCriteria>.Register(e=>e.State);
		/// <summary>
		/// 状态。
		/// </summary>
		public State? State
		{
			// State is nullable here, unlike on the entity, so the criterion can hold no state at
			// all.
			get { return this.GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}
		/// <summary>
		/// '制程数'属性
		/// </summary>
		[Label("制程数")]
		public static readonly Property<int?> QtyProperty = P<ProcessTechRouteCriteria>.Register(e=>e.Qty);
		/// <summary>
		/// 制程数。
		/// </summary>
		public int? Qty
		{
			// Qty is nullable for the same reason and carries no MinValue check, unlike the
			// entity's Qty.
			get { return this.GetProperty(QtyProperty); }
			set { this.SetProperty(QtyProperty, value); }
		}
		#endregion
	}
}

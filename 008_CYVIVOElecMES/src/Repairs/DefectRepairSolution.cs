/*
 * Child data entity that records one repair solution under a Defect, together with how often it
 * has been recommended. The defect reference is registered with ReferenceType.Parent, which
 * matches the ChildEntity attribute, unlike the Normal references used by root entities.
 */
using System;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.Repairs
{
	/// <summary>
	/// 缺陷对应维修方案（缺陷代码的子表，按推荐次数排序）
	/// </summary>
	[ChildEntity]
	[Serializable]
	[Label("缺陷对应维修方案")]
	public class DefectRepairSolution : DataEntity
	{
		/// <summary>
		/// 推荐次数
		/// </summary>
		[Label(Message = "推荐次数")]
		public static readonly Property<int> RecommendQtyProperty = P<DefectRepairSolution>.Register(e => e.RecommendQty);

		/// <summary>
		/// 获取或设置 推荐次数
		/// </summary>
		public int RecommendQty
		{
			// Starts at 0 on a new record. Nothing in this class increments it.
			get { return GetProperty(RecommendQtyProperty); }
			set { SetProperty(RecommendQtyProperty, value); }
		}

		/// <summary>
		/// 所属缺陷 的标识属性
		/// </summary>
		public static readonly IRefIdProperty DefectIdProperty = P<DefectRepairSolution>.RegisterRefId(e => e.DefectId, ReferenceType.Parent);

		/// <summary>
		/// 获取或设置 所属缺陷
		/// </summary>
		public double DefectId
		{
			// Non-nullable parent id, so a solution cannot exist without its defect.
			get { return (double)GetRefId(DefectIdProperty); }
			set { SetRefId(DefectIdProperty, value); }
		}

		/// <summary>
		/// 所属缺陷
		/// </summary>
		public static readonly RefEntityProperty<Defect> DefectProperty = P<DefectRepairSolution>.RegisterRef(e => e.Defect, DefectIdProperty);

		/// <summary>
		/// 获取或设置 所属缺陷
		/// </summary>
		public Defect Defect
		{
			// Resolves the parent defect through DefectProperty, which is registered against
			// DefectIdProperty.
			get { return GetRefEntity(DefectProperty); }
			set { SetRefEntity(DefectProperty, value); }
		}
	}
}

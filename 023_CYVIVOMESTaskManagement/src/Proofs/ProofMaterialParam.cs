/*
 * Defines a record of numeric parameters for proof materials and its storage configuration. It
 * implements IStateEntity through its State property. Alongside State it carries a datum-end size,
 * a head value, two tail values (one with and one without a guide sleeve) and a theoretical
 * allowed pass rate, all as decimals. Values are kept in static property descriptors and accessed
 * through the entity base.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Proofs
{
	/// <summary>
	/// 打样材料配置参数。
	/// </summary>
	[Label("打样材料参数配置")]
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	public class ProofMaterialParam : DataEntity, IStateEntity
	{
		#region 状态

		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<State> StateProperty = P<ProofMaterialParam>.Register(e => e.State);

		/// <summary>
		/// 状态
		/// </summary>
		public State State
		{
			// State is the member IStateEntity requires, stored like any other registered
			// property.
			get { return GetProperty(StateProperty); }
			set { SetProperty(StateProperty, value); }
		}

		#endregion 状态

		#region 平面端尺寸

		/// <summary>
		/// 平面端尺寸。
		/// </summary>
		[Label("平面端尺寸")]
		public static readonly Property<decimal> DatumSizeProperty = P<ProofMaterialParam>.Register(e => e.DatumSize);

		/// <summary>
		/// 获取或设置 平面端尺寸。
		/// </summary>
		public decimal DatumSize
		{
			get { return GetProperty(DatumSizeProperty); }
			set { SetProperty(DatumSizeProperty, value); }
		}

		#endregion 平面端尺寸

		#region 料头

		/// <summary>
		/// 料头。
		/// </summary>
		[Label("料头")]
		public static readonly Property<decimal> ItemHeadProperty = P<ProofMaterialParam>.Register(e => e.ItemHead);

		/// <summary>
		/// 获取或设置 料头。
		/// </summary>
		public decimal ItemHead
		{
			get { return GetProperty(ItemHeadProperty); }
			set { SetProperty(ItemHeadProperty, value); }
		}

		#endregion 料头

		#region 无导套料尾

		/// <summary>
		/// 无导套料尾。
		/// </summary>
		[Label("无导套料尾")]
		public static readonly Property<decimal> NonCoverItemTailProperty = P<ProofMaterialParam>.Register(e => e.NonCoverItemTail);

		/// <summary>
		/// 获取或设置 无导套料尾。
		/// </summary>
		public decimal NonCoverItemTail
		{
			// Tail value for the case without a guide sleeve. CoverItemTail below holds the case
			// with one, and the two are stored independently.
			get { return GetProperty(NonCoverItemTailProperty); }
			set { SetProperty(NonCoverItemTailProperty, value); }
		}

		#endregion 无导套料尾

		#region 有导套料尾

		/// <summary>
		/// 有导套料尾。
		/// </summary>
		[Label("有导套料尾")]
		public static readonly Property<decimal> CoverItemTailProperty = P<ProofMaterialParam>.Register(e => e.CoverItemTail);

		/// <summary>
		/// 获取或设置 有导套料尾。
		/// </summary>
		public decimal CoverItemTail
		{
			get { return GetProperty(CoverItemTailProperty); }
			set { SetProperty(CoverItemTailProperty, value); }
		}

		#endregion 有导套料尾

		#region 理论允许合格率

		/// <summary>
		/// 理论允许合格率。
		/// </summary>
		[Label("理论允许合格率")]
		public static readonly Property<decimal> DefaultAllowRateProperty = P<ProofMaterialParam>.Register(e => e.DefaultAllowRate);

		/// <summary>
		/// 获取或设置 理论允许合格率。
		/// </summary>
		public decimal DefaultAllowRate
		{
			// Kept as a plain decimal, with no range enforced here.
			get { return GetProperty(DefaultAllowRateProperty); }
			set { SetProperty(DefaultAllowRateProperty, value); }
		}

		#endregion 理论允许合格率
	}

	internal class ProofMaterialParamConfig : EntityConfig<ProofMaterialParam>
	{
		protected override void ConfigMeta()
		{
			// Every property, State included, is mapped to MES_PROOF_TASK_MAT_PARAM. This
			// configuration has no AddValidations override, so nothing here rejects duplicate
			// parameter rows.
			Meta.MapTable("MES_PROOF_TASK_MAT_PARAM").MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}

/*
 * Defines a child log entity under ColorPaste, built on SchedulingLogBase and tied to its owning
 * scheduling through a parent-type reference id and the matching Scheduling entity.
 */
using System; 
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
	/// <summary>
	/// 色浆排产操作日志
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("色浆排产操作日志")]
	public class ColorPasteLog : SchedulingLogBase
	{
		#region Property
		/// <summary>
		/// 排产Id
		/// </summary>
		[Label("排产Id")]
		public static readonly IRefIdProperty SchedulingIdProperty = P<ColorPasteLog>.RegisterRefId(e => e.SchedulingId, ReferenceType.Parent);

		#region 属性 SchedulingId : double

		/// <summary>
		/// 获取或设置 排产Id 的值
		/// </summary>
		public double SchedulingId
		{
			// Cast to non-nullable double, so reading this while no id is set would throw.
			get { return (double)GetRefId(SchedulingIdProperty); }
			set { SetRefId(SchedulingIdProperty, value); }
		}

		#endregion

		/// <summary>
		/// Pairs Scheduling with the parent reference id; the owning ColorPaste exposes these rows
		/// through its SchedulingLogList.
		/// </summary>
		public static readonly RefEntityProperty<ColorPaste> SchedulingProperty = P<ColorPasteLog>.RegisterRef(e => e.Scheduling, SchedulingIdProperty);

		#region 引用属性 Scheduling : ColorPaste.

		/// <summary>
		/// 获取或设置 关联排产 引用实体对象 **排产Id** 的引用实体对象
		/// </summary>
		public ColorPaste Scheduling
		{
			get { return GetRefEntity(SchedulingProperty); }
			set { SetRefEntity(SchedulingProperty, value); }
		}

		#endregion
		#endregion


	}
}

/*
 * Defines the color-masterbatch scheduling root on SchedulingBase, queried with
 * SchedulingCriteria, whose only addition is its list of ColorMasterbatchLog children.
 */
using System; 
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
	/// <summary>
	/// 色母排产
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(SchedulingCriteria))]
	[Label("色母排产")]
	public class ColorMasterbatch : SchedulingBase
	{
		#region Property
		/// <summary>
		/// 操作日志
		/// </summary>
		[Label("操作日志")]
		public static readonly ListProperty<EntityList<ColorMasterbatchLog>> SchedulingLogListProperty = P<ColorMasterbatch>.RegisterList(e => e.SchedulingLogList);

		public EntityList<ColorMasterbatchLog> SchedulingLogList
		{
			// Obtained through GetLazyList and has no setter, so callers change logs on the
			// returned list.
			get { return GetLazyList(SchedulingLogListProperty); }
		}
		#endregion


	}
}

/*
 * Defines the color-paste scheduling root on SchedulingBase, queried with SchedulingCriteria,
 * whose only addition is its list of ColorPasteLog children.
 */
using System; 
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
	/// <summary>
	/// 色浆排产
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(SchedulingCriteria))]
	[Label("色浆排产")]
	public class ColorPaste : SchedulingBase
	{
		#region Property
		/// <summary>
		/// 操作日志
		/// </summary>
		[Label("操作日志")]
		public static readonly ListProperty<EntityList<ColorPasteLog>> SchedulingLogListProperty = P<ColorPaste>.RegisterList(e => e.SchedulingLogList);

		public EntityList<ColorPasteLog> SchedulingLogList
		{
			// Obtained through GetLazyList and has no setter, so callers change logs on the
			// returned list.
			get { return GetLazyList(SchedulingLogListProperty); }
		}
		#endregion


	}
}

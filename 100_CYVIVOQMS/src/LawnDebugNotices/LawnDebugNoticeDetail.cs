/*
 * Defines the detail row of a lawn debug notice: a child entity that extends DebugNoticeDetailBase
 * and adds only the link to its parent LawnDebugNotice. A config class maps it to the
 * QMS_Lawn_Debug_DTL table with all properties mapped and phantoms enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;


namespace CYVIVO.QMS.LawnDebugNotices
{
	[EntityMeta]
	[ChildEntity]
	[Serializable]
	[Label("异常调试通知单-草坪-明细")]
	public class LawnDebugNoticeDetail : CYVIVO.QMS.DebugNotices.DebugNoticeDetailBase
	{
		#region Construction
		public LawnDebugNoticeDetail()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// The parent id is a non-nullable double, unlike the nullable ids in the criteria.
		/// </summary>
		public double DebugNoticeId
		{
			get { return GetRefId<double>(DebugNoticeIdProperty); }
			set { SetRefId<double>(DebugNoticeIdProperty, value); }
		}

		/// <summary>
		/// Registered as a Composition rather than an Association, marking the detail as owned by
		/// its parent notice.
		/// </summary>
		[Label("异常调试通知单")]
		public static readonly IRefIdProperty DebugNoticeIdProperty =
			P<LawnDebugNoticeDetail>.RegisterRefId<double>(e => e.DebugNoticeId, ReferenceType.Composition);


		public LawnDebugNotice DebugNotice
		{
			get { return GetRefEntity<LawnDebugNotice>(DebugNoticeProperty); }
			set { SetRefEntity(DebugNoticeProperty, value); }
		}

		/// <summary>
		/// Bound to DebugNoticeIdProperty, so the DebugNotice entity and DebugNoticeId share one
		/// stored id.
		/// </summary>
		public static readonly RefEntityProperty<LawnDebugNotice> DebugNoticeProperty =
			P<LawnDebugNoticeDetail>.RegisterRef(e => e.DebugNotice, DebugNoticeIdProperty);





		#endregion

	}

	internal class LawnDebugNoticeDetailConfig : EntityConfig<LawnDebugNoticeDetail>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("QMS_Lawn_Debug_DTL")
				.MapAllProperties();
			Meta.EnablePhantoms();
		}
	}
}

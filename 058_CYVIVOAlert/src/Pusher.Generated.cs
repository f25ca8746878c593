/*
 * Persistent root entity for one push method: a unique name up to 30 characters, a required
 * message template up to 4000 characters, a PushPlug reference, a lazily loaded receiver list, an
 * external receiver string and an attachment flag. ReceiverRequireRule validates its receivers,
 * and PushPlugNoReferencedRuleConfig guards the PushPlug it references.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Sender;

namespace CYVIVO.Alert
{
	/// <summary>
	/// 推送方式,Entity类型
	/// </summary>
	[global::System.Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("推送方式")]
	[DisplayMember("Name")]
	public class Pusher : DataEntity
	{
		#region 基本属性

		/// <summary>
		/// Name，Pusher默认基础属性
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(30)]
		[Label("推送名称")]
		public static readonly Property<string> NameProperty = P<Pusher>.Register( e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}


		/// <summary>
		/// MessageTemplate，Pusher默认基础属性
		/// </summary>
		[Required]
		[MaxLength(4000)]
		[Label("信息模板")]
		public static readonly Property<string> MessageTemplateProperty = P<Pusher>.Register( e => e.MessageTemplate);
		/// <summary>
		/// Required; its 4000-character validation cap matches the column size PusherConfig sets.
		/// </summary>
		public string MessageTemplate
		{
			get { return GetProperty(MessageTemplateProperty); }
			set { SetProperty(MessageTemplateProperty, value); }
		}

		#endregion

		#region 关联属性

		/// <summary>
		/// 推送方式，PushPlug关联属性
		/// </summary>
		[Label("推送方式")]
		public static readonly IRefIdProperty PushPlugIdProperty = P<Pusher>.RegisterRefId<double>( e => e.PushPlugId, ReferenceType.Unassociated);
		/// <summary>
		/// Non-nullable reference id; PushPlugNoReferencedRuleConfig uses this property to refuse
		/// deleting a PushPlug still referenced by a pusher.
		/// </summary>
		public double PushPlugId
		{
			get { return (double)GetRefId(PushPlugIdProperty); }
			set { SetRefId(PushPlugIdProperty, value); }
		}

		public static readonly RefEntityProperty<PushPlug> PushPlugProperty = P<Pusher>.RegisterRef(e => e.PushPlug, Pusher.PushPlugIdProperty);
		public PushPlug PushPlug
		{
			get { return GetRefEntity(PushPlugProperty); }
			set { SetRefEntity(PushPlugProperty,value); }
		}

		#endregion


		#region 列表属性

		/// <summary>
		/// 接收人，Receiver关联属性
		/// </summary>
		public static readonly ListProperty<EntityList<Receiver>> ReceiverListProperty = P<Pusher>.RegisterList(e => e.ReceiverList);
		/// <summary>
		/// Loaded lazily on first read; ReceiverRequireRule reads both its current items and its
		/// DeletedList to decide whether any receiver remains.
		/// </summary>
		public CYVIVO.Domain.EntityList<Receiver> ReceiverList
		{
			get { return this.GetLazyList(ReceiverListProperty); }
		}

		#endregion


		#region 基本属性

		/// <summary>
		/// ExternalReceivers，Pusher默认基础属性
		/// </summary>
		[Label("外部接收人")]
		public static readonly Property<string> ExternalReceiversProperty = P<Pusher>.Register( e => e.ExternalReceivers);
		/// <summary>
		/// One string with no length or format validation here; ExternalReceiverViewModel carries a
		/// property of the same name.
		/// </summary>
		public string ExternalReceivers
		{
			get { return GetProperty(ExternalReceiversProperty); }
			set { SetProperty(ExternalReceiversProperty, value); }
		}


		/// <summary>
		/// IsAssignment，Pusher默认基础属性
		/// </summary>
		[Label("是否内容转附件上传")]
		public static readonly Property<bool> IsAssignmentProperty = P<Pusher>.Register( e => e.IsAssignment);
		/// <summary>
		/// Its label asks whether the content is turned into an attachment for upload.
		/// </summary>
		public bool IsAssignment
		{
			get { return GetProperty(IsAssignmentProperty); }
			set { SetProperty(IsAssignmentProperty, value); }
		}

		#endregion
	}
}

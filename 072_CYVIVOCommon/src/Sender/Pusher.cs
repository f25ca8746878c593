/*
 * Defines a push method as a root entity stored in AL_PUSHER. It holds a unique, required name, a
 * required message template and a reference to the PushPlug that delivers it. It also holds a
 * lazily loaded list of Receiver children and a string of external receivers. ReceiverRequireRule
 * validates the receiver list, and PushPlugNoReferencedRuleConfig uses PushPlugIdProperty to
 * protect the referenced plugin from deletion.
 */
using System;
using System.Xml.Serialization;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using CYVIVO.MetaModel;
using CYVIVO.Context;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Sender
{
    /// <summary>
    /// Name is the display member, and its NotDuplicate attribute keeps it unique across push
    /// methods.
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("推送方式")]
    [DisplayMember("Name")]
    public class Pusher : DataEntity
    {
        #region 属性
        /// <summary>
        /// 属性：推送名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("推送名称")]
        public static readonly Property<string> NameProperty = P<Pusher>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 属性：信息模板
        /// </summary>
        [MaxLength(2000)]
        [Required]
        [Label("信息模板")]
        public static readonly Property<string> MessageTemplateProperty = P<Pusher>.Register(e => e.MessageTemplate);
        /// <summary>
        /// Validation allows 2000 characters, while PusherConfig maps the column at 4000.
        /// </summary>
        public string MessageTemplate
        {
            get { return GetProperty(MessageTemplateProperty); }
            set { SetProperty(MessageTemplateProperty, value); }
        }

        /// <summary>
        /// 属性：推送方式
        /// </summary>
        [Label("推送方式")]
        public static readonly IRefIdProperty PushPlugIdProperty = P<Pusher>.RegisterRefId(e => e.PushPlugId);
        /// <summary>
        /// The id is a double; GetRefId returns an object that is unboxed here, and PushPlug below
        /// resolves the same id to the entity.
        /// </summary>
        public double PushPlugId
        {
            get { return (double)GetRefId(PushPlugIdProperty); }
            set { SetRefId(PushPlugIdProperty, value); }
        }
        public static readonly RefEntityProperty<PushPlug> PushPlugProperty = P<Pusher>.RegisterRef(e => e.PushPlug, PushPlugIdProperty);
        public PushPlug PushPlug
        {
            get { return GetRefEntity(PushPlugProperty); }
            set { SetRefEntity(PushPlugProperty, value); }
        }

        /// <summary>
        /// Child Receiver entities, loaded on first access through GetLazyList; ReceiverRequireRule
        /// reads both the items and the DeletedList of this list.
        /// </summary>
        public static readonly ListProperty<EntityList<Receiver>> ReceiverListProperty = P<Pusher>.RegisterList(e => e.ReceiverList);
        public EntityList<Receiver> ReceiverList
        {
            get
            {
                return GetLazyList(ReceiverListProperty);
            }
        }

        /// <summary>
        /// 属性：外部接收人
        /// </summary>
        [Label("外部接收人")]
        public static readonly Property<string> ExternalReceiversProperty = P<Pusher>.Register(e => e.ExternalReceivers);
        /// <summary>
        /// Receivers kept outside the Receiver list, as one string with no length or format
        /// attribute.
        /// </summary>
        public string ExternalReceivers
        {
            get { return GetProperty(ExternalReceiversProperty); }
            set { SetProperty(ExternalReceiversProperty, value); }
        }

        /// <summary>
        /// 属性：是否内容转附件上传
        /// </summary>
        [Label("是否内容转附件上传")]
        public static readonly Property<bool> IsAssignmentProperty = P<Pusher>.Register(e => e.IsAssignment);
        /// <summary>
        /// True when the message content should be turned into an uploaded attachment; this entity
        /// only stores the flag.
        /// </summary>
        public bool IsAssignment
        {
            get { return GetProperty(IsAssignmentProperty); }
            set { this.SetProperty(IsAssignmentProperty, value); }
        }
        #endregion



    }
}

/*
 * Defines one push-method row under a Severity. It points to a Pusher through a normal reference
 * and to its owning Severity through a parent reference. It also exposes the Pusher's push plug
 * name as a read-only view property. SeverityPushDetailConfig maps it to AL_SEVERITY_DTL.
 */
namespace CYVIVO.Alert
{
    using System;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 严重程度推送明细
    /// </summary>
    [ChildEntity]
    [Label("严重程度推送明细")]
    [Serializable]
    public class SeverityDetail : DataEntity
    {
        /// <summary>
        /// 推送方式引用
        /// </summary>
        [Label("推送方式")]
        public static readonly IRefIdProperty PusherIdProperty = P<SeverityDetail>.RegisterRefId(e => e.PusherId, referenceType: ReferenceType.Normal);

        /// <summary>
        /// 推送方式 引用ID
        /// </summary>
        public double PusherId
        {
            // ReferenceType.Normal here, unlike Receiver's Parent link, makes the Pusher a
            // referenced entity and not the owner of this row.
            get { return GetRefId(PusherIdProperty); }
            set { SetRefId(PusherIdProperty, value); }
        }

        /// <summary>
        /// 推送方式 引用
        /// </summary>
        public static readonly RefEntityProperty<Pusher>
            PusherProperty = P<SeverityDetail>.RegisterRef<Pusher>(e => e.Pusher, PusherIdProperty);

        /// <summary>
        /// 推送方式 引用实体
        /// </summary>
        public Pusher Pusher
        {
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }

        /// <summary>
        /// 严重程度引用
        /// </summary>
        [Label("严重程度")]
        public static readonly IRefIdProperty SeverityIdProperty = P<SeverityDetail>.RegisterRefId(e => e.SeverityId, referenceType: ReferenceType.Parent);

        /// <summary>
        /// 严重程度 引用ID
        /// </summary>
        public double SeverityId
        {
            // This parent reference ties the row to its Severity, and Severity.Details holds the
            // list of these rows.
            get { return GetRefId(SeverityIdProperty); }
            set { SetRefId(SeverityIdProperty, value); }
        }

        /// <summary>
        /// 严重程度 引用
        /// </summary>
        public static readonly RefEntityProperty<Severity>
            SeverityProperty = P<SeverityDetail>.RegisterRef<Severity>(e => e.Severity, SeverityIdProperty);

        /// <summary>
        /// 严重程度 引用实体
        /// </summary>
        public Severity Severity
        {
            get { return GetRefEntity(SeverityProperty); }
            set { SetRefEntity(SeverityProperty, value); }
        }

        /// <summary>
        /// 推送方式 -> 推送模块
        /// </summary>
        [Label("推送模块")]
        public static readonly Property<string> PusherPushPlugNameProperty
           = P<SeverityDetail>.RegisterView(e => e.PusherPushPlugName, p => p.Pusher.PushPlug.Name);

        /// <summary>
        /// 推送方式 -> 推送模块
        /// </summary>
        public string PusherPushPlugName
        {
            // Has only a getter. The value is registered with RegisterView along Pusher, then
            // PushPlug, then Name, so it is read from the referenced Pusher and is never set here.
            get { return GetProperty(PusherPushPlugNameProperty); }
        }
    }
}

/*
 * Defines the receiver child entity that belongs to a Pusher: a name, a code, a numeric receiver
 * id and a ReceiverType, plus the configuration that maps it to the AL_RECEIVER table. Each public
 * property wraps a statically registered managed property, so reads and writes go through
 * GetProperty/SetProperty rather than backing fields. ReceiverConfig's MapAllProperties picks up
 * every property registered on the entity.
 */
namespace CYVIVO.Alert
{
    using System;
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    /// <summary>
    /// 接收人员实体
    /// </summary>
    [ChildEntity]
    [Label("接收人员")]
    [DisplayMember("ReceiverName")]
    [Serializable]
    public class Receiver : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Domain.Property<string> ReceiverNameProperty = P<Receiver>.Register(e => e.ReceiverName);

        /// <summary>
        /// 名称
        /// </summary>
        public string ReceiverName
        {
            get { return GetProperty(ReceiverNameProperty); }
            set { SetProperty(ReceiverNameProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Domain.Property<string> ReceiverCodeProperty = P<Receiver>.Register(e => e.ReceiverCode);

        /// <summary>
        /// 编码
        /// </summary>
        public string ReceiverCode
        {
            get { return GetProperty(ReceiverCodeProperty); }
            set { SetProperty(ReceiverCodeProperty, value); }
        }

        /// <summary>
        /// 接收ID
        /// </summary>
        [Label("接收ID")]
        public static readonly Domain.Property<double> ReceiverIdProperty = P<Receiver>.Register(e => e.ReceiverId);

        /// <summary>
        /// 接收ID
        /// </summary>
        public double ReceiverId
        {
            // ReceiverId is stored as a double, the same type that PusherId uses for its reference
            // id.
            get { return GetProperty(ReceiverIdProperty); }
            set { SetProperty(ReceiverIdProperty, value); }
        }

        /// <summary>
        /// 接收者类型
        /// </summary>
        [Label("接收者类型")]
        public static readonly Domain.Property<ReceiverType> ReceiverTypeProperty = P<Receiver>.Register(e => e.ReceiverType);

        /// <summary>
        /// 接收者类型
        /// </summary>
        public ReceiverType ReceiverType
        {
            get { return GetProperty(ReceiverTypeProperty); }
            set { SetProperty(ReceiverTypeProperty, value); }
        }

        /// <summary>
        /// 预警推送方式引用
        /// </summary>
        public static readonly IRefIdProperty PusherIdProperty = P<Receiver>.RegisterRefId(e => e.PusherId, referenceType: ReferenceType.Parent);

        /// <summary>
        /// 预警推送方式 引用ID
        /// </summary>
        public double PusherId
        {
            // The id and the Pusher entity below share PusherIdProperty. It is registered with
            // ReferenceType.Parent, so the Pusher is the owner of this child receiver.
            get { return GetRefId(PusherIdProperty); }
            set { SetRefId(PusherIdProperty, value); }
        }

        /// <summary>
        /// 预警推送方式 引用
        /// </summary>
        public static readonly RefEntityProperty<Pusher>
            PusherProperty = P<Receiver>.RegisterRef<Pusher>(e => e.Pusher, PusherIdProperty);

        /// <summary>
        /// 预警推送方式 引用实体
        /// </summary>
        public Pusher Pusher
        {
            // Backed by PusherProperty, which RegisterRef bound to PusherIdProperty, so this
            // entity and PusherId describe one reference.
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }
    }

    /// <summary>
    /// 接收人员实体配置
    /// </summary>
    internal class ReceiverConfig : EntityConfig<Receiver>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered on Receiver to AL_RECEIVER. Unlike
            // SeverityConfig, no property is excluded here.
            Meta.MapTable("AL_RECEIVER").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

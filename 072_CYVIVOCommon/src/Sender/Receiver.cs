/*
 * Stores one recipient of a Pusher as a child row in the AL_RECEIVER table, linked to its parent
 * through PusherId. ReceiverType decides how PushPlugController.Send reads ReceiverId. Single
 * receivers are treated as employee ids, and Group receivers as group ids. Those ids are then
 * resolved into employees. Name and code are kept for display, with the name as the display
 * member.
 */
using CYVIVO.Domain;
namespace CYVIVO.Common.Sender
{
    using System;
    using Domain;
    using MetaModel;
    using ObjectModel;

    [ChildEntity]
    [Serializable]
    [Label("接收人员")]
    [DisplayMember(nameof(ReceiverName))]
    public class Receiver : DataEntity
    {
        [Label("名称")]
        public static readonly Property<string> ReceiverNameProperty = P<Receiver>.Register(e => e.ReceiverName);

        [Label("编码")]
        public static readonly Property<string> ReceiverCodeProperty = P<Receiver>.Register(e => e.ReceiverCode);

        /// <summary>
        /// Stored as a double, and the Group branch in PushPlugController.Send converts it to
        /// double? for the group lookup.
        /// </summary>
        [Label("接收ID")]
        public static readonly Property<double> ReceiverIdProperty = P<Receiver>.Register(e => e.ReceiverId);

        [Label("接收者类型")]
        public static readonly Property<ReceiverType> ReceiverTypeProperty = P<Receiver>.Register(e => e.ReceiverType);

        /// <summary>
        /// Registered as a Parent reference, which ties each receiver to the Pusher that owns it.
        /// </summary>
        public static readonly IRefIdProperty PusherIdProperty = P<Receiver>.RegisterRefId(e => e.PusherId, ReferenceType.Parent);
        public static readonly RefEntityProperty<Pusher> PusherProperty = P<Receiver>.RegisterRef(e => e.Pusher, PusherIdProperty);

        public string ReceiverName
        {
            get { return GetProperty(ReceiverNameProperty); }
            set { SetProperty(ReceiverNameProperty, value); }
        }

        public string ReceiverCode
        {
            get { return GetProperty(ReceiverCodeProperty); }
            set { SetProperty(ReceiverCodeProperty, value); }
        }

        public double ReceiverId
        {
            get { return GetProperty(ReceiverIdProperty); }
            set { SetProperty(ReceiverIdProperty, value); }
        }

        public ReceiverType ReceiverType
        {
            get { return GetProperty(ReceiverTypeProperty); }
            set { SetProperty(ReceiverTypeProperty, value); }
        }

        public double PusherId
        {
            get { return (Double)GetRefId(PusherIdProperty); }
            set { SetRefId(PusherIdProperty, value); }
        }

        public Pusher Pusher
        {
            get { return GetRefEntity(PusherProperty); }
            set { SetRefEntity(PusherProperty, value); }
        }
    }

    class ReceiverConfig : EntityConfig<Receiver>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("AL_RECEIVER").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

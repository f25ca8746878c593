/*
 * Defines the stored notification type record, with a code, a display name and a reference to the
 * channel it is sent through, plus its storage mapping. The reference is kept in two forms.
 * ServiceId holds the stored key. Service resolves the channel entity from that key, because
 * ServiceProperty is registered on top of ServiceIdProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.NotificationService
{
    /// <summary>
    /// 通知类型：编码、名称及所用的发送通道
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("通知类型")]
    [DisplayMember("Name")]
    public class NotifyType : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<NotifyType>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<NotifyType>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 发送通道
        /// </summary>
        [Label("发送通道")]
        public static readonly IRefIdProperty ServiceIdProperty = P<NotifyType>.RegisterRefId(e => e.ServiceId, ReferenceType.Normal);
        /// <summary>
        /// The stored key is read back and cast to double. Setting it changes which channel Service
        /// resolves.
        /// </summary>
        public double ServiceId
        {
            get { return (double)GetRefId(ServiceIdProperty); }
            set { SetRefId(ServiceIdProperty, value); }
        }
        public static readonly RefEntityProperty<CommunicationEndPoint> ServiceProperty = P<NotifyType>.RegisterRef(e => e.Service, ServiceIdProperty);
        public CommunicationEndPoint Service
        {
            get { return GetRefEntity(ServiceProperty); }
            set { SetRefEntity(ServiceProperty, value); }
        }
    }

    /// <summary>
    /// Maps the table and every registered property, so Code, Name and ServiceId are all persisted.
    /// </summary>
    internal class NotifyTypeConfig : EntityConfig<NotifyType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

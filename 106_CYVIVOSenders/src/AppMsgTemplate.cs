/*
 * Stores an app push template as a managed entity and converts it to and from JSON. Only Title,
 * Text, AppMsgType, Target and AppMenuId cross that boundary: ToString writes exactly these and
 * Initialize reads exactly these back. AppMsgSender.CreateSendParam reads the same five to fill
 * its send parameter. The logo, ring, vibrate, clearable and transmission properties are kept on
 * the entity but are not carried by either conversion.
 */
using CYVIVO;
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Senders;
using CYVIVO.Services;
using Newtonsoft.Json;
using CYVIVO.Common.Sender;
using CYVIVO.Rbac.APPMenus;

namespace CYVIVO.Senders
{
    [Serializable]
    [RootEntity]
    [Label("个推消息模板")]
    public class AppMsgTemplate : MessageTemplateBase
    {
        /// <summary>
        /// 通知标题
        /// </summary>
        [Label("通知标题")]
        public static readonly Property<string> TitleProperty = P<AppMsgTemplate>.Register(e => e.Title);
        /// <summary>
        /// Copied as-is into the push message's title, where the sender escapes it as a JSON
        /// string.
        /// </summary>
        public string Title
        {
            get { return GetProperty(TitleProperty); }
            set { SetProperty(TitleProperty, value); }
        }
        /// <summary>
        /// 通知内容
        /// </summary>
        [Label("通知内容")]
        public static readonly Property<string> TextProperty = P<AppMsgTemplate>.Register(e => e.Text);
        public string Text
        {
            get { return GetProperty(TextProperty); }
            set { SetProperty(TextProperty, value); }
        }
        /// <summary>
        /// 通知栏显示本地图片， 开发者提前将图片内置到自己的安卓项目的assets目录下。
        /// logo支持.jpg、.png两种格式，底部需包含.jpg或.png。此属性不区分大小写。
        /// </summary>
        [Label("通知栏显示本地图片")]
        public static readonly Property<string> LogoProperty = P<AppMsgTemplate>.Register(e => e.Logo);
        /// <summary>
        /// Not included in ToString or Initialize, so it is lost when the template travels as JSON;
        /// the same holds for the properties down to TransmissionContent.
        /// </summary>
        public string Logo
        {
            get { return GetProperty(LogoProperty); }
            set { SetProperty(LogoProperty, value); }
        }
        /// <summary>
        /// 通知栏网络图标，开发者在通知内容里填写网络图片的URL地址。
        /// logo url支持.jpg、.png格式，末尾必须包含.jpg或.png字样。此属性不区分大小写。
        /// </summary>
        [Label("通知栏显示网络图标")]
        public static readonly Property<string> LogoURLProperty = P<AppMsgTemplate>.Register(e => e.LogoURL);
        public string LogoURL
        {
            get { return GetProperty(LogoURLProperty); }
            set { SetProperty(LogoURLProperty, value); }
        }
        /// <summary>
        /// 收到通知是否响铃：true响铃，false不响铃。默认响铃
        /// </summary>
        [Label("收到通知是否响铃：true响铃，false不响铃。默认响铃")]
        public static readonly Property<bool> IsRingProperty = P<AppMsgTemplate>.Register(e => e.IsRing);
        public bool IsRing
        {
            get { return GetProperty(IsRingProperty); }
            set { SetProperty(IsRingProperty, value); }
        }
        /// <summary>
        /// 收到通知是否振动：true振动，false不振动。默认振动
        /// </summary>
        [Label("收到通知是否振动：true振动，false不振动。默认振动")]
        public static readonly Property<string> IsVibrateProperty = P<AppMsgTemplate>.Register(e => e.IsVibrate);
        public string IsVibrate
        {
            get { return GetProperty(IsVibrateProperty); }
            set { SetProperty(IsVibrateProperty, value); }
        }
        /// <summary>
        /// 通知是否可清除：true可清除，false不可清除。默认可清除
        /// </summary>
        [Label("通知是否可清除：true可清除，false不可清除。默认可清除")]
        public static readonly Property<string> IsClearableProperty = P<AppMsgTemplate>.Register(e => e.IsClearable);
        public string IsClearable
        {
            get { return GetProperty(IsClearableProperty); }
            set { SetProperty(IsClearableProperty, value); }
        }
        /// <summary>
        /// 收到消息是否立即启动应用： 1为立即启动，2则广播等待客户端自启动
        /// </summary>
        [Label("收到消息是否立即启动应用： 1为立即启动，2则广播等待客户端自启动")]
        public static readonly Property<string> TransmissionTypeProperty = P<AppMsgTemplate>.Register(e => e.TransmissionType);
        public string TransmissionType
        {
            get { return GetProperty(TransmissionTypeProperty); }
            set { SetProperty(TransmissionTypeProperty, value); }
        }
        /// <summary>
        /// 透传内容，不支持转义字符
        /// </summary>
        [Label("透传内容，不支持转义字符")]
        public static readonly Property<string> TransmissionContentProperty = P<AppMsgTemplate>.Register(e => e.TransmissionContent);
        public string TransmissionContent
        {
            get { return GetProperty(TransmissionContentProperty); }
            set { SetProperty(TransmissionContentProperty, value); }
        }
        /// <summary>
        /// APP接受的消息类型
        /// </summary>
        [Label("APP接受的消息类型")]
        public static readonly Property<AppMsgType> AppMsgTypeProperty = P<AppMsgTemplate>.Register(e => e.AppMsgType);
        /// <summary>
        /// The sender sends this as the enum member's name, not its numeric value.
        /// </summary>
        public AppMsgType AppMsgType
        {
            get { return GetProperty(AppMsgTypeProperty); }
            set { SetProperty(AppMsgTypeProperty, value); }
        }
        /// <summary>
        /// 目标，即要打开的APP的页面
        /// </summary>
        [Label("目标，即要打开的APP的页面")]
        public static readonly Property<string> TargetProperty = P<AppMsgTemplate>.Register(e => e.Target);
        /// <summary>
        /// Passed to the push message as its target page.
        /// </summary>
        public string Target
        {
            get { return GetProperty(TargetProperty); }
            set { SetProperty(TargetProperty, value); }
        }
        /// <summary>
        /// Holds the raw menu key; AppMenuProperty below is registered against this id property, so
        /// the id and the referenced AppMenu entity describe the same link.
        /// </summary>
        public static readonly IRefIdProperty AppMenuIdProperty = P<AppMsgTemplate>.RegisterRefId<double>(e => e.AppMenuId, ReferenceType.Normal);
        /// <summary>
        /// 菜单Id 对应  APP菜单表AppMenu
        /// </summary>
        public double? AppMenuId
        {
            // The sender turns this into TargetAppId with Convert.ToInt32, so a null id becomes 0
            // and fractions round to even.
            get { return (double?)GetRefId(AppMenuIdProperty); }
            set { SetRefId(AppMenuIdProperty, value); }
        }
        /// <summary>
        /// Reading AppMenu resolves the entity through AppMenuIdProperty; only the id, not the
        /// entity, is written by ToString.
        /// </summary>
        public static readonly RefEntityProperty<AppMenu> AppMenuProperty = P<AppMsgTemplate>.RegisterRef(e => e.AppMenu, AppMenuIdProperty);
        public AppMenu AppMenu
        {
            get { return GetRefEntity(AppMenuProperty); }
            set { SetRefEntity(AppMenuProperty, value); }
        }

        /// <summary>
        /// A null or blank value leaves every property unchanged.
        /// </summary>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }
            // A fresh template is deserialized and only its five conversion fields are copied, so
            // Logo, IsRing and the others keep this instance's current values.
            var messageTemplate = value.FromJson<AppMsgTemplate>();
            this.Title = messageTemplate.Title;
            this.Text = messageTemplate.Text;
            this.AppMsgType = messageTemplate.AppMsgType;
            this.Target = messageTemplate.Target;
            this.AppMenuId = messageTemplate.AppMenuId;
        }

        public override string ToString()
        {
            // The anonymous object's property names become the JSON keys that Initialize's
            // deserialization maps back onto the same-named properties, so renaming one here
            // breaks the round trip.
            return new { Title, Text, AppMsgType, Target, AppMenuId }.ToJson();
        }
    }
}

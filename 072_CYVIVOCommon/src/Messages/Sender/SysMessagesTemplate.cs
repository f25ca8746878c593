/*
 * Declares the system message template entity with three string properties, and maps it to the
 * SYS_MESSAGES_TEMPLATE table.
 */
using System;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Messages.Sender
{
    /// <summary>
    /// A system message template: the title, message type and body a system message is sent with.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("系统消息模板")]
    [DisplayMember("Title")]
    public class SysMessagesTemplate : DataEntity
    {
        /// <summary>
        /// Title is the display member named by the class attribute.
        /// </summary>
        [Label("标题")]
        public static readonly Property<string> TitleProperty = P<SysMessagesTemplate>.Register(e => e.Title);
        public string Title
        {
            get { return this.GetProperty(TitleProperty); }
            set { this.SetProperty(TitleProperty, value); }
        }

        /// <summary>
        /// MessageType is free text rather than an enum, so any string can be stored.
        /// </summary>
        [Label("消息类型")]
        public static readonly Property<string> MessageTypeProperty = P<SysMessagesTemplate>.Register(e => e.MessageType);
        public string MessageType
        {
            get { return this.GetProperty(MessageTypeProperty); }
            set { this.SetProperty(MessageTypeProperty, value); }
        }

        [Label("消息内容")]
        public static readonly Property<string> MessageProperty = P<SysMessagesTemplate>.Register(e => e.Message);
        public string Message
        {
            get { return this.GetProperty(MessageProperty); }
            set { this.SetProperty(MessageProperty, value); }
        }
    }

    class SysMessagesTemplateConfig : EntityConfig<SysMessagesTemplate>
    {
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column here; the next line then changes
            // only the Message column.
            this.Meta.MapTable("SYS_MESSAGES_TEMPLATE").MapAllProperties();
            // The message body column gets length 4000, while the other columns keep whatever
            // length the default mapping gives.
            this.Meta.Property(SysMessagesTemplate.MessageProperty).ColumnMeta.HasLength(4000);
        }
    }
}

/*
 * Defines the system message root entity. It holds a title, content, receive time, read and pinned
 * flags, message type, handling mode and alert level, plus a weak reference to the receiving
 * Employee. Each CLR property reads and writes through its registered managed property rather than
 * through a backing field. MessagesConfig maps it to the SYS_MESSAGE table, and MessagesController
 * queries it by receiver and read flag.
 */
using System;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Alert;
using CYVIVO.Resources;
using CYVIVO.Common.Employees;

namespace CYVIVO.Common.Messages
{
    [Serializable]
    [RootEntity]
    [Label("系统消息")]
    [DisplayMember("Title")]
    [CriteriaQuery]
    public class Message : DataEntity
	{
        [Label("标题")]
        public static readonly Property<string> TitleProperty = P<Message>.Register(e => e.Title);
        public string Title 
        { 
            get { return this.GetProperty(TitleProperty); }
            set { this.SetProperty(TitleProperty, value); }
        }

        [Label("接收时间")]
        public static readonly Property<DateTime> ReceiveDateProperty = P<Message>.Register(e => e.ReceiveDate);
        public DateTime ReceiveDate 
        { 
            get { return this.GetProperty(ReceiveDateProperty); }
            set { this.SetProperty(ReceiveDateProperty, value); }
        }

        /// <summary>
        /// The attribute limits Content to 2000 characters, while MessagesConfig sets the column
        /// length to 4000.
        /// </summary>
        [Label("内容")]
        [MaxLength(2000)]
        public static readonly Property<string> ContentProperty = P<Message>.Register(e => e.Content);
        public string Content 
        { 
            get { return this.GetProperty(ContentProperty); }
            set { this.SetProperty(ContentProperty, value); }
        }

        [Label("是否已读")]
        public static readonly Property<bool> IsReadProperty = P<Message>.Register(e => e.IsRead);
        /// <summary>
        /// MessagesController.GetMyMessages returns only messages whose IsRead is false, so setting
        /// this to true removes a message from that list.
        /// </summary>
        public bool IsRead
        {
            get { return this.GetProperty(IsReadProperty); }
            set { this.SetProperty(IsReadProperty, value); }
        }



        [Label("是否置顶")]
        public static readonly Property<bool> IsTopProperty = P<Message>.Register(e => e.IsTop);
        public bool IsTop 
        { 
            get { return this.GetProperty(IsTopProperty); }
            set { this.SetProperty(IsTopProperty, value); }
        }

        [Label("消息类型")]
        public static readonly Property<string> MessageTypeProperty = P<Message>.Register(e => e.MessageType);
        public string MessageType 
        { 
            get { return this.GetProperty(MessageTypeProperty); }
            set { this.SetProperty(MessageTypeProperty, value); }
        }

        [Label("处理方式")]
        public static readonly Property<string> HandleModeProperty = P<Message>.Register(e => e.HandleMode);
        public string HandleMode 
        { 
            get { return this.GetProperty(HandleModeProperty); }
            set { this.SetProperty(HandleModeProperty, value); }
        }

        [Label("预警等级")]
        public static readonly Property<AlertLevel> AlertLevelProperty = P<Message>.Register(e => e.AlertLevel);
        public AlertLevel AlertLevel 
        { 
            get { return this.GetProperty(AlertLevelProperty); }
            set { this.SetProperty(AlertLevelProperty, value); }
        }

        /// <summary>
        /// The receiver is held as a weak reference id of type double, and GetMyMessages compares
        /// it with AppRuntime.IdentityId to find the current user's messages.
        /// </summary>
        [Label("接收人")]
        public static readonly IRefIdProperty ReceiveByIdProperty = P<Message>.RegisterRefId(e => e.ReceiveById, ReferenceType.Weak);
        public double ReceiveById 
        { 
            get { return this.GetRefId<double>(ReceiveByIdProperty); }
            set { this.SetRefId(ReceiveByIdProperty, value); }
        }

        /// <summary>
        /// ReceiveBy is bound to ReceiveByIdProperty, so assigning the Employee and assigning
        /// ReceiveById act on the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReceiveByProperty = P<Message>.RegisterRef(e => e.ReceiveBy, Message.ReceiveByIdProperty);
        public Employee ReceiveBy
        {
            get { return this.GetRefEntity(Message.ReceiveByProperty); }
            set { this.SetRefEntity(Message.ReceiveByProperty, value); }
        }

    }
}

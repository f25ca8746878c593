/*
 * Abstract base for push senders that exposes the config object PushPlugController assigns after
 * construction. Subclasses implement template creation, send-parameter building and sending.
 */
namespace CYVIVO.Common.Sender
{
    using CYVIVO.Common.Alert;
    using System;

    [Serializable]
    public abstract class SenderBase : ISender
    {
        public SenderConfg Config
        {
            get;
            set;
        }

        public abstract void Send(ISendParam param);
        public abstract MessageTemplateBase CreateMessageTemplate();
        public abstract ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param);
    }
}

/*
 * Abstract base for system senders that build their send parameter from an alert result, an
 * AlertLevel and an entity. It also provides an empty onAutoCancel hook for subclasses.
 */
namespace CYVIVO.Common.Sender.SystemSender
{
    using System;
    using CYVIVO.Common.Alert;
    using CYVIVO.Domain;

    [Serializable]
    public abstract class SystemSenderBase : SenderBase
    {
        public abstract ISendParam CreateSendParam(AlertResultBase result, AlertLevel severityLevel, Entity paramEntity);

        public virtual void onAutoCancel(String paramJson)
        {
        }

        public override MessageTemplateBase CreateMessageTemplate()
        {
            return null;
        }

        /// <summary>
        /// Returns null by default, so a system sender used through PushPlugController.Send without
        /// overriding this passes null to its own Send.
        /// </summary>
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
            return null;
        }
    }
}

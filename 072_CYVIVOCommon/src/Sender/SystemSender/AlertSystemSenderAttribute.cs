/*
 * Attribute that names the AlertSystemSenderConfig subtype a system sender class uses, and it may
 * appear at most once per class.
 */
namespace CYVIVO.Common.Sender.SystemSender
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AlertSystemSenderAttribute : Attribute
    {
        public AlertSystemSenderAttribute(Type alertSenderConfigType)
        {
            AlertSenderConfigType = alertSenderConfigType;
        }

        public Type AlertSenderConfigType { get; private set; }
    }
}

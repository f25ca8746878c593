/*
 * Marks an ISender class with a display name, a config type and a sender type, which defaults to
 * MailPlug. PushPlugController reads it to register plugins and to build a sender's config. A
 * sender class without it is skipped at registration and rejected by GetSender.
 */
namespace CYVIVO.Common.Sender
{
    using CYVIVO.Common.Sender;
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SenderAttribute : Attribute
    {
        public string Name { get; private set; }
        public Type ConfigType { get; private set; }
        public SenderType SenderType { get; private set; }
        public SenderAttribute(string name, Type configType, SenderType senderType = SenderType.MailPlug)
        {
            Name = name;
            ConfigType = configType;
            SenderType = senderType;
        }
    }
}

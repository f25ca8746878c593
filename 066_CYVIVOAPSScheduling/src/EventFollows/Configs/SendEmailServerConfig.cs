/*
 * Declares the global mail server and sender setting, with a newly constructed value as its
 * default; the event follow email controller reads it and checks its fields before any send.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Utils;
using System.ComponentModel;

namespace CYVIVO.APS.Scheduling.EventFollows.Configs
{
    [DisplayName("邮件服务器配置项")]
    [Description("配置邮件服务器、发送人信息")]
    public class SendEmailServerConfig : GlobalConfig<SendEmailServerConfigValue>
    {
        public override SendEmailServerConfigValue DefaultValue { get => defaultValue; }

        SendEmailServerConfigValue defaultValue { get; set; } = new SendEmailServerConfigValue();
    }
}

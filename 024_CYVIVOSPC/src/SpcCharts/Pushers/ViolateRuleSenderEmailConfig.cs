/*
 * Declares the configuration entity for the SPC email sender and its validation.
 * ViolateRuleEmailSenderConfig adds nothing to EmailSenderConfig beyond passing Initialize and
 * ToString to the base. Its EntityConfig keeps the base rules and adds a regex check on the sender
 * address.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Senders;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
namespace CYVIVO.SPC.SpcCharts.Pushers
{
    [Serializable]
    [RootEntity]
    [Label("SPC异常邮件推送配置")]
    public class ViolateRuleEmailSenderConfig : EmailSenderConfig
    {
        public override void Initialize(string value)
        {
            base.Initialize(value);
          
        }

        public override string ToString()
        {
            var str= base.ToString();
            return str;
        }
    }
    internal class ViolateRuleEmailSenderConfigEntityConfig : EntityConfig<ViolateRuleEmailSenderConfig>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            
            // The pattern needs a local part, an @, a domain label and at least one dot-separated
            // suffix, so a bare host name with no dot after the @ fails.
            rules.AddRule(EmailSenderConfig.SendFromProperty, new RegexMatchRule
            {
                Regex = new Regex(@"^([a-zA-Z0-9\._%+-])+@([a-zA-Z0-9_-])+((\.[a-zA-Z0-9_-]+)+)$"),
                MessageBuilder = o => "邮箱格式不正确".L10N()
            });
        }
    }
}

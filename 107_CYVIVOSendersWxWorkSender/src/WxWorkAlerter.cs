/*
 * Sends alert messages as text to enterprise WeChat users through the Senparc work API.
 * CreateSendParam turns an alert result and receiver settings into a WxWorkAlerterParam, rendering
 * the stored template's subject and message with the Razor scripter. Send then pairs that param
 * with the WxWorkSenderConfig held in Config. The access token is kept in a static field shared by
 * every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using Newtonsoft.Json;
using CYVIVO.Common.Sender;
using CYVIVO.Common.Alert;
using Senparc.Weixin.Work.AdvancedAPIs;

namespace CYVIVO.Senders.WxWorkSender
{
    [CYVIVO.Common.Sender.Sender("企业微信", typeof(WxWorkSenderConfig), CYVIVO.Common.Sender.SenderType.Message)]
    [Serializable]
    public class WxWorkAlerter : SenderBase
    {
        /// <summary>
        /// Send fetches the token only while this is blank, so later sends and every other instance
        /// reuse the first value obtained.
        /// </summary>
        static string gToken = string.Empty;

        public override CYVIVO.Common.Sender.MessageTemplateBase CreateMessageTemplate()
        {
            return new WeChatMessageTemplate();
        }

        public override CYVIVO.Common.Sender.ISendParam CreateSendParam(AlertResultBase result, CYVIVO.Common.Alert.ReceiveParam param)
        {
            WxWorkAlerterParam wxParam = new WxWorkAlerterParam();
            List<string> employee = new List<string>();
            for (int i = 0; i < param.Employees.Count; i++)
            {
                // Receivers without a code are skipped, so three employees with one blank code
                // yield two recipients.
                if (string.IsNullOrWhiteSpace(param.Employees[i].Code))
                    continue;
                employee.Add(param.Employees[i].Code);
            }
            wxParam.EmployeeIdList = employee;
            if (!param.MessageTemplateJson.IsNullOrWhiteSpace())
            {
                // JSON text of null deserializes to null and goes to the else branch; malformed
                // JSON throws here instead.
                WeChatMessageTemplate template = JsonConvert.DeserializeObject<WeChatMessageTemplate>(param.MessageTemplateJson) as WeChatMessageTemplate;
                if (template != null)
                {
                    CYVIVO.ISript.IRazorScript scripter = AppRuntime.Service.Resolve<CYVIVO.ISript.IRazorScript>();
                    wxParam.Subject = scripter.Parse(template.Subject, result);
                    wxParam.Messge = scripter.Parse(template.Message, result);
                }
                else
                {
                    // With no template object, the raw stored text becomes the message and Subject
                    // stays null.
                    wxParam.Messge = param.MessageTemplateJson;
                }
            }
            return wxParam;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public override void Send(CYVIVO.Common.Sender.ISendParam param)
        {
            WxWorkSenderConfig configg = this.Config as WxWorkSenderConfig;
            if (configg == null)
                throw new CYVIVO.Domain.Validation.ValidationException("配置类为 Null".L10N());

            WxWorkAlerterParam sendParam = param as WxWorkAlerterParam;
            if (sendParam == null)
                throw new ArgumentNullException("param");

            if (gToken.IsNullOrWhiteSpace())
                gToken = Senparc.Weixin.Work.Containers.AccessTokenContainer.TryGetToken(configg.CorpId, configg.CorpSecret);

            // Recipient codes are joined with a pipe, so codes a and b become "a|b"; only Messge
            // is sent, as plain text.
            Senparc.Weixin.Work.AdvancedAPIs.MassApi.SendText(gToken, configg.AgentId, sendParam.Messge, string.Join("|", sendParam.EmployeeIdList), null, null, 0, 0, 1800, 10000);
        }


    }
}

/*
 * Turns an SPC rule-violation alert into a WeChat Work send parameter. CreateSendParam collects
 * employee codes as recipient ids and renders subject and message from a JSON Razor template when
 * one is given. It then lets ProcessWxWorkSendParam fill the message with the alert's name/value
 * lines only if the message is still blank. Send wraps the base alerter so failures are logged and
 * reported as a ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Senders;
using CYVIVO.Senders.WxWorkSender;
using CYVIVO.Core;
using CYVIVO.Logging;
using Newtonsoft.Json;
using CYVIVO.ISript;
using CYVIVO.Domain.Validation;
namespace CYVIVO.SPC.SpcCharts.Pushers
{
    /// <summary>
    /// Registered with the shared WxWorkSenderConfig and SenderType.Application rather than a
    /// config type of its own.
    /// </summary>
    [Serializable]
    [Sender("SPC异常企业微信推送插件", typeof(WxWorkSenderConfig), SenderType.Application)]
    public class ViolateRuleWxWorkAlerterSender : WxWorkAlerter
    {
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
            var WxSendParam = new WxWorkAlerterParam();
            var dataSourceList = new List<string>();

            // Only employees with a non-blank Code are sent to; the codes serve as the employee id
            // list, and duplicates are kept.
            for (int i = 0; i < param.Employees.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(param.Employees[i].Code))
                {
                    dataSourceList.Add(param.Employees[i].Code);
                }


            }


            WxSendParam.EmployeeIdList = dataSourceList;
            if (!param.MessageTemplateJson.IsNullOrWhiteSpace())
            {
                var template = JsonConvert.DeserializeObject<WeChatMessageTemplate>(param.MessageTemplateJson);
                if (template != null)
                {
                    // Unlike the email sender, the template's Message goes to Parse without a
                    // blank check; ProcessWxWorkSendParam replaces the result only if it comes
                    // back blank.
                    var service = AppRuntime.Service.Resolve<IRazorScript>();
                    WxSendParam.Subject = service.Parse(template.Subject, result);
                    // When the template parses, the message text comes from it;
                    // ProcessWxWorkSendParam fills the message only when it is left empty.
                    WxSendParam.Messge = service.Parse(template.Message, result);
                }
                else
                {
                    // The else runs only if deserialization yields null; the raw JSON becomes the
                    // message.
                    WxSendParam.Messge = param.MessageTemplateJson;

                }
            }
            ProcessWxWorkSendParam(WxSendParam, result, param);
            return WxSendParam;
        }

        public ISendParam ProcessWxWorkSendParam(WxWorkAlerterParam wxSendParam,AlertResultBase result, ReceiveParam param)
        {
            // A result that is not a ViolateRuleAlertResult gives null here, leaving only the
            // greeting.
            var result2 = result as ViolateRuleAlertResult;
            //发送消息的内容处理

            var stringBuilder = new StringBuilder();

         
            // This is the same grouping as the email body: the second and every later 预警时间 entry
            // is preceded by an extra blank line, and i returns to 1 after each.
            var i = 0;
            // Lines end in <br/> plus a newline, the same HTML-style text the email sender builds.
            stringBuilder.Append("您好! ".L10N() + "<br/>");
            stringBuilder.Append(Environment.NewLine);
            if (result2 != null)
                foreach (var AlertInfo in result2.AlertInfoList)
                {
                    if (AlertInfo.Name == "预警时间")
                        i++;
                    if (i > 1)
                    {
                        stringBuilder.Append("<br/>");
                        stringBuilder.Append(Environment.NewLine);
                        i--;
                    }
                    stringBuilder.Append($"{AlertInfo.Name}: {AlertInfo.Value}<br/>");
                    stringBuilder.Append(Environment.NewLine);
                }
            // Used only when CreateSendParam set no template or raw-JSON message.
            if (wxSendParam.Messge.IsNullOrWhiteSpace())
                wxSendParam.Messge = stringBuilder.ToString();
            return wxSendParam;
        }

        public override void Send(ISendParam param)
        {
            try
            {
                base.Send(param);
            }
            catch (Exception ex)
            {
                // Failures are logged with their detail and rethrown as a ValidationException with
                // a localized configuration message; the original exception is not attached.
                LogManager.Logger.Error("发送信息失败。" + ex.GetExceptionDetail());
                throw new ValidationException("企业微信推送配置错误，请检查。".L10N());
            }

        }


    }
}

/*
 * Turns an alert result into an Enterprise WeChat push. CreateSendParam resolves the receiving
 * employees, builds the message and returns an AlertComWechatParam, which Send later unpacks and
 * pushes through WeChatMsgContoller. An employee with no stored WeChat ID gets one looked up by
 * phone number, and it is written back to the database so later runs skip the lookup. The message
 * comes from a Razor-parsed template when one is configured; otherwise ProcessWxWorkSendParam
 * takes it from the result's own text. Send accepts only the parameter type that CreateSendParam
 * produces, and any failure is logged and rethrown as a ValidationException.
 */
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Sender;
using CYVIVO.Core.QyWechat;
using CYVIVO.ISript;
using CYVIVO.Logging;
using CYVIVO.Resources.Employees;
using CYVIVO.Senders;
using CYVIVO.Senders.WxWorkSender;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Domain.Validation;

namespace CYVIVO.QMS.AlertPlugs
{
    [Serializable]
    [Sender("质量异常清单企业微信推送插件", typeof(AlertComWechatConfig), SenderType.Alerter)]
    public class AlertComWechatSend : WxWorkAlerter
    {
        /// <summary>
        /// 创建报警准备
        /// </summary>
        /// <param name="result"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
            // 准备参数
            AlertComWechatParam wxWorkAlerterParam = new AlertComWechatParam();

            List<string> sendList = new List<string>();
            // Loads the employees listed in the receive parameters by id. sendList, userNames and
            // userCodes stay index-aligned because all three are appended together, and only for
            // employees with a WeChat ID.
            EntityList<Employee> userList = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeList(param.Employees.Select(p => p.Id).ToList());
            userList.ForEach(user =>
            {
                // When no WeChat ID is stored, it is fetched by phone and set on both the
                // in-memory entity and the Employee row, so the check below sees the new value.
                if (user.BzWeChat.IsNullOrEmpty())
                {
                    var baseUrl = QyWechatPushService.Instance.GetWeChatUserID(user.Phone);
                    user.BzWeChat = baseUrl;
                    DB.Update<Employee>().Set(u => u.BzWeChat, baseUrl).Where(u => u.Id == user.Id).Execute();
                }
                // Employees still without an ID after the lookup are skipped, so they receive
                // nothing and appear in none of the three lists.
                if (user.BzWeChat.IsNotEmpty())
                {
                    sendList.Add(user.BzWeChat);
                    wxWorkAlerterParam.userNames.Add(user.Name);
                    wxWorkAlerterParam.userCodes.Add(user.Code);
                }
            });
            // 企微-接收人员
            wxWorkAlerterParam.EmployeeIdList = sendList;

            // A blank template leaves the message unset here, so ProcessWxWorkSendParam fills it
            // from the alert result.
            if (!param.MessageTemplateJson.IsNullOrWhiteSpace())
            {
                var messageTemplate = JsonConvert.DeserializeObject<WeChatMessageTemplate>(param.MessageTemplateJson);

                // The Razor script service renders the subject and message, with the alert result
                // as the model.
                if (messageTemplate != null)
                {
                    // 动态内容
                    var roslin = AppRuntime.Service.Resolve<IRazorScript>();
                    // 动态标题
                    wxWorkAlerterParam.Subject = roslin.Parse(messageTemplate.Subject, result);
                    // 动态消息
                    wxWorkAlerterParam.Messge = roslin.Parse(messageTemplate.Message, result);

                }
                else
                {
                    // When deserialization yields null, the raw template text is used as the
                    // message unchanged.
                    wxWorkAlerterParam.Messge = param.MessageTemplateJson;
                }
            }

            // Runs after the template step and fills the message only when the template left it empty.
            ProcessWxWorkSendParam(wxWorkAlerterParam, result, param);

            return wxWorkAlerterParam;

        }

        /// <summary>
        /// 处理自定义Send参数
        /// </summary>
        /// <param name="wxSendParam"></param>
        /// <returns></returns>
        public ISendParam ProcessWxWorkSendParam(WxWorkAlerterParam wxSendParam, AlertResultBase result, ReceiveParam param)
        {
            // The message is copied from the result only when it is still blank, so a non-blank
            // rendered template message is kept.
            var stringResult = result as StringAlertResult;

            if (wxSendParam.Messge.IsNullOrWhiteSpace())
            {
                wxSendParam.Messge = stringResult.Message;
            }
            return wxSendParam;
        }

        /// <summary>
        /// 报警
        /// </summary>
        /// <param name="param"></param>
        public override void Send(ISendParam param)
        {
            try
            {
                // Only an AlertComWechatParam is accepted; any other ISendParam is reported as
                // ArgumentNullException, which the catch below converts like any other failure.
                AlertComWechatParam wxWorkAlerterParam = param as AlertComWechatParam;
                if (wxWorkAlerterParam == null)
                {
                    throw new ArgumentNullException(nameof(param));
                }
                // Codes and names are joined with commas while WeChat IDs are joined with a pipe:
                // codes [E01, E02] give "E01,E02", and IDs [a, b] give "a|b".
                var touser = string.Join(",", wxWorkAlerterParam.userCodes);
                var user = string.Join(",", wxWorkAlerterParam.userNames);    

                AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(touser, user, string.Join("|", wxWorkAlerterParam.EmployeeIdList.ToArray()),wxWorkAlerterParam.Messge, true, null, null);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("企业微信推送失败。" + ex.GetExceptionDetail());
                // Full details go only to the log; callers see a localized ValidationException
                // instead of the original exception type.
                throw new ValidationException("企业微信推送配置错误，请检查。".L10N());
            }
        }
    }
}

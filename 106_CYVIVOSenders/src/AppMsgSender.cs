/*
 * Turns an alert's receivers and stored template into a push message and hands it to a pusher.
 * CreateSendParam runs first: it maps employees to device client ids and copies template fields
 * into an AppMsgSendParam. Send then builds the pusher from the sender's Config, assembles the
 * JSON message and pushes it to the client id list.
 */
using System;
using CYVIVO;
using CYVIVO.Services;
using System.Collections.Generic;
using CYVIVO.Common.Sender;
using Newtonsoft.Json;
using CYVIVO.Common.Alert;
using CYVIVO.Common.Employees;
using CYVIVO.Common.Users;
using System.Linq;

namespace CYVIVO.Senders
{
    [Serializable]
    [SenderAttribute("APP", typeof(AppMsgSenderConfig), SenderType.APP)]
    public class AppMsgSender : SenderBase
    {
        public override MessageTemplateBase CreateMessageTemplate()
        {
            return new AppMsgTemplate();
        }

        /// <summary>
        /// Credentials come only from Config, which must be an AppMsgSenderConfig; the key and
        /// secret fields on the send parameter are not read here.
        /// </summary>
        public override void Send(ISendParam param)
        {
            var cfg = Config as AppMsgSenderConfig;
            var factory = AppRuntime.Service.Resolve<IAppPusherFactory>();
            var pusher=factory.Create(cfg.AppID,cfg.AppKey,cfg.Mastersecret,cfg.Appsecret,cfg.Host);
         
            AppMsgSendParam appMsg = param as AppMsgSendParam;
            if (appMsg == null)
            {
                throw new ArgumentNullException("param");
            }
            var title = appMsg.Title;
            var text = appMsg.Text;
            var content = new { appMsg.MsgType, appMsg.TargetPage, appMsg.TargetAppId }.ToJson();
            // JsonConvert.ToString yields a quoted, escaped literal, so a title of He said "hi"
            // becomes "He said \"hi\"", while content is spliced in as a nested object, not a
            // string.
            var message = "{\"title\":" + JsonConvert.ToString(title) + ",\"text\":" + JsonConvert.ToString(text) + ",\"content\":" + content + "}";
            var clientIds= appMsg.ClientIds.ToJson();
            var jsonRet=pusher.PushMessageToList(message, clientIds);

        }
        public override ISendParam CreateSendParam(AlertResultBase result, ReceiveParam param)
        {
            AppMsgSendParam appMsgSendParam = new AppMsgSendParam();
            List<double?> userIds= new List<double?>();
            for (int i = 0; i < param.Employees.Count; i++)
            {
                var employee = param.Employees[i];
                userIds.Add(employee.UserId);
            }
            // With no employees the device lookup is skipped and ClientIds stays empty.
            if (userIds.Count > 0)
            {
               var ids= AppRuntime.Service.Resolve<IUserDevice>().GetDeviceIdsByUserIds(userIds.ToArray());
                appMsgSendParam.ClientIds.AddRange(ids);
            }
            if (!param.MessageTemplateJson.IsNullOrWhiteSpace())
            {
               var model= param.MessageTemplateJson.FromJson<AppMsgTemplate>();
                if (model != null)
                {
                    appMsgSendParam.Title = model.Title;
                    appMsgSendParam.Text = model.Text;
                    // Sends the enum member's name rather than its number; a value with no defined
                    // member gives null.
                    appMsgSendParam.MsgType = Enum.GetName(typeof(AppMsgType), model.AppMsgType);
                    appMsgSendParam.TargetPage = model.Target;
                    // A null menu id converts to 0; otherwise the double is rounded to even, so
                    // 2.5 gives 2 and 3.5 gives 4.
                    appMsgSendParam.TargetAppId = Convert.ToInt32(model.AppMenuId);
                }
            }
            return appMsgSendParam;
        }
    }
}

/*
 * Sends a titled message to WeChat accounts. SendData joins the accounts with "|" and hands that
 * string, along with the title and content joined by a newline, to WeChatMsgContoller.PushMessage.
 */
using System.Collections.Generic;
using CYVIVO.Core.QyWechat;
using CYVIVO.Services;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 消息推送（企业微信）
    /// </summary>
    public interface ISendData
    {
        /// <summary>
        /// 向企业微信账号推送一条带标题的消息
        /// </summary>
        void SendWeCharCards(string title, string content, List<string> wechatUsers);
    }

    /// <summary>
    /// 经企业微信应用推送，并记入企业微信消息记录
    /// </summary>
    public class SendData : ISendData
    {
        public virtual void SendWeCharCards(string title, string content, List<string> wechatUsers)
        {
            var users = string.Join("|", wechatUsers);
            // The same joined string fills all three recipient arguments. The last flag is true
            // only when at least one account was given.
            AppRuntime.Service.Resolve<WeChatMsgContoller>().PushMessage(users, users, users, title + "\n" + content, wechatUsers.Count > 0);
        }
    }
}

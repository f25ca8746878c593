/*
 * Exposes an API that records a WeChat message as a WeChatMsg row, pushing it first when asked,
 * and a query that pages through recorded messages by source bill number. PushMessage saves a row
 * on each path: pushed, not pushed, or failed with the error text.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Api;
using CYVIVO.Domain;

namespace CYVIVO.Core.QyWechat
{
    public class WeChatMsgContoller : DomainController
    {
        /// <summary>
        /// 推送企业信息/ 记录工作历史
        /// </summary>
        /// <param name="empCode">工号</param>
        /// <param name="msg">消息内容</param>
        /// <param name="err">异常信息</param>
        [ApiService("推送微信消息")]
        public virtual void PushMessage(string empCode ,string empName, string bzWechat,string msg,bool isSend = false, string andenNo = null, string err = null)
        {

            var weChat = new WeChatMsg();
            weChat.EmpCode = empCode;
            weChat.EmpName = empName;
            weChat.Message = msg;
            weChat.FailMsg = err;
            weChat.AndenNo = andenNo;
            try
            {
                // With isSend false nothing is sent; the row is saved as NotPushed so the message
                // is still on record.
                if (isSend)
                {
                    QyWechatPushService.Instance.PushMessage(new QyWechatMessageRequest(msg,bzWechat));
                    weChat.SendState = SendState.Success;
                    weChat.State = WeChatState.Pushed;
                }
                else
                {
                    weChat.SendState = SendState.Normal;
                    weChat.State = WeChatState.NotPushed;
                }
                // Save sits inside the try, so a failing save also lands in the catch, which marks
                // the row Fail and saves it again.
                weChat.Save();
            }
            catch (System.Exception exc)
            {
                // On failure, SendState is set to Fail, State keeps its default value, and FailMsg is
                // overwritten, replacing any err that was passed in.
                weChat.SendState = SendState.Fail;
                weChat.FailMsg = "工号["+empCode+ "]推送消息[" + msg + "]失败，详情：[" + exc.GetExceptionMessage() + "]";
                weChat.Save();
            }
        }

        public virtual EntityList<WeChatMsg> GetWeChatsByBillNo(string billNo, IList<OrderInfo> sort, PagingInfo paging)
        {
            // Matches AndenNo exactly against billNo, then applies the caller's sort and paging.
            var entities = this.Query<WeChatMsg>()
                               .Where(p => p.AndenNo == billNo)
                               .OrderBy(sort)
                               .ToList(paging, new EagerLoadOptions().LoadWithViewProperty());

            return entities;
        }


    }
}

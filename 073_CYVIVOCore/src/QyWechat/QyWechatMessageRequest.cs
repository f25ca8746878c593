/*
 * Builds the JSON body for a WeChat Work text message. The default constructor fixes the message
 * type and agent id, and the content constructor adds the recipient and the text. JsonConvert
 * writes all of these under their lower-case property names.
 */
using System;
using CYVIVO.Core.Common;

namespace CYVIVO.Core.QyWechat
{
    /// <summary>
    /// 推送文本消息
    /// </summary>
    [System.Serializable]
    public class QyWechatMessageRequest
    {
        public QyWechatMessageRequest()
        {
            this.msgtype = "text";
            this.agentid = AppRuntime.Config.Get("QyWechatAgentId");
        }
        public QyWechatMessageRequest(string content, string bzWechat = null)
            :this()
        {
            // With no explicit recipient, the message goes to the code of the employee tied to the
            // current identity.
            if (bzWechat.IsNullOrWhiteSpace())
                this.touser = AppRuntime.IdentityId.GetEmployeeInfo().Code;
            else
                this.touser = bzWechat;

            this.text = new MessageContent(content);
        }
        /// <summary>
        /// 接收者
        /// </summary>
        public string touser { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string msgtype { get; set; }
        /// <summary>
        /// 企业应用id
        /// </summary>
        public string agentid { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public MessageContent text { get; set; }
    }
    /// <summary>
    /// 消息内容
    /// </summary>
    [System.Serializable]
    public class MessageContent
    {
        public MessageContent() { }
        public MessageContent(string content)
        {
            this.content = content;
        }
        public string content { get; set; }
    }
}

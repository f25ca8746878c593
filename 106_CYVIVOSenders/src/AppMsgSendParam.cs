using CYVIVO;
using CYVIVO.Senders;
using CYVIVO.Common.Sender;
using System.Collections.Generic;

namespace CYVIVO.Senders
{
    /// <summary>
    /// Send reads Title, Text, MsgType, TargetPage, TargetAppId and ClientIds from this object.
    /// </summary>
    public class AppMsgSendParam : ISendParam
    {
        public AppMsgSendParam()
        {
            // ClientIds is created here and its setter is private, so it is never null. Callers
            // add to it instead of replacing it.
            this.ClientIds = new List<string>();
        }

        /// <summary>
        /// 透传消息
        /// </summary>
        public string TransmissionContent { get; set; }
        /// <summary>
        /// APPKEY=第三方应用对应的Key，是您的应用与SDK通信的标识之一
        /// </summary>
        public string AppKey { get; set; }
        /// <summary>
        /// MASTERSECRET=个推服务端API鉴权码
        /// </summary>
        public string Mastersecret { get; set; }
        /// <summary>
        /// APPSECRET=第三方客户端个推集成鉴权码
        /// </summary>
        public string Appsecret { get; set; }
        /// <summary>
        /// HOST
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// 个推应用ID
        /// </summary>
        public string AppID { get; set; }
        /// <summary>
        /// 推送通道
        /// </summary>
        public string MsgType { get; set; }
        /// <summary>
        /// 接收消息目标页面
        /// </summary>
        public string TargetPage { get; set; }
        /// <summary>
        /// APP菜单应用ID
        /// </summary>
        public int? TargetAppId { get; set; }
        /// <summary>
        /// 客户端Id集合
        /// </summary>
        public List<string> ClientIds { get;private set; }
        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Text { get; set; }
    }
}

/*
 * Calls WeChat Work to send a text message or to find an account id by mobile number. Each call
 * takes the cached access token, strips double quotes from it, appends it to the endpoint URL,
 * posts the serialized request and deserializes the reply into QyWechatMessageResponse.
 * PushMessage and GetWeChatUserID throw a ValidationException on a nonzero errcode.
 * GetWeChatUserID_NotThrow returns an empty string instead, both on a nonzero errcode and on any
 * exception.
 */
using Newtonsoft.Json;
using System.IO;
using System.Text;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Core.QyWechat
{
    public class QyWechatPushService : QyWechatServiceBase
    {
        /// <summary>单例接口</summary>
        public static readonly QyWechatPushService Instance = new QyWechatPushService();

        public QyWechatMessageResponse PushMessage(QyWechatMessageRequest request)
        {
            // Reading AccessToken may itself fetch a new token, and it throws if that fetch fails.
            var accessToken = this.AccessToken.Replace("\"", "");
            var url = new StringBuilder();

            url.Append("https://qyapi.weixin.qq.com/cgi-bin/message/send");
            url.Append("?access_token=" + accessToken);
            string json = JsonConvert.SerializeObject(request);//要发送的POST Json数据 
            var response = HttpUtil.Instance.OpenRequest(url.ToString(), null, json);
            string strFromServer = string.Empty;
            using (var sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8")))
            {
                strFromServer = sr.ReadToEnd();
            }

            var newmodel = JsonConvert.DeserializeObject<QyWechatMessageResponse>(strFromServer);
            // Only errcode decides success; the errmsg text is copied into the exception message.
            if (newmodel.errcode != 0) 
                throw new ValidationException("企业微信推送消息失败，失败详情：["+ newmodel.errmsg + "]");
            return newmodel;
        }

        /// <summary>
        /// 根据电话号码获取员工账号ID
        /// </summary>
        /// <param name="mobel">手机号码</param>
        /// <returns>员工账号ID</returns>
        public string GetWeChatUserID(string mobel)
        {
            var accessToken = this.AccessToken.Replace("\"", "");
            var url = new StringBuilder();
            url.Append("https://qyapi.weixin.qq.com/cgi-bin/user/getuserid");
            url.Append("?access_token=" + accessToken);
            // The anonymous object serializes to a body with a single mobile field holding the
            // number.
            var requestData = new { mobile = mobel };
            string json = JsonConvert.SerializeObject(requestData);//要发送的POST Json数据
            var response = HttpUtil.Instance.OpenRequest(url.ToString(), null, json);
            string strFromServer = string.Empty;
            using (var sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8")))
            {
                strFromServer = sr.ReadToEnd();
            }

            var newmodel = JsonConvert.DeserializeObject<QyWechatMessageResponse>(strFromServer);
            if (newmodel.errcode != 0)
                throw new ValidationException("企业微信获取账号ID失败，失败详情：[" + newmodel.errmsg + "]");
            // userid is read from the same response type that message replies use.
            return newmodel.userid;

        }

        /// <summary>
        /// An empty string covers both a nonzero errcode and any exception, so callers see a miss
        /// with no reason attached.
        /// </summary>
        public string GetWeChatUserID_NotThrow(string mobel)
        {
            string result = string.Empty;
            try
            {
                var accessToken = this.AccessToken.Replace("\"", "");
                var url = new StringBuilder();
                url.Append("https://qyapi.weixin.qq.com/cgi-bin/user/getuserid");
                url.Append("?access_token=" + accessToken);
                var requestData = new { mobile = mobel };
                string json = JsonConvert.SerializeObject(requestData);//要发送的POST Json数据
                var response = HttpUtil.Instance.OpenRequest(url.ToString(), null, json);
                string strFromServer = string.Empty;
                using (var sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8")))
                {
                    strFromServer = sr.ReadToEnd();
                }

                var newmodel = JsonConvert.DeserializeObject<QyWechatMessageResponse>(strFromServer);
                if (newmodel.errcode != 0)
                    return result;
                return newmodel.userid;
            }
            catch (System.Exception)
            {
            }
            return result;

        }

    }
}

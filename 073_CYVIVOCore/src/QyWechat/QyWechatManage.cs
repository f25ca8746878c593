/*
 * Holds the WeChat Work access token for the process and refreshes it on demand. TokenInfo returns
 * the cached reply while it is valid. Otherwise it fetches a new one with a GET to the gettoken
 * endpoint, whose URL is built once from two configuration values.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using CYVIVO.Domain.Validation;


namespace CYVIVO.Core.QyWechat
{
    public class QyWechatManage
    {
        /// <summary>单甲接口</summary>
        public static readonly QyWechatManage Instance = new QyWechatManage();

        /// <summary>推送消息地址</summary>
        public const string QY_WECHAT_MESSAGE_URL = "https://qyapi.weixin.qq.com/cgi-bin/message/send";
        /// <summary>获取账号ID地址</summary>
        public const string QY_WECHAT_USER_URL = "https://qyapi.weixin.qq.com/cgi-bin/user/getuserid";

        private QyWechatTokenResponse _tokenInfo;
        private string _tokenUrl;
        public QyWechatTokenResponse TokenInfo
        {
            get
            {
                // A refresh happens when there is no token, when the last reply carried an error
                // code, or when CreateDate plus expires_in has passed. For example, a token with
                // expires_in 7200 is fetched again once now is more than two hours past its
                // creation.
                if (_tokenInfo == null || _tokenInfo.errcode != 0 || _tokenInfo.CreateDate.AddSeconds(_tokenInfo.expires_in) < DateTime.Now)
                {
                    var response = HttpUtil.Instance.OpenRequest(this.TokenUrl, null);
                    string strFromServer = string.Empty;
                    using (var sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("UTF-8")))
                    {
                        strFromServer = sr.ReadToEnd();
                    }
                     
                    // CreateDate is not read from JSON, so it is set at the moment of
                    // deserialization, which starts the expiry clock.
                    _tokenInfo = JsonConvert.DeserializeObject<QyWechatTokenResponse>(strFromServer);
                    // The failed reply is stored in _tokenInfo before the throw, so the next
                    // access sees a nonzero errcode and tries again.
                    if (_tokenInfo.errcode != 0) throw new ValidationException("获取企业微信请求token失败，失败详情：[" + _tokenInfo.errmsg + "]");
                }
                return _tokenInfo;
            }
        }
        protected string TokenUrl
        {
            get
            {
                // The URL is built on first use and then cached; configuration changes made after
                // that are not picked up.
                if (_tokenUrl.IsNullOrWhiteSpace()) 
                    _tokenUrl = "https://qyapi.weixin.qq.com/cgi-bin/gettoken?"
                        + "corpid="+AppRuntime.Config.Get("QyWechatAppId")
                        + "&corpsecret="+AppRuntime.Config.Get("QyWechatSecret");
                return _tokenUrl;
            }

        }
    }

}

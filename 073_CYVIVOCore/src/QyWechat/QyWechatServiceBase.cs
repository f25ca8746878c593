/*
 * Gives subclasses the current access token, fetched or refreshed through QyWechatManage.Instance.
 */
namespace CYVIVO.Core.QyWechat
{
    public class QyWechatServiceBase
    {
        protected string AccessToken
        {
            get { return QyWechatManage.Instance.TokenInfo.access_token; }
        }
    }
}

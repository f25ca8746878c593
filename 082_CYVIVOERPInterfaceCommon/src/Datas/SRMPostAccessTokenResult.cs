/*
 * Response shape for the access token post: state, status and message strings wrap an
 * AccessTokenData holding the token, success flag, error details and expiry, all as strings.
 */
namespace CYVIVO.ERPInterface.Common.Datas
{
    public class SRMPostAccessTokenResult
    {
        public AccessTokenData data { get; set; }
        public string state { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }

    public class AccessTokenData
    {
        public string access_token { get; set; }
        public string success { get; set; }
        public string error_desc { get; set; }
        public string expire_time { get; set; }
        public string error_code { get; set; }
    }
}

/*
 * Same layout as SRMPostAccessTokenResult, except that the inner Data class carries app_token
 * instead of access_token; every field, including success and expire_time, is a string.
 */
namespace CYVIVO.ERPInterface.Common.Datas
{
    public class SRMPostResult
    {
        public Data data { get; set; }
        public string state { get; set; }
        public string status { get; set; }
        public string message { get; set; }
    }

    public class Data
    {
        public string app_token { get; set; }
        public string success { get; set; }
        public string error_desc { get; set; }
        public string expire_time { get; set; }
        public string error_code { get; set; }
    }
}

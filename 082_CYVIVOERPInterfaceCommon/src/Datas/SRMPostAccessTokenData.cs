/*
 * Five string fields, user, apptoken, tenantid, accountId and usertype, for an access token post.
 */
namespace CYVIVO.ERPInterface.Common.Datas
{
    public class SRMPostAccessTokenData
    {
        public string user { set; get; }
        public string apptoken { set; get; }
        public string tenantid { set; get; }
        public string accountId { set; get; }
        public string usertype { set; get; }
    }
}

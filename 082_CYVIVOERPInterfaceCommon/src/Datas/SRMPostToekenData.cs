/*
 * Five strings, appId, appSecret, tenantid, accountId and language, grouped as one token request
 * body.
 */
namespace CYVIVO.ERPInterface.Common.Datas
{
    public class SRMPostToekenData
    {
        public string appId { get; set; }
        public string appSecret { get; set; }
        public string tenantid { get; set; }
        public string accountId { get; set; }
        public string language { get; set; }
    }
}

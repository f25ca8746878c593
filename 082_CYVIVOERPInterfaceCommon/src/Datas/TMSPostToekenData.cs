/*
 * Three strings, grant_type, username and password, forming one token request body.
 */
namespace CYVIVO.ERPInterface.Common.Datas
{
    public class TMSPostToekenData
    {
        public string grant_type { get; set; }

        public string username { get; set; }

        public string password { get; set; }
    }
}

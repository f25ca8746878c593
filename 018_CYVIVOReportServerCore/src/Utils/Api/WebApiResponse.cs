/*
 * Serializable ApiResponse subtype with no added members, into which the JSON reply is parsed.
 */
namespace CYVIVO.ReportServerCore.Utils.Api
{
    [System.Serializable]
    public class WebApiResponse : CYVIVO.DataPortal.ApiResponse
    {
    }

   
}

/*
 * Serializable ApiRequest subtype with no added members, serialized as the POST body.
 */
namespace CYVIVO.ReportServerCore.Utils.Api
{
    [System.Serializable]
    public class WebApiRequest : CYVIVO.DataPortal.ApiRequest
    {
    }
}

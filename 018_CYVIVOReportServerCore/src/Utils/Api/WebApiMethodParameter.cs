/*
 * Serializable ApiMethodParameter subtype with no added members, used for request parameters.
 */
namespace CYVIVO.ReportServerCore.Utils.Api
{
    [System.Serializable]
    public class WebApiMethodParameter : CYVIVO.DataPortal.ApiMethodParameter
    {
    }
}

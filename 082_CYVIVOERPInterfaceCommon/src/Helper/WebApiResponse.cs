using System;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// WebApi响应结果集
    /// </summary>
    [Serializable]
    public class WebApiResponse : CYVIVO.DataPortal.ApiResponse
    {
    }
}

using System;

namespace CYVIVO.ERPInterface.Common.Helper
{
    /// <summary>
    /// WebApi方法参数
    /// </summary>
    [Serializable]
    public class WebApiMethodParameter : CYVIVO.DataPortal.ApiMethodParameter
    {
    }
}

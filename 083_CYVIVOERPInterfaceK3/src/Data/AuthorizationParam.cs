/*
 * Carries one authorization string, which stays null until a caller or deserializer assigns it.
 */
using System;

namespace CYVIVO.ERPInterface.K3.Data
{
    //登录K3返回授权信息
    [System.Serializable]
    public class AuthorizationParam
    {
        public string Authorization { get; set; }
    }
} 

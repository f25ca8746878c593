using System;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common.Helper;

namespace CYVIVO.ERPInterface.K3.Data
{
    /// <summary>
    /// 追溯码处理后回传服务器、接口参数类
    /// </summary>
    public class SecurityHttpPostParam
    {
        /// <summary>
        /// 按接口密钥生成签名参数
        /// </summary>
        /// <param name="AppSecret">接口密钥</param>
        public SecurityHttpPostParam(string AppSecret)
        {
            Sign = "1";
            // The date uses local time at construction, so the signature is valid only for that
            // calendar day. For example, on 5 March 2024 it is "20240305".
            timestamp = DateTime.Now.ToString("yyyyMMdd");
            // The signature is the first 16 characters of the MD5 of the date followed by the
            // secret. A null AppSecret concatenates as empty.
            signature = MD5Hash.CalculateMD5Hash(timestamp + AppSecret).Substring(0, 16);
            InParam = "";
            UpdateTime = "";
        }
       
        /// <summary>
        /// 固定值 1
        /// </summary>
        public string Sign { get; set; }
        /// <summary>
        /// YYYYMMDD
        /// </summary>
        public string timestamp
        {
            get; set;
        }
        /// <summary>
        /// 接口密钥： MD5(timestamp+AppSecret).substr(0,16)

        /// </summary>
        public string signature
        {
            get; set;
        }
        /// <summary>
        /// 输入参数
        /// </summary>
        public string InParam
        {
            get; set;
        }
        /// <summary>
        /// 时间(yyyyMMdd HH:mm:ss)
        /// </summary>
        public string UpdateTime
        {
            get; set;
        }
    }
}

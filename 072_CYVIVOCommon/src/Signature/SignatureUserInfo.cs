using System;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 签名人信息
    /// </summary>
    [Serializable]
    public class SignatureUserInfo
    {
        /// <summary>
        /// 人员ID信息
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 名字信息
        /// </summary>
        public string Name { get; set; }

    }
}

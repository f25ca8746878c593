using CYVIVO.Common.Signature;

namespace CYVIVO.Signature
{
    /// <summary>
    /// 电子签名服务：命令是否需要签名、谁可以签名、签名人校验
    /// </summary>
    public interface ISignature
    {
        /// <summary>
        /// 命令是否需要签名
        /// </summary>
        bool CheckIsNeedToSign(SignatureData signature);

        /// <summary>
        /// 创建人本人是否可以签名
        /// </summary>
        bool CheckCanSignByMe(SignatureData signatureData);

        /// <summary>
        /// 是否以登录方式签名
        /// </summary>
        bool IsSignByLogin();

        /// <summary>
        /// 签名人账号密码校验
        /// </summary>
        SignatureUserInfo SignCheck(string userCode, string password, SignatureData signatureData);
    }
}

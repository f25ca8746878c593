using CYVIVO.ObjectModel;

namespace CYVIVO.Common.ElectronicSignature;

/// <summary>
/// 电子签名方式
/// </summary>
public enum ElectronicSignatureType
{
    /// <summary>
    /// 用户登录密码签名
    /// </summary>
    [Label("用户密码")] UserPwd = 0,
    /// <summary>
    /// 独立的签名密码签名
    /// </summary>
    [Label("签名密码")] PasswordSign = 1,
    /// <summary>
    /// 人脸签名
    /// </summary>
    [Label("人脸签名")] FaceSign = 2
}

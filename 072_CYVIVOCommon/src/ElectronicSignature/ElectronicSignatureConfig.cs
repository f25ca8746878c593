/*
 * Declares the global configuration item for the electronic signature type. Its default value is a
 * config value set to UserPwd.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.Common.ElectronicSignature;
/// <summary>
/// 电子签名密码配置项
/// </summary>
[DisplayName("电子签名密码配置项")]
[Description("电子签名密码配置项")]
public class ElectronicSignatureConfig : GlobalConfig<ElectronicSignatureConfigValue>
{
    /// <summary>
    /// Created once per config object, so DefaultValue returns the same instance on every read.
    /// </summary>
    private readonly ElectronicSignatureConfigValue defaultValue = new ElectronicSignatureConfigValue();
    /// <summary>
    /// 默认值
    /// </summary>
    public override ElectronicSignatureConfigValue DefaultValue
    {
        get
        {
            return this.defaultValue;
        }
    }
}

/*
 * Holds the electronic signature setting as one enum property. It starts as UserPwd and is
 * displayed by the member's label.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using Newtonsoft.Json;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.ElectronicSignature;

/// <summary>
/// 电子签名密码配置项
/// </summary>
[Label("电子签名密码配置项")]
[RootEntity]
[Serializable]
public class ElectronicSignatureConfigValue : ConfigValue
{
    /// <summary>
    /// 电子签名密码
    /// </summary>
    [Label("电子签名密码")]
    public static readonly Property<ElectronicSignatureType> ElecSignTypeProperty = P<ElectronicSignatureConfigValue>.Register(e => e.ElecSignType);
    public ElectronicSignatureConfigValue()
    {
        // Every new value, including the config's default, starts at UserPwd until changed.
        this.ElecSignType = ElectronicSignatureType.UserPwd;
    }
    /// <summary>
    /// 电子签名密码
    /// </summary>
    public ElectronicSignatureType ElecSignType
    {
        get { return GetProperty(ElecSignTypeProperty); }
        set { SetProperty(ElecSignTypeProperty, value); }
    }

    public override string Display()
    {
        // Shows the label of the chosen type instead of its enum name.
        return ElecSignType.ToLabel();
    }
}

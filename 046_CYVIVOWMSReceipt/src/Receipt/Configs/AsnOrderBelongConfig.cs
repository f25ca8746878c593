/*
 * Defines a global configuration whose value object holds two string settings, Inner and Outer.
 * Each setting is kept in the managed property store through its registered property instead of a
 * backing field, and the default is an empty value object.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Receipt.Configs;

/// <summary>
/// ASN单据归属配置
/// </summary>
[DisplayName("ASN单据归属配置")]
[Description("配置ASN单据归属内部或者外部")]
public class AsnOrderBelongConfig : GlobalConfig<AsnOrderBelongConfigValue>
{
    /// <summary>
    /// A new value object is built on every read, so changing a returned default never affects the
    /// next read.
    /// </summary>
    public override AsnOrderBelongConfigValue DefaultValue => new();
}

/// <summary>
/// ASN单据归属配置值
/// </summary>
[Serializable]
[RootEntity]
public class AsnOrderBelongConfigValue : ConfigValue
{
    /// <summary>
    /// 内部
    /// </summary>
    [Label("内部")]
    public static readonly Property<string> InnerProperty = P<AsnOrderBelongConfigValue>.Register(e => e.Inner);

    /// <summary>
    /// 内部
    /// </summary>
    public string Inner
    {
        // Reads and writes go through InnerProperty, so the value is held in the store that the
        // registration keys.
        get => GetProperty(InnerProperty);
        set => SetProperty(InnerProperty, value);
    }

    /// <summary>
    /// 外部
    /// </summary>
    [Label("外部")]
    public static readonly Property<string> OuterProperty = P<AsnOrderBelongConfigValue>.Register(e => e.Outer);

    /// <summary>
    /// 外部
    /// </summary>
    public string Outer
    {
        get => GetProperty(OuterProperty);
        set => SetProperty(OuterProperty, value);
    }
}

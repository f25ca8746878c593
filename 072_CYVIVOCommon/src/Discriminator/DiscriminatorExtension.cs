/*
 * Registers a string extension property on Entity that holds its discriminator, with static
 * helpers to read and write it. The property is marked not serializable. The interceptor in this
 * assembly fills it in on insert and filters queries and joins by it.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;
using System;

namespace CYVIVO.Common.Discriminator;
/// <summary>
/// 鉴别器扩展
/// </summary>
[CompiledPropertyDeclarer]
public class DiscriminatorExtension
{
    /// <summary>
    /// 鉴别器
    /// </summary>
    [ObjectModel.Label("鉴别器")]
    public static readonly Property<string> DiscriminatorProperty = P<Entity>.RegisterExtension<string>(
        "DISCRIMINATOR", typeof(DiscriminatorExtension),
        new PropertyMetadata<string> { Serializable = false });
    /// <summary>
    /// 获取鉴别器
    /// </summary>
    /// <param name="me"></param>
    /// <returns></returns>
    public static string GetDiscriminator(Entity me)
    {
        // Returns the value held in the entity's managed property store under
        // DiscriminatorProperty.
        return me.GetProperty(DiscriminatorProperty);
    }
    /// <summary>
    /// 设置鉴别器
    /// </summary>
    /// <param name="me"></param>
    /// <param name="value"></param>
    public static void SetDiscriminator(Entity me, string value)
    {
        // The insert hook calls this so a new row carries its repository's configured
        // discriminator.
        me.SetProperty(DiscriminatorProperty, value);
    }
}

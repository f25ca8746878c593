/*
 * Declares the Andon root entity, which adds no properties of its own, plus an internal config
 * that maps it and its properties to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons
{
    /// <summary>
    /// 安灯（各安灯配置按Id引用的安灯设置）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("安灯")]
    public class Andon : DataEntity
    {
    }

    internal class AndonConfig : EntityConfig<Andon>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

/*
 * Declares the AndonType root entity, which adds no properties of its own, plus an internal config
 * that maps it and its properties to a table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Andon.Andons
{
    /// <summary>
    /// 安灯类型（各安灯配置按Id引用）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("安灯类型")]
    public class AndonType : DataEntity
    {
    }

    internal class AndonTypeConfig : EntityConfig<AndonType>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

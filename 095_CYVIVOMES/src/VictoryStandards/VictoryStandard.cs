/*
 * Defines the victory standard root entity, whose own property here is Code, read and written
 * through the registered CodeProperty. VictoryStandardConfig maps the entity to the
 * VICTORY_STANDARD table with all its properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.VictoryStandards
{
    /// <summary>
    /// 胜制方案（工艺路线工序的正常/维修胜制方案）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("胜制方案")]
    public class VictoryStandard : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<VictoryStandard>.Register(e => e.Code);

        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }
    }

    internal class VictoryStandardConfig : EntityConfig<VictoryStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("VICTORY_STANDARD").MapAllProperties();
        }
    }
}

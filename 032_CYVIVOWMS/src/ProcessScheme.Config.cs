/*
 * Maps processing schemes to the PROCESS_SCHEME table, with a Name column length of 240 that
 * matches the entity's MaxLength.
 */
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 加工方案 实体配置
    /// </summary>
    internal class ProcessSchemeConfig : EntityConfig<ProcessScheme>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PROCESS_SCHEME");

            Meta.MapAllProperties();
            Meta.Property(ProcessScheme.NameProperty).HasLength(240);

            EnablePhantoms();
        }
    }
}

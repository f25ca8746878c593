/*
 * Maps the FixtureEncode entity to the EMS_FIXTURE_ENCODE table and persists all of its properties
 * except the five count values, which are not stored in that table.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Core.FixtureAccounts
{
    /// <summary>
    ///治具编码规则配置类
    /// </summary>
    class FixtureEncodeConfig:EntityConfig<FixtureEncode>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_FIXTURE_ENCODE").MapAllPropertiesExcept(
               FixtureEncode.TotalNumProperty,
               FixtureEncode.CanUseNumProperty,
               FixtureEncode.AcceptedInWHNumProperty,
               FixtureEncode.InWarehouseNumProperty,
               FixtureEncode.ScrapNumProperty
                );
        }
    }
}

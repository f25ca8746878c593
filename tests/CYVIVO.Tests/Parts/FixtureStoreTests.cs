/*
 * Checks the fixture store view of FixtureTaskController. Three unused fixtures of one model are
 * saved at two locations, and the view must return one row per location with its count and a
 * distinct id. Before querying, the test saves a type, a model, the accounts and a fixture-task
 * model config. The config's ModelType equals the type's TypeCategory.
 */
using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Equipments.Models;
using CYVIVO.EMS.Fixtures;
using CYVIVO.EMS.Fixtures.Configs;
using CYVIVO.Equipments.EquipTypes;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 005 的工装库存视图（FixtureTaskController）：闲置工装按型号与存储位置分行
    /// </summary>
    [Collection("DataTests")]
    public class FixtureStoreTests
    {
        /// <summary>
        /// The random suffix keeps codes and names unique, because the rows are never deleted.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public FixtureStoreTests()
        {
            PartTables.Migrate(typeof(EquipAccount), typeof(EquipModel), typeof(EquipType), typeof(ConfigDetail));
            // Besides the listed types, every mapped entity in the CYVIVO.EMS.Equipments
            // namespaces is migrated.
            DbMigrationRunner.MigrateTables("master", DbMigrationRunner.GetMappedEntityTypes().Where(t => t.Namespace != null && t.Namespace.StartsWith("CYVIVO.EMS.Equipments")));
        }

        [Fact]
        public void Unused_fixtures_of_one_model_at_two_locations_are_two_rows_each_with_its_own_id()
        {
            var type = new EquipType { TypeCode = "T" + _tag, TypeName = "工装" + _tag, TypeCategory = "工装" + _tag };
            RF.Save(type);
            var model = new EquipModel { Code = "M" + _tag, Name = "夹具" + _tag, EquipTypeId = type.Id };
            RF.Save(model);
            // Two accounts are at A1 and one at B2, all unused, so the expected rows are (A1, 2)
            // and (B2, 1).
            foreach (var location in new[] { "A1", "A1", "B2" })
                RF.Save(new EquipAccount { Code = "F" + Guid.NewGuid().ToString("N").Substring(0, 8), Name = "夹具", EquipModelId = model.Id, Location = location, UseState = AccountUseState.Unused });
            // The config is keyed by the qualified names of the config type and of FixtureTask.
            // Its one detail uses the default category and a JSON value written with the config
            // serializer settings.
            var config = new Config { TypeName = typeof(FixtureTaskModelConfig).GetQualifiedName(), EntityType = typeof(FixtureTask).GetQualifiedName() };
            config.ConfigDetailList.Add(new ConfigDetail { Category = DefaultCategory.Default.Id,
                Value = DomainJsonConvert.SerializeObject(new FixtureTaskModelConfigValue { ModelType = "工装" + _tag }, ConfigValueSerializerSettings.Settings) });
            RF.Save(config);

            var rows = AppRuntime.Service.Resolve<FixtureTaskController>().QueryFixtureStoreViewList(new FixtureStoreViewCriteria());

            // The rows are ordered by location so the comparison does not depend on the order the
            // view returns them in.
            Assert.Equal(new[] { ("A1", 2), ("B2", 1) }, rows.OrderBy(r => r.Location).Select(r => (r.Location, r.Qty)));
            // Two grouped rows must not share an id.
            Assert.Equal(2, rows.Select(r => r.Id).Distinct().Count());
        }
    }
}

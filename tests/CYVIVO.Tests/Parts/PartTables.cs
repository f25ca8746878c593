/*
 * Sets up the part tests' database by pointing "master" at the test database and migrating the
 * given entity types plus the types they reference. References are found by reflection: public
 * static fields of type RefEntityProperty<T>, inherited ones included, contribute their T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Data;
using CYVIVO.Data.DbMigration;
using CYVIVO.Domain;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 部件测试的库："master" 指向测试库，建出给定实体及其引用（视图属性按引用联表，取两层）的表
    /// </summary>
    internal static class PartTables
    {
        public static void Migrate(params Type[] roots)
        {
            var cs = Environment.GetEnvironmentVariable("CYVIVO_TEST_DB");
            if (string.IsNullOrWhiteSpace(cs)) cs = "Server=127.0.0.1;Port=3306;Database=cyvivo_test;User ID=cyvivo;Password=cyvivo";
            DbSetting.SetSetting("master", cs);
            var types = new HashSet<Type>(roots);
            var frontier = types.ToList();
            // Two passes reach references of references, each scanning only the types added by the
            // previous pass. HashSet.Add returning false keeps known types out, so cycles stop.
            // Abstract types are skipped.
            for (var depth = 0; depth < 2; depth++)
            {
                frontier = frontier.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                    .Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(RefEntityProperty<>))
                    .Select(f => f.FieldType.GetGenericArguments()[0])
                    .Where(t => !t.IsAbstract && types.Add(t)).ToList();
            }
            DbMigrationRunner.MigrateTables("master", types);
        }
    }
}

/*
 * Drives the metadata maintenance controllers: finding controller metadata by its type string
 * together with its sub-controllers, loading module metadata by key when two modules share an
 * operation key, and listing the configured database connections. A random tag per instance keeps
 * types and keys unique across runs.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Mda.DbManagement;
using CYVIVO.Mda.Metadatas.Controllers;
using CYVIVO.Mda.Metadatas.Modules;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 桌面客户端的元数据维护（116）调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class MdaMetadataTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public MdaMetadataTests()
        {
            PartTables.Migrate(typeof(ControllerMetadata), typeof(MethodMetadata), typeof(SubControllerMetadata));
        }

        [Fact]
        public void A_controllers_metadata_is_found_by_its_type_with_its_sub_controllers()
        {
            // The type string has the "Type, Assembly" form, and the lookup below is given the
            // whole string.
            var type = "Test" + _tag + "Controller, Test";
            var meta = new ControllerMetadata { Name = "测试" + _tag, Type = type, Assembly = "Test" };
            RF.Save(meta);
            RF.Save(new SubControllerMetadata { Name = "子" + _tag, Type = "Sub" + _tag, Assembly = "Test", ControllerMetadata = meta });

            var found = AppRuntime.Service.Resolve<ControllerMetadataController>().GetControllerMetadatas(type);

            Assert.Equal(meta.Id, found.Id);
            Assert.Equal("Sub" + _tag, found.SubControllerMetadataList.Single().Type);
            // An unknown type string gives null rather than an exception.
            Assert.Null(AppRuntime.Service.Resolve<ControllerMetadataController>().GetControllerMetadatas("No" + type));
        }

        [Fact]
        public void Two_modules_can_each_have_an_operation_with_the_same_key()
        {
            // The module tables are migrated here because only this test uses them.
            PartTables.Migrate(typeof(ModuleMetadata), typeof(ModuleOperationMetadata));
            // Two modules, each with an operation keyed "Save" + tag: the same operation key under
            // different modules must save for both.
            foreach (var name in new[] { "A", "B" })
            {
                var module = new ModuleMetadata { Key = "M" + name + _tag, Name = "模块" + name + _tag };
                module.CustomOperationList.Add(new ModuleOperationMetadata { Key = "Save" + _tag, Name = "保存" });
                RF.Save(module);
            }

            // "MB" + tag is the second module's key, and its operation list must hold exactly the
            // one operation.
            var second = AppRuntime.Service.Resolve<ModuleMetadataController>().LoadMetadataFromDatabase("MB" + _tag);

            Assert.Equal("Save" + _tag, second.CustomOperationList.Single().Key);
        }

        [Fact]
        public void The_database_upgrade_lists_the_configured_connections()
        {
            System.Collections.Generic.List<string> names = null;
            // The listing runs inside OutsideServer.WithSettings with an empty settings
            // dictionary, and the callback captures the connection names.
            OutsideServer.WithSettings(new System.Collections.Generic.Dictionary<string, string>(),
                () => names = AppRuntime.Service.Resolve<DbSettingItemController>().GetAll().Select(i => i.Name).ToList());

            // Names compare case-insensitively: master must be present and hangfire absent.
            Assert.Contains("master", names, StringComparer.OrdinalIgnoreCase);
            Assert.DoesNotContain("hangfire", names, StringComparer.OrdinalIgnoreCase);
        }
    }
}

/*
 * Tests TestController.CreateTask. A test print of a template for a print config must store a
 * PrintTask with the config's IP and printer name, the template file and the printable's data
 * type. The task must also reach the print client at the config's address, checked through
 * OutsideServer. A template whose EntityType names no usable type makes the same call throw
 * ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Print;
using CYVIVO.Print.Tests;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 桌面客户端的系统部件（118 的打印）调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class ClientSystemPartsTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ClientSystemPartsTests()
        {
            // Migrates the print task, config and log tables before each test.
            PartTables.Migrate(typeof(PrintTask), typeof(PrintConfig), typeof(PrintLog));
        }

        /// <summary>打印配置的打印类型（测试打印用它的第一条数据）</summary>
        public class PrintConfigPrintable : IPrintable
        {
            /// <summary>
            /// A minimal IPrintable over PrintConfig, with no sample data, one property Name, and
            /// each datum converted to its name; the task's DataTypeName is expected to equal this
            /// EntityType.
            /// </summary>
            public Type EntityType => typeof(PrintConfig);
            public string Name => "打印配置";
            public char Separator => ';';
            public IEnumerable<object> GetSimpleDatas() => new object[0];
            public IEnumerable<string> GetPropertys(Type type = null) => new[] { "Name" };
            public string ConverterData(object data) => (data as PrintConfig)?.Name;
            public void Printed(IEnumerable<object> datas) { }
        }

        [Fact]
        public void A_test_print_task_of_a_template_goes_to_the_print_client_of_its_station()
        {
            var config = new PrintConfig { Name = "工位" + _tag, Ip = "10.1.0." + _tag.Length, PrintName = "T" + _tag, Address = OutsideServer.Url + "print", State = State.Enabled };
            RF.Save(config);
            var template = new PrintTemplate { FileName = "test.mrt", FilePath = "Templates", EntityType = typeof(PrintConfigPrintable).AssemblyQualifiedName, Type = "Stimulsoft" };

            AppRuntime.Service.Resolve<TestController>().CreateTask("测试" + _tag, template, config);

            var task = RF.Query<PrintTask>().Where(p => p.PrintName == config.PrintName).ToList().Single();
            Assert.Equal(("测试" + _tag, config.Ip, "test.mrt", typeof(PrintConfig).GetQualifiedName()), (task.Name, task.Ip, task.FileName, task.DataTypeName));
            Assert.NotEmpty(task.Ids);
            // The print client behind OutsideServer must have received the new task's id.
            Assert.Contains(task.Id.ToString(), OutsideServer.Get<OutsideServers.PrintClient>().Tasks);

            // Same template and config, but EntityType no longer names a printable, so task
            // creation must fail with a validation error.
            template.EntityType = "NoSuchPrintable";
            Assert.Throws<CYVIVO.Domain.Validation.ValidationException>(() => AppRuntime.Service.Resolve<TestController>().CreateTask("测试" + _tag, template, config));
        }
    }
}

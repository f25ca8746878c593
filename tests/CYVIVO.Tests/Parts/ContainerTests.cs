/*
 * Checks that ContainerController looks a container up by its exact code. A decoy whose code only
 * contains the tag is saved first, and both GetContainer and GetContainerData must still return
 * the container saved under the tag itself.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.WMS.Containers;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 032 的容器：按编码扫描取到的是这个编码的容器，不是编码包含它的别的容器
    /// </summary>
    [Collection("DataTests")]
    public class ContainerTests
    {
        /// <summary>
        /// Eight hex characters of a new GUID keep codes apart between runs on the shared test
        /// database.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ContainerTests()
        {
            PartTables.Migrate(typeof(Container), typeof(ContainerItem));
        }

        [Fact]
        public void Scanning_a_code_finds_that_container_and_not_one_whose_code_contains_it()
        {
            RF.Save(new Container { Code = "X" + _tag + "-1", Name = "托盘", State = ContainerState.UnUsed });
            var container = new Container { Code = _tag, Name = "托盘", State = ContainerState.UnUsed };
            RF.Save(container);
            var ctl = AppRuntime.Service.Resolve<ContainerController>();

            Assert.Equal((container.Id, container.Id), (ctl.GetContainer(_tag).Id, ctl.GetContainerData(_tag).Id));
        }
    }
}

/*
 * Checks that package assignment returns a result with a null key, rather than throwing, for an
 * on-hand package whose storage location 5 has no route.
 */
using System.Collections.Generic;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 032 包装分配取包装（PackingLabelExController.PackAssignSetDicData，出库按包装分配时调用）
    /// </summary>
    public class PackingLabelPackAssignTests
    {
        [Fact]
        public void A_package_whose_location_has_no_route_gives_no_package_instead_of_failing()
        {
            var data = new PackingAssignData { ItemIds = new List<double> { 1 } };
            data.PackageOnhands.Add(new PackingOnhandView { PackageNo = "PKG1", ItemId = 1, StorageLocationId = 5 });

            var found = AppRuntime.Service.Resolve<PackingLabelExController>().PackAssignSetDicData(data);

            Assert.Null(found.Key);
        }
    }
}

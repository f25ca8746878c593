/*
 * Checks that WorkOrderController.GetCalibrateModels lists only one work order's calibration
 * models, ordered by code.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 的包装采集（过站）视图模型调用的服务器方法，经它们的控制器
    /// </summary>
    [Collection("DataTests")]
    public class MoveCollectServerTests
    {
        public MoveCollectServerTests()
        {
            PartTables.Migrate(typeof(CalibrateModel));
        }

        [Fact]
        public void A_work_orders_calibration_models_are_listed_by_code()
        {
            // A random id narrows the query to this test's rows, and woId + 1 is a neighbouring
            // order whose model must be excluded.
            var woId = (double)new Random().Next(100000, 900000);
            RF.Save(new CalibrateModel { WorkOrderId = woId, Code = "C2", Name = "卡尺" });
            // C1 is saved after C2, so the expected C1, C2 order shows sorting by code, not by
            // insertion.
            RF.Save(new CalibrateModel { WorkOrderId = woId, Code = "C1", Name = "扭力计" });
            RF.Save(new CalibrateModel { WorkOrderId = woId + 1, Code = "C0", Name = "电子秤" });
            var list = AppRuntime.Service.Resolve<WorkOrderController>().GetCalibrateModels(woId);
            // Two models: C0 belongs to the other work order.
            Assert.Equal(2, list.Count);
            Assert.Equal("C1", list[0].Code);
            Assert.Equal("C2", list[1].Code);
        }
    }
}

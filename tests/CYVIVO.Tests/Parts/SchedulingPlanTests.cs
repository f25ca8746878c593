/*
 * Checks SchedulingController and rated-energy validation against the shared test database. The
 * constructor migrates the needed tables and logs in a fixed API user with inventory organisation
 * 1. Dispose puts back the principal and organisation captured when the instance was built, so
 * each test runs under that identity. NewProcess and NewScheduling save rows whose codes carry the
 * instance tag, so assertions can pick this test's rows out of the shared data. The
 * production-order test swaps the registered IInterfaseProductOrder for a counting one and
 * restores the previous registration in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.Items;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.MES.RatedEnergyMaints;
using CYVIVO.Security;
using Xunit;
using EnergyType = CYVIVO.MES.Instruments.Enum.EnergyType;
using Process = CYVIVO.Tech.Processs.Process;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 095 排产：复制关联计划到另一排产单，B02 特殊料号的排产准备（只建一张生产订单），
    /// 额定能耗维护中工序类的重复数据
    /// </summary>
    [Collection("DataTests")]
    public class SchedulingPlanTests : IDisposable
    {
        /// <summary>
        /// Eight hex characters from a new GUID. xUnit builds a new instance for every test, so
        /// each test gets its own tag for codes and order numbers.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the principal and
        /// organisation before the constructor overwrites them.
        /// </summary>
        private readonly (System.Security.Principal.IPrincipal, int?) _previous = (AppRuntime.Principal, AppRuntime.InvOrg);

        public SchedulingPlanTests()
        {
            // Ensures every table these tests write exists before any save runs.
            PartTables.Migrate(typeof(Scheduling), typeof(SchedulingLog), typeof(AssociatedPlan), typeof(RatedEnergyMaint), typeof(Process), typeof(Item), typeof(Unit), typeof(CYVIVO.Common.Configs.ConfigDetail),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram));
            AppRuntime.Principal = new DataPortalPrincipal(new LoginUser { Id = 3, EmployeeId = 1, Code = "api", Name = "接口用户" });
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => (AppRuntime.Principal, AppRuntime.InvOrg) = _previous;

        private Process NewProcess(string suffix)
        {
            var process = new Process { Code = "P" + _tag + suffix, Name = "工序" + _tag + suffix, PrimaryName = CYVIVO.Core.Processs.Enums.ProcessNameEnum.Other };
            RF.Save(process);
            return process;
        }

        private Scheduling NewScheduling(string suffix, Action<Scheduling> set = null)
        {
            // The defaults give a normal-state scheduling. The set callback runs before the save,
            // so the item, process or quantity a caller fills in is persisted with the row.
            var scheduling = new Scheduling { No = "S" + _tag + suffix, Process = SchedulingProcess.Tufting, BillState = BillState.Normal, SchedulingType = CYVIVO.MES.ProductionScheduling.SapOrderType.ZP01 };
            set?.Invoke(scheduling);
            RF.Save(scheduling);
            return scheduling;
        }

        [Fact]
        public void Copying_the_plans_of_a_scheduling_to_another_adds_copies_and_keeps_the_originals()
        {
            var source = NewScheduling("A");
            var target = NewScheduling("B");
            RF.Save(new AssociatedPlan { AssociatedId = source.Id, OrderNo = "O1" + _tag });
            RF.Save(new AssociatedPlan { AssociatedId = source.Id, OrderNo = "O2" + _tag });

            // The target id comes first and the source id second.
            AppRuntime.Service.Resolve<SchedulingController>().CreateCopyAssociatedPlan(target.Id, source.Id);

            var copies = RF.Query<AssociatedPlan>().Where(p => p.AssociatedId == target.Id).ToList();
            Assert.Equal(new[] { "O1" + _tag, "O2" + _tag }, copies.Select(p => p.OrderNo).OrderBy(p => p).ToArray());
            // The source still holds both plans, so copying adds rows for the target instead of
            // moving the existing ones.
            Assert.Equal(2, RF.Query<AssociatedPlan>().Where(p => p.AssociatedId == source.Id).ToList().Count);
        }

        /// <summary>
        /// CreateOrder hides the base method with new rather than overriding it. Listing
        /// IInterfaseProductOrder again makes calls through the interface bind to this CreateOrder
        /// instead of the base one.
        /// </summary>
        private class CountingProductOrder : DefaultInterfaseProductOrder, IInterfaseProductOrder
        {
            public int Created;
            public new SapBaseReturn CreateOrder(CreateOrderData data)
            {
                Created++;
                var result = new SapBaseReturn { RES = "Y" };
                // Each call returns a successful result with one detail whose work order number
                // follows the call count: the first call gives WO1, the second WO2.
                result.DETAILS.Add(new DETAILSItem { RES = "Y", WORKORDERNO = "WO" + Created });
                return result;
            }
        }

        [Fact]
        public void Preparing_a_scheduling_of_the_special_b02_item_creates_one_production_order()
        {
            var unit = new Unit { Code = "U" + _tag, Name = "U" + _tag, Precision = 0 };
            RF.Save(unit);
            var item = new Item { Code = "I" + _tag, Name = "I" + _tag, UnitId = unit.Id, Type = ItemType.RawMaterial, MrpPerson = "B02", ExternalCode = "S000001", SpecificationModel = "Greenland 40mm" };
            RF.Save(item);
            var process = NewProcess("");
            var scheduling = NewScheduling("", s => { s.ItemId = item.Id; s.MesProcessId = process.Id; s.Qty = 5; });
            var previous = AppRuntime.Service.Resolve<IInterfaseProductOrder>();
            var orders = new CountingProductOrder();
            AppRuntime.Service.Register<IInterfaseProductOrder>(orders);
            try
            {
                // Moving the bill to NotReleased is the step the test expects to create the
                // production order through the registered IInterfaseProductOrder.
                AppRuntime.Service.Resolve<SchedulingController>().UpdateBillState(new List<double> { scheduling.Id }, BillState.NotReleased);
            }
            finally
            {
                // Restored in finally, so a failing update cannot leave the counting
                // implementation registered for later tests.
                AppRuntime.Service.Register<IInterfaseProductOrder>(previous);
            }

            Assert.Equal(1, orders.Created);
            // WO1 shows the scheduling took its order number from the first and only CreateOrder
            // call.
            Assert.Equal("WO1", RF.GetById<Scheduling>(scheduling.Id).OrderNo);
        }

        [Fact]
        public void A_process_type_rated_energy_is_refused_again_for_the_same_process_and_energy_type_only()
        {
            var first = NewProcess("1");
            var second = NewProcess("2");
            RatedEnergyMaint Energy(Process process) => new RatedEnergyMaint { BusinessType = BusinessTypeEnum.ProcessType, EnergyType = EnergyType.Electricity, ProcessId = process.Id, EnergyQty = 10 };
            RF.Save(Energy(first));
            RF.Save(Energy(second));

            // A second save for the first process with the same energy type is refused with
            // ValidationException. The second process with that same energy type was accepted
            // above.
            Assert.Throws<ValidationException>(() => RF.Save(Energy(first)));
            // The count of one confirms the refused row was not persisted.
            Assert.Equal(1, RF.Query<RatedEnergyMaint>().Where(p => p.ProcessId == first.Id).ToList().Count);
        }
    }
}

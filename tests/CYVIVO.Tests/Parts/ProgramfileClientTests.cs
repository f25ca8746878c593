/*
 * Exercises the program-file server methods. These cover reading the FTP settings from
 * configuration, recording confirmations and downloads of work-order BOM items at a station, and
 * listing an order's BOM items with their confirmation state. Bom saves a work order with one BOM
 * line and wraps its id, together with a station id, in the view model the controller takes.
 * Records reads the StationProgramRecord rows back for a station. Each test derives its station id
 * from the instance tag within its own range, so records from different tests never mix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Configuration;
using CYVIVO.DataPortal;
using CYVIVO.Domain;
using CYVIVO.MES.Programfiles;
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.MES.WorkOrders;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 036 的查阅程序（确认程序、下载程序）调用的服务器方法，经 ProgramfileController
    /// </summary>
    [Collection("DataTests")]
    public class ProgramfileClientTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Incremented on every Bom call so each work order number in an instance is distinct.
        /// </summary>
        private int _count;

        public ProgramfileClientTests()
        {
            PartTables.Migrate(typeof(StationProgramRecord), typeof(WorkOrderBom), typeof(CYVIVO.Items.Item),
                // 保存物料时其他部件的提交处理写入的表
                typeof(CYVIVO.Elec.Core.Electronics.ItemElectronics), typeof(CYVIVO.Elec.Core.Items.PcbItemProperty), typeof(CYVIVO.WMS.Common.ItemStorage), typeof(CYVIVO.WMS.Common.ItemStockData), typeof(CYVIVO.WMS.ItemBatchProgram), typeof(WorkOrder), typeof(CYVIVO.MES.ProductionSchedulings.SchedulingBase));
        }

        private CheckProgramBomViewModel Bom(double stationId)
        {
            // Product id 31 here and item id 41 below are the values the confirm test expects to
            // find copied into each record.
            var wo = new WorkOrder { No = "P" + _tag + (++_count), OrderQty = 1, PlanQty = 1, ProductId = 31 };
            var old = AppRuntime.Principal;
            // The work order is saved under a temporary principal, which the finally block
            // restores even if the save throws.
            AppRuntime.Principal = new DataPortalPrincipal(11, 22, "tester");
            try { RF.Save(wo); }
            finally { AppRuntime.Principal = old; }
            var bom = new WorkOrderBom { WorkOrderId = wo.Id, ItemId = 41 };
            RF.Save(bom);
            return new CheckProgramBomViewModel { BomId = bom.Id, StationId = stationId };
        }

        private List<StationProgramRecord> Records(double stationId)
        {
            return RF.GetAll<StationProgramRecord>().Where(r => r.StationId == stationId).ToList();
        }

        [Fact]
        public void The_ftp_of_the_programs_is_the_servers_ftp_setting()
        {
            var old = AppRuntime.Config;
            // Replaces the app config with an in-memory one holding the three ftp keys. The
            // finally block below restores the old config.
            AppRuntime.Config = new AppConfig(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ftp.path"] = "ftp://127.0.0.1/programs", ["ftp.userName"] = "prog", ["ftp.password"] = "pw",
            }).Build());
            try
            {
                var ftp = AppRuntime.Service.Resolve<ProgramfileController>().GetFtpData();
                Assert.Equal(new[] { "ftp://127.0.0.1/programs", "prog", "pw" }, new[] { ftp.Url, ftp.User, ftp.Password });
            }
            finally { AppRuntime.Config = old; }
        }

        [Fact]
        public void Confirming_programs_records_each_bom_item_at_the_station()
        {
            // The remainder modulo 100000 lies in -99999..99999, so the absolute value plus 1
            // gives 1..100000. The other tests add 100001 and 200001, which places their station
            // ids in 100001..200000 and 200001..300000.
            var stationId = (double)Math.Abs(_tag.GetHashCode() % 100000) + 1;
            AppRuntime.Service.Resolve<ProgramfileController>().ConfirmProgram(new List<CheckProgramBomViewModel> { Bom(stationId), Bom(stationId) });
            var records = Records(stationId);
            Assert.Equal(2, records.Count);
            // Each of the two records must be a Confirm carrying BOM item 41 and work order
            // product 31.
            Assert.All(records, r => Assert.Equal((StationProgramOperationType.Confirm, 41d, 31d), (r.OperationType.Value, r.BomItemId.Value, r.WorkOrderItemId.Value)));
        }

        [Fact]
        public void Downloading_a_program_records_the_download()
        {
            var stationId = (double)Math.Abs(_tag.GetHashCode() % 100000) + 100001;
            AppRuntime.Service.Resolve<ProgramfileController>().DownloadProgram(Bom(stationId));
            Assert.Equal(StationProgramOperationType.Downloaded, Records(stationId).Single().OperationType);
        }

        [Fact]
        public void The_bom_programs_of_an_order_show_what_the_station_confirmed()
        {
            var stationId = (double)Math.Abs(_tag.GetHashCode() % 100000) + 200001;
            var confirmed = Bom(stationId);
            var workOrderId = RF.GetById<WorkOrderBom>(confirmed.BomId).WorkOrderId;
            var unit = new CYVIVO.Items.Unit { Code = "U" + _tag, Name = "个", Precision = 0 };
            RF.Save(unit);
            var item = new CYVIVO.Items.Item { Code = "C" + _tag, Name = "N" + _tag, UnitId = unit.Id, Type = CYVIVO.Items.ItemType.RawMaterial };
            RF.Save(item);
            // Points the confirmed BOM line at a saved item. A second, unconfirmed line with
            // another item is added to the same order below.
            var bom = RF.GetById<WorkOrderBom>(confirmed.BomId);
            bom.ItemId = item.Id;
            RF.Save(bom);
            var item2 = new CYVIVO.Items.Item { Code = "D" + _tag, Name = "M" + _tag, UnitId = unit.Id, Type = CYVIVO.Items.ItemType.RawMaterial };
            RF.Save(item2);
            var other = new WorkOrderBom { WorkOrderId = workOrderId, ItemId = item2.Id };
            RF.Save(other);
            var controller = AppRuntime.Service.Resolve<ProgramfileController>();
            // Only the first BOM line is confirmed at the station.
            controller.ConfirmProgram(new List<CheckProgramBomViewModel> { confirmed });

            // Sorted by BomId. The assertion expects the confirmed line first and the later-saved
            // line second.
            var rows = controller.GetProgramBomByWorkOrderId(stationId, workOrderId, null, null).OrderBy(r => r.BomId).ToList();
            Assert.Equal(new[] { bom.Id, other.Id }, rows.Select(r => r.BomId));
            // The confirmed line is not highlighted. The unconfirmed line shows NotConfirm and is
            // highlighted red.
            Assert.True(rows[0].IsConfirm && rows[0].ConfirmStatus == ConfirmStatus.Confirm && !rows[0].IsHighlightRed);
            Assert.True(!rows[1].IsConfirm && rows[1].ConfirmStatus == ConfirmStatus.NotConfirm && rows[1].IsHighlightRed);
        }
    }
}

/*
 * Checks server methods that the version-2 security report pipeline calls: upload and report on
 * WOSecurityController, barcode ownership, register info lookup, fail records by process, and
 * product DI codes. The first two tests make calls that throw, then check what the method had
 * already changed on the passed record. The remaining tests save rows under random or tagged keys
 * and check that each lookup returns only the matching ones.
 */
using System;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Domain;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Items;
using CYVIVO.Packages;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 030 防伪采集 V2 报工流水线调用的服务端方法
    /// </summary>
    [Collection("DataTests")]
    public class SecurityReportClientTests
    {
        private static WOSecurityController Controller => AppRuntime.Service.Resolve<WOSecurityController>();

        [Fact]
        public void An_upload_the_security_system_refuses_throws_and_leaves_the_record_not_uploaded()
        {
            var data = new WOSecurity { HostCodeStr = "H" + Guid.NewGuid().ToString("N").Substring(0, 10), RequestResult = RequestResult.编制 };
            Assert.ThrowsAny<Exception>(() => Controller.UploadSecurity(data));
            // After the refused upload, the record's RequestResult is None rather than the value
            // it came in with.
            Assert.Equal(RequestResult.None, data.RequestResult);
        }

        [Fact]
        public void A_report_takes_the_chosen_production_date_before_reporting_the_barcode()
        {
            var date = new DateTime(2026, 3, 5);
            var data = new WOSecurity { HostCodeStr = "H" + Guid.NewGuid().ToString("N").Substring(0, 10) };
            // The report fails on an unknown work order, yet the production date is already on the
            // record, so it is assigned before the barcode is reported.
            Assert.ThrowsAny<Exception>(() => Controller.SecurityTaskReport(data, date, data.HostCodeStr, "NO-SUCH-WO", 5, 1, 1, true, 0, null, true, 1, true));
            Assert.Equal(date, data.ProduceDate);
        }

        [Fact]
        public void A_barcode_belongs_to_the_work_order_it_was_made_for()
        {
            PartTables.Migrate(typeof(Barcode));
            var sn = "SN" + Guid.NewGuid().ToString("N").Substring(0, 10);
            RF.Save(new Barcode { Sn = sn, WorkOrderId = 71 });
            var controller = AppRuntime.Service.Resolve<BarcodeController>();
            // The same serial number matches work order 71 only.
            Assert.True(controller.Exists(sn, 71));
            Assert.False(controller.Exists(sn, 72));
        }

        [Fact]
        public void A_register_info_is_found_by_its_id()
        {
            PartTables.Migrate(typeof(RegisterInfo));
            var info = new RegisterInfo { RegisterNo = "R" + Guid.NewGuid().ToString("N").Substring(0, 10), EffectDay = "5年", ProductName = "手机" };
            RF.Save(info);
            Assert.Equal(info.RegisterNo, AppRuntime.Service.Resolve<RegisterInfoController>().GetById(info.Id).RegisterNo);
        }

        [Fact]
        public void The_fail_records_of_a_work_order_at_a_process_leave_out_other_processes()
        {
            PartTables.Migrate(typeof(FailProcessBill), typeof(FailProcessRecord));
            var workOrderId = (double)new Random().Next(1_000_000, 9_000_000);
            var bill = new FailProcessBill { No = "F" + workOrderId, WorkOrderId = workOrderId };
            var atProcess = new FailProcessRecord { ProcessId = 5, FailQty = 1 };
            // Records are added to the bill and saved with it; their ids are read after that save.
            bill.RecordList.Add(atProcess);
            bill.RecordList.Add(new FailProcessRecord { ProcessId = 6, FailQty = 1 });
            RF.Save(bill);
            var found = AppRuntime.Service.Resolve<FailProcessBillController>().GetWoFailProcessRecordByProcessId(workOrderId, 5);
            Assert.Equal(new[] { atProcess.Id }, found.Select(r => r.Id));
        }

        [Fact]
        public void The_di_codes_of_a_product_are_its_package_codes_with_the_udi_item_code()
        {
            PartTables.Migrate(typeof(UdiItem), typeof(UdiItemProduct), typeof(UdiItemPackageRuleDetail));
            var productId = (double)new Random().Next(1_000_000, 9_000_000);
            var udi = new UdiItem { OrgCode = "0697", OrgCodeSeq = "0697" + productId };
            RF.Save(udi);
            var product = new UdiItemProduct { UdiItemId = udi.Id, ProductId = productId };
            RF.Save(product);
            RF.Save(new UdiItemPackageRuleDetail { UdiItemProductId = product.Id, PackageCode = "1" });
            var controller = AppRuntime.Service.Resolve<PackageController>();
            // The DI code is the package code "1" followed by the UDI item's OrgCodeSeq, so "1" +
            // "0697" + productId. A lookup by that code finds a view model, and an unknown code
            // gives null.
            Assert.Equal(new[] { "10697" + productId }, controller.GetProductDIViewModels(productId).Select(d => d.DiCode));
            Assert.NotNull(controller.GetProductDIViewModel(productId, "10697" + productId));
            Assert.Null(controller.GetProductDIViewModel(productId, "none"));
        }
    }
}

/*
 * Configures the detail form for the burn report view model. It authorizes the form against
 * BurnRecord and replaces the default commands with the connection-test command. It then lays out
 * four groups in two columns: a tips/error banner, read-only work order details, the communication
 * endpoints, and the SN scan box. The work order fields are read-only except the register
 * requirement and the file package. In the communication group, only the callback port is locked.
 */
using Newtonsoft.Json;
using CYVIVO.MED.Core;
using CYVIVO.MES.BurnRecords;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Common.Catalogs;
using CYVIVO.Wpf.MES.BurnRecords.Commands;
using System.Net.Sockets;
using System;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    internal class BurnReportViewModelViewConfig : WPFViewConfig<BurnReportViewModel>
    {
        protected override void ConfigDetailsView()
        {
            View.AssignAuthorize(typeof(BurnRecord));
            // Commands are cleared before UseCommands runs, so TestBurnConnectionCommand is the
            // only command added here.
            View.ClearCommands();
            // With two columns, ShowInDetail(0, 2, …) and colSpan: 2 make a field span the full
            // width.
            View.HasDetailColumnsCount(2);
            View.UseCommands(typeof(TestBurnConnectionCommand));

            using (View.OrderProperties())
            {
                // An empty group name keeps the Tips and Error editors in an untitled block above
                // the named groups.
                using (View.DeclareGroup(string.Empty))
                {
                    View.Property(p => p.Tips).UseEditor("TipsEditor").ShowInDetail(0, 2, null, true);
                    View.Property(p => p.Error).UseEditor("ErrorEditor").ShowInDetail(0, 2, null, true);
                }

                using (View.DeclareGroup("工单信息".L10N()))
                {
                    View.Property(p => p.WorkOrder.No).HasLabel("工单号").ShowInDetail().Readonly();

                    View.Property(p => p.ItemCode).HasLabel("物料编码").ShowInDetail().Readonly();

                    View.Property(p => p.ItemName).HasLabel("物料名称").ShowInDetail(colSpan: 2).Readonly();

                    View.Property(p => p.SpecificationModel).HasLabel("规格型号").ShowInDetail().Readonly();

                    View.Property(p => p.SaleArea).HasLabel("销售区域").ShowInDetail().Readonly();

                    View.Property(p => p.Model).HasLabel("型号").ShowInDetail().Readonly();
                    // Unlike its neighbours, this field stays editable and picks its value from
                    // the BurnRecord.CatalogRegisterRequire catalog.
                    View.Property(p => p.RegisterRequire).HasLabel("注册要求").UseCatalogEditor(e => e.CatalogType = BurnRecord.CatalogRegisterRequire)
                        .ShowInDetail();
                    View.Property(p => p.FilePackage).HasLabel("锉套餐").ShowInDetail(colSpan: 2);


                }
                using (View.DeclareGroup("通讯设置".L10N()))
                {
                    View.Property(p => p.MachineIp).HasLabel("烧录机IP").ShowInDetail();

                    View.Property(p => p.MachinePort).HasLabel("烧录机端口").ShowInDetail();

                    View.Property(p => p.CallbackIp).HasLabel("本机IP").ShowInDetail();

                    // The callback port can only be viewed here, while the IP and port of both
                    // ends stay editable.
                    View.Property(p => p.CallbackPort).HasLabel("本机端口").ShowInDetail().Readonly();

                }
                using (View.DeclareGroup("烧录操作".L10N()))
                {
                    // BurnReportCommand locates this editor through the Sn property name to move
                    // keyboard focus into it.
                    View.Property(p => p.Sn).UseEditor("BarcodeEditor").HasLabel("扫描SN").ShowInDetail(0, 2);

                }
            }
        }
    }
}

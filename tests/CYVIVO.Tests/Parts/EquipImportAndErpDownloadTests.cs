/*
 * Drives two features through their real controllers. The import tests build a DataTable in the
 * column order of ImportEquipAccountHandle.ColumnNameList and pass it to
 * ImportController.ProcessImportData. They then read the saved EquipAccount rows or the per-row
 * messages. The ERP tests first store bills at OutsideServer with InvokeHelper.ExecuteSave under
 * the settings from Erp(). They then run a download controller and check its counts and the saved
 * interface rows. Each instance sets AppRuntime.InvOrg to 1, and Dispose restores the value
 * captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Download;
using CYVIVO.ERPInterface.K3.Connection;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 081 的设备台账导入（ImportEquipAccountHandle，经 072 ImportController）：车间、产线按各行自己的使用部门、车间取，
    /// 使用部门或车间没有通过时该行得到提示，同一文件中的父设备先于子设备保存，“否”清除上料机标记；
    /// 084 的 ERP 下载（经外部服务器替身）：两个 WMS 仓库对应同一 ERP 仓库时其他出库照常下载，直接调拨返回保存的结果
    /// </summary>
    [Collection("DataTests")]
    public class EquipImportAndErpDownloadTests : IDisposable
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value left by the
        /// previous test, which Dispose puts back.
        /// </summary>
        private readonly int? _previousInvOrg = AppRuntime.InvOrg;
        /// <summary>
        /// Node increments this twice per call, so each level and enterprise in one test gets its
        /// own suffix.
        /// </summary>
        private int _seq;

        public EquipImportAndErpDownloadTests()
        {
            AppRuntime.InvOrg = 1;
        }

        public void Dispose() => AppRuntime.InvOrg = _previousInvOrg;

        /// <summary>
        /// Returns the same instance after saving, so the id assigned by the save can be read
        /// straight off it.
        /// </summary>
        private static T Saved<T>(T entity) where T : Entity
        {
            RF.Save(entity);
            return entity;
        }

        #region 设备台账导入

        /// <summary>
        /// Returns the cost center name and the transaction code that every imported row carries.
        /// The CostcenterPicking function is reused when TransactionController already has one, and
        /// is saved only otherwise, so repeated runs do not pile up functions.
        /// </summary>
        private (string CostCenter, string Transaction) ImportSetup()
        {
            PartTables.Migrate(typeof(EquipAccount), typeof(Enterprise), typeof(EnterpriseLevel), typeof(CostCenter), typeof(Transaction), typeof(Function));
            var costCenter = Saved(new CostCenter { Code = "CC" + _tag, Name = "成本中心" + _tag, State = State.Enable });
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(OrderType.CostcenterPicking)
                ?? Saved(new Function { Code = OrderType.CostcenterPicking.ToString(), Name = OrderType.CostcenterPicking.ToString() });
            var transaction = Saved(new Transaction { FunctionId = function.Id, Code = "T" + _tag, Name = "T" + _tag, State = State.Enable });
            return (costCenter.Name, transaction.Code);
        }

        /// <summary>
        /// Each node gets its own EnterpriseLevel of the given type in organization 1, and parentId
        /// hangs it under another node through TreePId. Names may repeat between nodes, but codes
        /// never do.
        /// </summary>
        private Enterprise Node(EnterpriseType type, string name, double? parentId = null)
        {
            var level = Saved(new EnterpriseLevel { Name = type + _tag + (++_seq), Type = type, InvOrgId = 1 });
            return Saved(new Enterprise { Code = "E" + _tag + (++_seq), Name = name, LevelId = level.Id, InvOrgId = 1, TreePId = parentId });
        }

        /// <summary>
        /// 按导入模板的列（ColumnNameList 的顺序）导入各行；每行给出设备编码、父设备编码、使用部门、车间、产线与是否上料机
        /// </summary>
        private DataTable Import((string CostCenter, string Transaction) setup, params (string Code, string Parent, string Department, string Shop, string Line, string Feeder)[] rows)
        {
            // Every named header must exist in ColumnNameList; IndexOf would give -1 for a missing
            // one.
            var columns = new ImportEquipAccountHandle().ColumnNameList;
            var table = new DataTable();
            foreach (var name in columns) table.Columns.Add(name, typeof(string));
            foreach (var row in rows)
            {
                // Every cell starts as an empty string, and only the columns below are filled.
                var values = columns.Select(c => "").ToArray();
                values[columns.IndexOf("父设备编码")] = row.Parent;
                values[columns.IndexOf("设备编码")] = row.Code;
                values[columns.IndexOf("设备名称")] = "设备" + row.Code;
                values[columns.IndexOf("使用部门")] = row.Department;
                values[columns.IndexOf("车间")] = row.Shop;
                values[columns.IndexOf("产线")] = row.Line;
                // Warranty date, cost center and transaction are the same for every row, so only
                // the columns under test vary.
                values[columns.IndexOf("保修期")] = "2030-01-01";
                values[columns.IndexOf("成本中心名称")] = setup.CostCenter;
                values[columns.IndexOf("单据小类")] = setup.Transaction;
                values[columns.IndexOf("是否上料机")] = row.Feeder;
                table.Rows.Add(values);
            }
            // Tests read each row's message from the returned table using the same row index as
            // the input.
            return AppRuntime.Service.Resolve<ImportController>().ProcessImportData(table, typeof(ImportEquipAccountHandle));
        }

        /// <summary>
        /// Single fails the test if the code was saved twice or not at all.
        /// </summary>
        private static EquipAccount Account(string code) => RF.Query<EquipAccount>().Where(p => p.Code == code).ToList().Single();

        [Fact]
        public void Workshop_and_line_names_shared_by_two_departments_are_saved_with_each_rows_own_workshop_and_line()
        {
            var setup = ImportSetup();
            // Both departments own a workshop and a line with identical names, so a lookup by name
            // alone is ambiguous. Each row must resolve through its own department and workshop.
            var departA = Node(EnterpriseType.部门, "部门A" + _tag);
            var departB = Node(EnterpriseType.部门, "部门B" + _tag);
            var shopA = Node(EnterpriseType.WorkShop, "车间" + _tag, departA.Id);
            var shopB = Node(EnterpriseType.WorkShop, "车间" + _tag, departB.Id);
            var lineA = Node(EnterpriseType.Line, "一号线" + _tag, shopA.Id);
            var lineB = Node(EnterpriseType.Line, "一号线" + _tag, shopB.Id);

            Import(setup, ("A" + _tag, "", departA.Name, shopA.Name, lineA.Name, ""), ("B" + _tag, "", departB.Name, shopB.Name, lineB.Name, ""));

            var a = Account("A" + _tag);
            var b = Account("B" + _tag);
            Assert.Equal((shopA.Id, lineA.Id), (a.WorkShopId, a.ResourceId));
            Assert.Equal((shopB.Id, lineB.Id), (b.WorkShopId, b.ResourceId));
        }

        [Fact]
        public void A_workshop_without_a_department_and_a_line_without_a_workshop_get_row_messages_and_the_other_rows_are_saved()
        {
            var setup = ImportSetup();
            var depart = Node(EnterpriseType.部门, "部门" + _tag);
            var shop = Node(EnterpriseType.WorkShop, "车间" + _tag, depart.Id);
            var line = Node(EnterpriseType.Line, "一号线" + _tag, shop.Id);

            // Row A has a workshop but no department, and row B has a line but no workshop. Row C
            // is complete and must still be saved with its line.
            var result = Import(setup,
                ("A" + _tag, "", "", shop.Name, "", ""),
                ("B" + _tag, "", depart.Name, "", line.Name, ""),
                ("C" + _tag, "", depart.Name, shop.Name, line.Name, ""));

            // The message names what failed: the workshop for row 0 and the line for row 1. Row 2
            // gets no message.
            Assert.Contains("车间", result.Rows[0][ImportDataHandle.MessageColumnName].ToString());
            Assert.Contains("产线", result.Rows[1][ImportDataHandle.MessageColumnName].ToString());
            Assert.Equal("", result.Rows[2][ImportDataHandle.MessageColumnName].ToString());
            Assert.Equal(line.Id, Account("C" + _tag).ResourceId);
        }

        [Fact]
        public void A_parent_listed_after_its_child_is_saved_first_and_the_child_is_linked_to_it()
        {
            var setup = ImportSetup();
            // The root exists before the import, so the middle device links to a parent that is
            // not in the file.
            var root = Saved(new EquipAccount { Code = "Z" + _tag, Name = "根设备" + _tag });

            // 子设备在前；父设备本身挂在已有的设备下，其父编码排在子设备的父编码之后
            var result = Import(setup, ("A" + _tag, "M" + _tag, "", "", "", ""), ("M" + _tag, root.Code, "", "", "", ""));

            // An empty message on the child row shows it was not rejected, although its parent
            // comes later in the file.
            Assert.Equal("", result.Rows[0][ImportDataHandle.MessageColumnName].ToString());
            var middle = Account("M" + _tag);
            // The chain is checked at both links: M under the root, and A under M.
            Assert.Equal(root.Id, middle.TreePId);
            Assert.Equal(middle.Id, Account("A" + _tag).TreePId);
        }

        [Fact]
        public void Reimporting_a_feeder_account_with_no_in_the_feeder_column_clears_the_flag()
        {
            var setup = ImportSetup();
            // The account starts with IsFeeder true. Reimporting the same code must update it
            // rather than add a second account, which Account's Single would catch.
            Saved(new EquipAccount { Code = "F" + _tag, Name = "上料机" + _tag, IsFeeder = true });

            Import(setup, ("F" + _tag, "", "", "", "", "否"));

            Assert.False(Account("F" + _tag).IsFeeder);
        }

        #endregion

        #region ERP 下载

        /// <summary>
        /// Erp:BaseUrl points at a path under OutsideServer.Url; the other entries are the account
        /// and login values passed to the connection.
        /// </summary>
        private static Dictionary<string, string> Erp() => new Dictionary<string, string>
        {
            ["Erp:BaseUrl"] = OutsideServer.Url + "k3/", ["Erp:AcctID"] = "cyvivo", ["Erp:UserName"] = "wms", ["Erp:Password"] = "wms", ["Erp:Lcid"] = "2052",
        };

        /// <summary>
        /// Migrates the test's interface tables plus the download job and log tables, then
        /// initializes the ERP module, all before any download call.
        /// </summary>
        private static void ErpDownloadTables(params Type[] infs)
        {
            PartTables.Migrate(infs.Concat(new[] { typeof(DownloadJobTime), typeof(DownloadJobTimeDetail), typeof(DownloadJobLog), typeof(ErpInterfaceLog) }).ToArray());
            new CYVIVO.ERPInterface.K3.Common.Module().Initialize(null);
        }

        [Fact]
        public void Other_outbound_bills_download_when_two_wms_warehouses_map_to_one_erp_warehouse()
        {
            // Both WMS warehouses get an ErpWarehouse row with the same ERP code, so that one ERP
            // code maps to two WMS warehouses.
            ErpDownloadTables(typeof(ErpOtherOutSOInf), typeof(Warehouse), typeof(CYVIVO.WMS.Common.WareHouseExt), typeof(ErpWarehouse));
            var erpCode = "K" + _tag;
            foreach (var wh in new[] { "W1" + _tag, "W2" + _tag })
            {
                Saved(new Warehouse { Code = wh, Name = wh });
                Saved(new ErpWarehouse { Code = erpCode, Name = erpCode, WarehouseCode = wh, State = State.Enable });
            }
            var billNo = "QTCK" + _tag;

            // The bill is stored and then downloaded inside the same WithSettings block, so both
            // calls run with the settings from Erp().
            OutsideServer.WithSettings(Erp(), () =>
            {
                InvokeHelper.ExecuteSave("STK_OutStockApply", JsonConvert.SerializeObject(new
                {
                    Model = new { FBillNo = billNo, FEntity = new[] { new { FSTOCKID = new { FNumber = erpCode }, FMATERIALID = new { FNumber = "M" + _tag }, FQty = 2 } } },
                }));
                var result = AppRuntime.Service.Resolve<DbShippingOrderController>().DownloadOtherOutSOInf(true, billNo);

                // One bill saved and no failure, despite the ERP warehouse mapping to two WMS
                // warehouses.
                Assert.Equal((1, 0), (result.SuccessCount, result.FailCount));
            });
            var inf = RF.Query<ErpOtherOutSOInf>().Where(p => p.No == billNo).ToList().Single();
            // Either warehouse is accepted; the test only requires that one of the two mapped
            // codes is recorded.
            Assert.Contains(inf.WmsWhCode, new[] { "W1" + _tag, "W2" + _tag });
        }

        [Fact]
        public void A_direct_transfer_download_returns_the_counts_of_the_lines_it_saved()
        {
            ErpDownloadTables(typeof(ErpTransDirectInf));
            var billNo = "ZJDB" + _tag;

            OutsideServer.WithSettings(Erp(), () =>
            {
                InvokeHelper.ExecuteSave("STK_TransferDirect", JsonConvert.SerializeObject(new
                {
                    Model = new { FBillNo = billNo, FDocumentStatus = "B", FBillEntry = new[] { new { FMATERIALID = new { FNumber = "M" + _tag }, FQty = 3 } } },
                }));
                var result = AppRuntime.Service.Resolve<DbTransController>().DownloadTransDirectInf();

                // The counts must match the one line of this bill, and after the block the table
                // must hold exactly one row with its number.
                Assert.Equal((1, 0), (result.SuccessCount, result.FailCount));
            });
            Assert.Single(RF.Query<ErpTransDirectInf>().Where(p => p.No == billNo).ToList());
        }

        #endregion
    }
}

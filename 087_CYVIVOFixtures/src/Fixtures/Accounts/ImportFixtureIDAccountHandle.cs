/*
 * Imports fixture accounts from spreadsheet rows with four columns: fixture ID, fixture encode
 * code, warehouse code and storage location code. CreaetColumnValid registers one validator per
 * column, and the encode, warehouse and location validators look each code up through
 * FixtureAccountController and cache code-to-Id pairs in three dictionaries.
 * ProcessBusinessDataHandle then groups the rows, rejects IDs repeated in the file or already in
 * the database, and reads Ids back from those caches, so validation has to run on the same
 * instance before processing. Each account is saved in its own transaction, and errors are written
 * onto the rows that caused them; Dispose empties the caches.
 */
using CYVIVO.Common;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using CYVIVO.Core.FixtureAccounts;

namespace CYVIVO.Fixtures.Fixtures.Accounts
{
    [Service(FallbackType = typeof(ImportFixtureIDAccountHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ImportFixtureIDAccountHandle : IBusinessImport
    {
        #region 属性
        /// <summary>
        /// 列描述
        /// </summary>
        public List<string> ColumnNameList { get; set; } = new List<string>()
        {
            "工治具ID", "工治具编码", "仓库编码", "库位编码"
        };
        #endregion

        #region 不为空校验
        private const string EMPTY_FORMAT = "{0}为空";
        //校验输入项是否为必填项
        public bool ValidRequire(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            // A null value, or one whose text is empty, fails by throwing a ValidationException
            // rather than by returning false with a message; any other value passes.
            if (obj == null || obj.ToString().IsNullOrEmpty())
            {
                throw new ValidationException(EMPTY_FORMAT.L10nFormat("obj"));
            }
            return true;
        }

        /// <summary>
        /// 模版列的索引
        /// </summary>
        /// <returns></returns>
        private int ColIndex(string columnName)
        {
            // The column name's position in ColumnNameList is used as the DataRow column index, so
            // the list order must match the template column order; a name not in the list gives
            // -1.
            return this.ColumnNameList.IndexOf(columnName);
        }

        #endregion

        #region 业务校验定义
        /// <summary>
        /// 校验配置
        /// </summary>

        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }


        /// <summary>
        /// Caches encode code to encode Id; ValidFixtureEncode fills it and GetFixtureEnCode reads
        /// it during processing.
        /// </summary>
        Dictionary<string, double> FixtureEncodeDic = new Dictionary<string, double>();

        /// <summary>
        /// Caches warehouse code to warehouse Id; ValidWarehouse fills it and GetWarehouseCode
        /// reads it.
        /// </summary>
        Dictionary<string, double> WarehouseDic = new Dictionary<string, double>();

        /// <summary>
        /// Caches storage location code to location Id; ValidStorageLocation fills it and
        /// GetStorageLocationCode reads it.
        /// </summary>
        Dictionary<string, double> StorageLocationDic = new Dictionary<string, double>();

        private bool ValidFixtureEncode(object obj, out string messageTip, DataRow row)
        {
            bool IsTrue = true;
            messageTip = string.Empty;

            if (Convert.ToString(obj) == "")
            {
                messageTip = "工治具编码不可为空".L10N();
                IsTrue = false;
            }

            if (FixtureEncodeDic == null)
            {
                FixtureEncodeDic = new Dictionary<string, double>();
            }
            // A code already cached passes without a query, so each found code hits the database
            // once per instance until Dispose; a code that is not found is never cached and is
            // queried again on every row that uses it.
            if (!FixtureEncodeDic.ContainsKey(obj.ToString()))
            {
                var FixtureEncode = AppRuntime.Service.Resolve<FixtureAccountController>().GetFixtureEncodeFromCode(obj.ToString());
                if (FixtureEncode is not null)
                {
                    FixtureEncodeDic.Add(obj.ToString(), FixtureEncode.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    IsTrue = false;
                }
            }
            return IsTrue;
        }

        private bool ValidWarehouse(object obj, out string messageTip, DataRow row)
        {
            bool IsTrue = true;
            messageTip = string.Empty;

            if (Convert.ToString(obj) == "")
            {
                messageTip = "仓库编码不可为空".L10N();
                IsTrue = false;
            }

            if (WarehouseDic == null)
            {
                WarehouseDic = new Dictionary<string, double>();
            }
            // Same cache-then-query pattern as ValidFixtureEncode, keyed by the warehouse code
            // text.
            if (!WarehouseDic.ContainsKey(obj.ToString()))
            {
                var Warehouse = AppRuntime.Service.Resolve<FixtureAccountController>().GetWarehouseFromCode(obj.ToString());
                if (Warehouse is not null)
                {
                    WarehouseDic.Add(obj.ToString(), Warehouse.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    IsTrue = false;
                }
            }
            return IsTrue;
        }

        private bool ValidStorageLocation(object obj, out string messageTip, DataRow row)
        {
            bool IsTrue = true;
            messageTip = string.Empty;

            if (Convert.ToString(obj) == "")
            {
                messageTip = "库位编码不可为空".L10N();
                IsTrue = false;
            }

            if (StorageLocationDic == null)
            {
                StorageLocationDic = new Dictionary<string, double>();
            }
            if (!StorageLocationDic.ContainsKey(obj.ToString()))
            {
                var StorageLocation = AppRuntime.Service.Resolve<FixtureAccountController>().GetStorageLocationFromCode(obj.ToString());
                if (StorageLocation is not null)
                {
                    StorageLocationDic.Add(obj.ToString(), StorageLocation.Id);
                }
                else
                {
                    messageTip = "不存在于系统".L10N();
                    IsTrue = false;
                }
            }
            return IsTrue;
        }

        /// <summary>
        /// 创建校验逻辑
        /// </summary>
        /// <returns></returns>
        public IBusinessImport CreaetColumnValid()
        {
            // Rebuilds the map on every call, keyed by the same names as ColumnNameList; returning
            // this lets the caller use the configured handler directly.
            ColumnValidList = new Dictionary<string, ValidColumn>();
            ColumnValidList.Add("工治具ID", new ValidColumn(ImportDataType.String, true, ValidRequire, true));
            ColumnValidList.Add("工治具编码", new ValidColumn(ImportDataType.String, true, ValidFixtureEncode, true));
            ColumnValidList.Add("仓库编码", new ValidColumn(ImportDataType.String, true, ValidWarehouse, true));
            ColumnValidList.Add("库位编码", new ValidColumn(ImportDataType.String, true, ValidStorageLocation, true));
            return this;
        }
        #endregion

        #region 处理导入数据到系统对应的模型

        public void Dispose()
        {
            // Clears the three code caches, so a later import on this instance queries codes again
            // instead of reusing Ids from earlier rows.
            FixtureEncodeDic.Clear();
            WarehouseDic.Clear();
            StorageLocationDic.Clear();
        }

        private double GetFixtureEnCode(string key)
        {
            // Returns 0 for a code that is not in the cache, which happens when validation did not
            // run on it or the lookup found no encode.
            if (FixtureEncodeDic.ContainsKey(key))
                return FixtureEncodeDic[key];
            else
                return 0;
        }

        private double GetWarehouseCode(string key)
        {
            if (WarehouseDic.ContainsKey(key))
                return WarehouseDic[key];
            else
                return 0;
        }

        private double GetStorageLocationCode(string key)
        {
            if (StorageLocationDic.ContainsKey(key))
                return StorageLocationDic[key];
            else
                return 0;
        }

        /// <summary>
        /// 导入数据处理实现接口
        /// 把数据转换为系统的模型，保存到数据库
        /// </summary>
        /// <param name="drs">从导入文件中解析的数据</param>
        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // Rows that agree on all four columns fall into one group and yield one account. For
            // example, two rows A1/E1/W1/L1 become one group, while a further row A1/E2/W1/L1
            // forms a second group with the same ID, which the duplicate check below rejects.
            var groups = drs.
                GroupBy(g => new
                {
                    Code = g.Field<string>(ColIndex("工治具ID")),
                    FixtureEnCode = g.Field<string>(ColIndex("工治具编码")),
                    WarehouseCode = g.Field<string>(ColIndex("仓库编码")),
                    StorageLocationCode = g.Field<string>(ColIndex("库位编码")),
                }).
                Select(inst => new
                {
                    inst.Key.Code,
                    inst.Key.FixtureEnCode,
                    inst.Key.WarehouseCode,
                    inst.Key.StorageLocationCode,
                    DetailInfo = inst,
                });

            var controller = AppRuntime.Service.Resolve<FixtureAccountController>();
            // Holds the IDs already handled in this import, so a second group carrying the same
            // fixture ID can be rejected.
            Dictionary<string, string> CodeList = new Dictionary<string, string>();


            // Counter shown in error messages. It starts at 2 and advances only after a group
            // passes both ID checks and its account is built.
            var i = 2;
            foreach (var group in groups)
            {
                try
                {
                    if (CodeList.ContainsKey(group.Code))
                    {
                        throw new ValidationException("导入失败，第" + i + "行【工治具ID：" + group.Code  + "】重复".L10nFormat());
                    }
                    CodeList.Add(group.Code, group.Code);

                    // An ID that already has an account in the database is rejected rather than
                    // updated.
                    var FixtureAccount = controller.GetFixtureAccount(group.Code);
                    if (FixtureAccount is not null)
                    {
                        throw new ValidationException("导入失败，第" + i + "行【工治具ID：" + group.Code + "】在系统中已存在".L10nFormat());
                    }

                    var FixtureEnCode = GetFixtureEnCode(group.FixtureEnCode);
                    var WarehouseCode = GetWarehouseCode(group.WarehouseCode);
                    var StorageLocationCode = GetStorageLocationCode(group.StorageLocationCode);

                    // A new account gets a fresh Id, quantity 1, quality state Pass, account state
                    // NotInstock and Proprietorship.Right. It also gets one stock line in the
                    // imported warehouse and location holding 1 in total, 1 pass, 0 NG and 0
                    // scrap.
                    FixtureAccount FixtureAccount1 = new FixtureAccount();
                    FixtureAccount1.GenerateId();
                    FixtureAccount1.Code = group.Code;
                    FixtureAccount1.TotalQty = 1;
                    FixtureAccount1.Proprietorship = CYVIVO.Equipments.Enums.Proprietorship.Right;
                    FixtureAccount1.FixtureEncodeId = FixtureEnCode;
                    FixtureAccount1.QualityState = CYVIVO.Fixtures.FixtureQualityState.Pass;
                    FixtureAccount1.AccountState = CYVIVO.Fixtures.FixtureAccountState.NotInstock;
                    FixtureAccountStock FixtureAccountStock = new FixtureAccountStock();
                    FixtureAccountStock.FixtureWarehouseId = WarehouseCode;
                    FixtureAccountStock.FixtureStorageLocationId = StorageLocationCode;
                    FixtureAccountStock.TotalQty = 1;
                    FixtureAccountStock.PassQty = 1;
                    FixtureAccountStock.NgQty = 0;
                    FixtureAccountStock.ScrapQty = 0;
                    FixtureAccount1.StockList.Add(FixtureAccountStock);


                    i++;

                    // Each group commits in its own transaction on the master connection, so a
                    // failure in one group leaves accounts saved by earlier groups in place.
                    using (var scope = DbAccesserFactory.TransactionScope("master"))
                    {
                        RepositoryFactory.Save(FixtureAccount1);
                        scope.Complete();
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception's message is used when there is one. It is appended to
                    // the message column of every row in the failing group, and the loop then
                    // moves on to the next group.
                    var message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    group.DetailInfo.ToList().BatchAppendText(ImportDataHandle.MessageColumnName, message);
                }
            }
        }

        #endregion
    }
}

/*
 * Validates route records read from a spreadsheet DataTable and imports them; each record has a
 * code, start and end warehouse, start and end address, a docking station and a remark.
 * CreaetColumnValid registers one validator per column. Each validator always returns true and
 * reports problems by appending a semicolon-terminated message to the row's message column. During
 * one import the validators share state: the codes already seen, and a cache from warehouse code
 * to id that the address and station checks read. ProcessBusinessDataHandle then saves all rows as
 * enabled Route entities in a single transaction, but only when no row carries a message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Core.Common.Utils;
using CYVIVO.Common.ImportHelper;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.Packages;
using CYVIVO.Inventory;
using CYVIVO.Domain;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using Newtonsoft.Json;

namespace CYVIVO.WCS.Devices.ImportHandles
{

    /// <summary>
    /// 路径档案 导入
    /// </summary>
    [Service(FallbackType = typeof(RouteImportHandle), ServiceLifeStyle = ServiceLifeStyle.PerLifetimeScope)]
    public class RouteImportHandle : IDisposable, IBusinessImport
    {

        /// <summary>
        /// Column positions in each DataRow. They follow the order of ColumnNameList and are used
        /// both by the validators (dr[1] to dr[4]) and by the Field reads when saving.
        /// </summary>
        public const int _codeNo = 0; //编码
        public const int _srcWh = 1; //起始仓库
        public const int _srcAddr = 2; //起始地址
        public const int _desWh = 3; // 终点仓库
        public const int _desAddr = 4; //终点地址
        public const int _station = 5;//接驳站台
        public const int _remark = 6;//备注


        /// <summary>
        /// Maps each header name to its validator. It is filled by CreaetColumnValid, and its keys
        /// are the entries of ColumnNameList.
        /// </summary>
        public Dictionary<string, ValidColumn> ColumnValidList { get; set; }
        public List<string> ColumnNameList { get; set; } = new List<string>() { "路径编码", "起始仓库", "起始地址"
            ,"终点仓库","终点地址","接驳站台","备注"};
        /// <summary>
        /// Route codes already met earlier in the current import, used to flag a code that repeats
        /// within the file.
        /// </summary>
        private readonly List<string> _Codes = new List<string>();

        /// <summary>
        /// Cache from warehouse code to id, filled only by successful lookups in the two warehouse
        /// validators. The address and station validators read ids from it and pass 0 as the
        /// fallback when the code is absent.
        /// </summary>
        private Dictionary<string, double> dicWarehouse = new Dictionary<string, double>();
        private readonly List<string> StationCodes = new List<string>();
        public IBusinessImport CreaetColumnValid()
        {
            ColumnValidList = new Dictionary<string, ValidColumn>();
            // The second argument is true for the five route columns and false for the station and
            // remark columns. The remark column gets no validation delegate.
            ColumnValidList.Add(ColumnNameList[0], new ValidColumn(ImportDataType.String, true, new Validation(VaildCode), true));
            ColumnValidList.Add(ColumnNameList[1], new ValidColumn(ImportDataType.String, true, new Validation(VaildWarehouse), true));
            ColumnValidList.Add(ColumnNameList[2], new ValidColumn(ImportDataType.String, true, new Validation(ValidAddr), true));
            ColumnValidList.Add(ColumnNameList[3], new ValidColumn(ImportDataType.String, true, new Validation(VaildWarehouseDes), true));
            ColumnValidList.Add(ColumnNameList[4], new ValidColumn(ImportDataType.String, true, new Validation(ValidAddrDes), true));
            ColumnValidList.Add(ColumnNameList[5], new ValidColumn(ImportDataType.String, false, new Validation(ValidStation), true));
            ColumnValidList.Add(ColumnNameList[6], new ValidColumn(ImportDataType.String, false, true));
            return this;
        }

        public void Dispose()
        {
            // Clears the caches built during the import; dicWarehouse is also released by setting
            // it to null.
            if (dicWarehouse != null)
            {
                dicWarehouse.Clear();
                dicWarehouse = null;
            }
            if (_Codes != null)
                _Codes.Clear();
            if (StationCodes != null)
                StationCodes.Clear();
        }

        private bool VaildCode(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var Code = obj.ToString();
            // The code is recorded before the database lookup. So the first occurrence is checked
            // against existing routes, and every later row with the same code gets the duplicate
            // message.
            if (_Codes.Contains(Code))
            {
                messageTip = "编码已存在;".L10N();
                this.AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                _Codes.Add(Code);
                var routeway = AppRuntime.Service.Resolve<RouteController>().GetRouteByCode(Code);
                if (routeway != null)
                {
                    messageTip = "编码已存在;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }

            }

            // Always returns true: whether the row is accepted is decided later from the message
            // column, not from this return value.
            return true;
        }

        #region 起始仓库
        private bool VaildWarehouse(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var val = obj.ToString();

            // Rejects a route whose start and end warehouses match and whose start and end
            // addresses also match, for example WH1/A01 to WH1/A01. In that case the start
            // warehouse is neither looked up nor cached, so the start address check for this row
            // uses id 0.
            if (Equals(dr[1], dr[3]) && Equals(dr[2], dr[4]))
            {
                messageTip = "同一仓库，起始地址跟终点地址不能一样;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                // Only codes not seen before reach the database. A code that is not found is not
                // cached, so each row that uses it repeats the lookup and gets its own message.
                if (!dicWarehouse.ContainsKey(val))
                {
                    var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode(val);
                    if (warehouse != null)
                    {
                        dicWarehouse.Add(val, warehouse.Id);
                    }
                    else
                    {
                        messageTip = "起始仓库不存在或已禁用;".L10N();
                        AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                    }
                }
            }
            return true;
        }
        #endregion

        #region 终点仓库
        private bool VaildWarehouseDes(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var val = obj.ToString();
            // Uses the same dictionary as the start warehouse, so a code already resolved as a
            // start warehouse is not looked up again.
            if (!dicWarehouse.ContainsKey(val))
            {
                var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode(val);
                if (warehouse != null)
                {
                    dicWarehouse.Add(val, warehouse.Id);
                }
                else
                {
                    messageTip = "终点仓库不存在或已禁用;".L10N();
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
                }
            }
            return true;
        }
        #endregion

        #region 地址
        private bool ValidAddr(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var val = obj.ToString();

            // The id comes from the cache entry for this row's start warehouse code. If that code
            // has not been cached, 0 is passed to CheckAddr.
            var whId = dicWarehouse.GetValue<double>(dr[1].ToString(), 0d);
            if (!CheckAddr(val, whId))
            {
                messageTip = "起始地址在巷道和站台都不存在，或不在起始仓库;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                // 节点不能兼做下一个巷道的起始点
                try
                {
                    // WcsAddressController signals a rejected address by throwing, and the
                    // exception message is written to the row.
                    AppRuntime.Service.Resolve<WcsAddressController>().CheckAddr(val);
                }
                catch (Exception ex)
                {
                    messageTip = ex.Message;
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip); ;
                }
            }
            return true;
        }

        private bool ValidAddrDes(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var val = obj.ToString();
            // Same steps as ValidAddr, but against the destination warehouse column.
            var whId = dicWarehouse.GetValue<double>(dr[3].ToString(), 0d);
            if (!CheckAddr(val, whId))
            {
                messageTip = "终点地址在巷道和站台都不存在，或不在终点仓库;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                // 节点不能兼做下一个巷道的起始点
                try
                {
                    AppRuntime.Service.Resolve<WcsAddressController>().CheckAddr(val);
                }
                catch (Exception ex)
                {
                    messageTip = ex.Message;
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip); ;
                }
            }
            return true;
        }
        bool CheckAddr(string addr, double whId)
        {
            // An address is accepted if, in the given warehouse, it names a routeway, else a
            // station, else a station group. These are tried in that order, and the first match
            // ends the search.
            var routeWay = AppRuntime.Service.Resolve<WarehouseController>().GetRouteway(whId, addr);
            if (routeWay == null)
            {
                var station = AppRuntime.Service.Resolve<StationController>().GetStationByCode(whId, addr);
                if (station == null)
                {
                    var stationGroup = AppRuntime.Service.Resolve<StationController>().GetStationGroupByCode(addr, whId);
                    if (stationGroup == null)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
            else
            {
                return true;
            }
        }
        #endregion


        #region 接驳站台
        /// <summary>
        /// 接驳站台
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool ValidStation(object obj, out string messageTip, DataRow dr)
        {
            messageTip = string.Empty;
            var val = obj.ToString();
            // The docking station must be a station of the destination warehouse. Unlike in
            // CheckAddr, routeways and station groups are not accepted here.
            var whId = dicWarehouse.GetValue<double>(dr[3].ToString(), 0d);
            var station = AppRuntime.Service.Resolve<StationController>().GetStationByCode(whId, val);

            if (station == null)
            {
                messageTip = "接驳站台不存在或不在终点仓库;".L10N();
                AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip);
            }
            else
            {
                // 节点不能兼做下一个巷道的起始点
                try
                {
                    AppRuntime.Service.Resolve<WcsAddressController>().CheckAddr(val);
                }
                catch (Exception ex)
                {
                    messageTip = ex.Message;
                    AppendErrorMsg(dr, ImportDataHandle.MessageColumnName, messageTip); ;
                }
            }
            return true;
        }
        #endregion

        public void ProcessBusinessDataHandle(DataRow[] drs)
        {
            // An empty batch saves nothing. The whole batch is also skipped if any row has a
            // message, so one bad row out of ten keeps all ten from being saved.
            if (drs.Length == 0) return;
            if (drs.Any(p => !string.IsNullOrEmpty(p[ImportDataHandle.MessageColumnName].ToString()))) return;


            // Fields are read by the column index constants. Select is lazy, so the rows are
            // projected while the loop below runs inside the transaction.
            var emps = drs.Select(g => new
            {
                Code = g.Field<string>(_codeNo),
                SrcWhCode = g.Field<string>(_srcWh),
                SrcAdd = g.Field<string>(_srcAddr),
                DesWhCode = g.Field<string>(_desWh),
                DesAdd = g.Field<string>(_desAddr),
                Docks = g.Field<string>(_station),
                Remark = g.Field<string>(_remark),
                Row = g
            });

            using (var tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                var routes = new EntityList<Route>();
                foreach (var emp in emps)
                {
                    var entity = new Route()
                    {
                        Code = emp.Code,
                        SrcWhCode = emp.SrcWhCode,
                        SrcAdd = emp.SrcAdd,
                        DesAdd = emp.DesAdd,
                        DesWhCode = emp.DesWhCode,
                        Docks = emp.Docks,
                        Remark = emp.Remark,
                        State = State.Enabled,
                    };
                    routes.Add(entity);

                }
                // All routes are saved in one call within the transaction, and every new route
                // starts as Enabled.
                RepositoryFactory.Save(routes);
                tran.Complete();
            }
        }
        public virtual int ColIndex(string columnName)
        {
            // List.IndexOf returns -1 for a name that is not in ColumnNameList.
            return ColumnNameList.IndexOf(columnName);
        }
        public virtual void AppendErrorMsg(DataRow row, string columnName, string errorMsg)
        {
            // Messages accumulate by string concatenation, so one cell can read 编码已存在; followed by
            // 起始仓库不存在或已禁用;.
            row[columnName] += errorMsg;
        }
    }
}

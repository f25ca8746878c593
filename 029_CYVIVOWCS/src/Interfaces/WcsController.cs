/*
 * Receives notifications from WCS and answers equipment queries through the API. Each notify
 * method logs the raw request as JSON, checks the required fields and resolves a domain controller
 * from the runtime container. It then runs the update inside a "WMS" transaction scope, which is
 * completed only after the call returns. Failures go through ThrowExcepiton, which logs them and
 * rethrows them as ValidationException: validation messages pass through, and other errors are
 * replaced with a generic message. NotifyCellException instead records its outcome in a
 * CellExceptionLog that is saved in a finally block, and the query methods read equipment and
 * warehouse data from DeviceReportController.
 */
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WCS.Devices;
using CYVIVO.WCS.Exceptions;
using CYVIVO.WCS.ProcessInstructs;
using CYVIVO.WCS.Statistics;

using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.Interfaces
{
    /// <summary>
    /// WCS与WMS交互Api
    /// </summary>
    public class WcsController : DomainController
    {
        /// <summary>
        /// Shared message for a null request body, localized through L10N at each use.
        /// </summary>
        private const string SubmintDataNotNullMsg = "提交数据不能为空"; 
        /// <summary>
        /// WCS->WMS
        /// 通知垛条码、下发新指令命令
        /// </summary>
        /// <param name="data">请求WMS条码号数据</param>
        [ApiService("WCS通知WMS条码号，并请求 WMS 下发新指令命令")]
        public virtual void NotifyBarcodeReqNewInstruct([ApiParameter("请求WMS条码号数据")] datas.BarcodeReqNewInstruct data)
        {

            // The whole request is serialized into the log line with the barcode as prefix, so the
            // call is traced even when a later check rejects it.
            AppRuntime.Logger.Info($"{data.Barcode},WCS->WMS,NotifyBarcodeReqNewInstruct通知WMS条码号，并请求 WMS 下发新指令命令:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");
            try
            {
                var processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
                #region 校验数据
                // The checks run in this order: barcode, device address, warehouse code, then
                // warehouse lookup. The caller sees the first one that fails, because each throws
                // a ValidationException that ThrowExcepiton passes through with its text.
                if (data.Barcode.IsNullOrEmpty()) throw new ValidationException("垛号不能为空".L10N());
                //7-8修改：设备所在地址Addr不能为空
                if (data.Addr.IsNullOrEmpty()) throw new ValidationException("设备所在地址不能为空".L10N());
                if (data.WarehouseCode.IsNullOrEmpty()) throw new ValidationException("仓库不能为空".L10N());
                // The code must resolve to an existing warehouse, because CreateInstruct receives
                // the warehouse Id, not the code.
                var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode(data.WarehouseCode);
                if (warehouse == null)
                {
                    throw new ValidationException("仓库[{0}]不存在或不可用".L10nFormat(data.WarehouseCode));
                }
                #endregion
                // Complete is reached only when CreateInstruct returns, so a throwing call leaves
                // the scope uncompleted and its exception goes on to the catch below.
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    //创建指令输送
                    processInstructController.CreateInstruct(warehouse.Id, data.Barcode, data.Addr);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                // Both failed checks and errors from instruction creation end here and are
                // rethrown as ValidationException, with the barcode in the logged prefix.
                ThrowExcepiton(ex, $"{data.Barcode},WCS->WMS,NotifyBarcodeReqNewInstruct请求失败:");
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 通知垛重量尺寸、下发新指令命令
        /// </summary>
        /// <param name="data">请求WMS重量尺寸数据</param>
        [ApiService("WCS通知WMS重量尺寸命令，并请求 WMS 下发新指令命令")]
        public virtual void NotifyWeightSizeReqNewInstruct([ApiParameter("请求WMS重量尺寸数据")] datas.WeightSizeReqNewInstruct data)
        {
            AppRuntime.Logger.Info($"{data.Barcode},WCS->WMS,NotifyWeightSizeReqNewInstruct通知WMS重量尺寸命令，并请求 WMS 下发新指令命令{Newtonsoft.Json.JsonConvert.SerializeObject(data)}:");
            // The controller is resolved before the try, so a failure to resolve it is not
            // translated by ThrowExcepiton.
            var processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            try
            {
                #region 校验数据
                if (data.Barcode.IsNullOrEmpty()) throw new ValidationException("垛号不能为空".L10N());
                //7-8修改：设备所在地址Addr不能为空
                if (data.Addr.IsNullOrEmpty()) throw new ValidationException("设备所在地址不能为空".L10N());
                if (data.WarehouseCode.IsNullOrEmpty()) throw new ValidationException("仓库不能为空".L10N());
                var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode(data.WarehouseCode);
                if (warehouse == null)
                {
                    throw new ValidationException("仓库[{0}]不存在或不可用".L10nFormat(data.WarehouseCode));
                }
                #endregion
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // Weight and the three dimensions are copied into InstructRequestData, so the
                    // CreateInstruct overload gets the measurements together with the barcode and
                    // device address.
                    InstructRequestData instructRequestData = new InstructRequestData()
                    {
                        Weight = data.Weight,
                        Length = data.Length,
                        Width = data.Width,
                        Height = data.Height,
                    };
                    //创建指令输送
                    processInstructController.CreateInstruct(warehouse.Id, data.Barcode, data.Addr, instructRequestData);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                // Rethrown through ThrowExcepiton in the same way as the barcode notification.
                ThrowExcepiton(ex, $"{data.Barcode},WCS->WMS,NotifyWeightSizeReqNewInstruct请求失败:");
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 通知指令完成命令
        /// </summary>
        /// <param name="data">WMS指令完成数据</param>
        [ApiService("WCS通知WMS指令完成命令")]
        public virtual void NotifyInstructFinish([ApiParameter("WMS指令完成数据")] datas.InstructFinish data)
        {
            AppRuntime.Logger.Info($"{data.Barcode},WCS->WMS,NotifyInstructFinish通知WMS指令完成命令:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");
            var processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            try
            {
                #region 校验数据
                if (data.Barcode.IsNullOrEmpty()) throw new ValidationException("垛号不能为空".L10N());
                // Unlike the two request methods, this one requires the destination address the
                // pallet reached, not the device address.
                if (data.Dest_Addr.IsNullOrEmpty()) throw new ValidationException("垛到达的目的地址不能为空".L10N());
                if (data.WarehouseCode.IsNullOrEmpty()) throw new ValidationException("仓库不能为空".L10N());
                var warehouse = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseByCode(data.WarehouseCode);
                if (warehouse == null)
                {
                    throw new ValidationException("仓库[{0}]不存在或不可用".L10nFormat(data.WarehouseCode));
                }
                #endregion
                // FinishInstruct gets the warehouse Id, the barcode and the destination address,
                // and the scope is completed only after it returns.
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    //完成指令
                    processInstructController.FinishInstruct(warehouse.Id, data.Barcode, data.Dest_Addr);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"{data.Barcode},WCS->WMS,NotifyInstructFinish请求失败:");
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 通知指令取消命令
        /// </summary>
        /// <param name="data">WMS指令取消数据</param>
        [ApiService("WCS通知WMS指令取消命令")]
        public virtual void NotifyCancelInstructResult([ApiParameter("WMS指令取消数据")] datas.CancelInstructResult data)
        {
            // No barcode prefix is logged, because this request carries lists of successful and
            // unsuccessful barcodes rather than one barcode.
            AppRuntime.Logger.Info($"WCS->WMS,NotifyCancelInstructResult通知WMS指令取消命令:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");
            var processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            try
            {
                // The null check comes after the log line, which serializes data as a whole and
                // reads none of its members.
                if (data == null)
                {
                    throw new ValidationException(SubmintDataNotNullMsg.L10N());
                }

                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The original command content and both barcode lists are passed on as they
                    // are; this method applies no further checks to the lists.
                    processInstructController.CancelWmsInstructData(data.RequestCommandContent, data.SuccessfulPackageBarcodes, data.UnsuccessfulPackageBarcodes);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"WCS->WMS,NotifyCancelInstructResult请求失败:");
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 通知释放仓位命令
        /// </summary>
        /// <param name="data">WMS释放仓位数据</param>
        [ApiService("WCS通知WMS释放仓位命令")]
        public virtual void NotifyFreeCell([ApiParameter("WMS释放仓位数据")] datas.FreeCell data)
        {
            AppRuntime.Logger.Info($"{data.Barcode},WCS->WMS,NotifyFreeCell通知WMS释放仓位命令:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");
            var processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            try
            {
                if (data == null)
                {
                    throw new ValidationException(SubmintDataNotNullMsg.L10N());
                }
                // An empty Barcode is rejected before any transaction scope is opened.
                if (!data.Barcode.Any())
                {
                    throw new ValidationException("提交的垛码数据不能为空".L10N());
                }
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The first argument is passed as null, so the cells to free are identified by
                    // barcode only.
                    processInstructController.FreeCellDatas(null, data.Barcode);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"{data.Barcode},WCS->WMS,NotifyFreeCell请求失败:");
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 加标记
        /// </summary>
        /// <param name="data">WMS加标记数据</param>
        [ApiService("WCS通知WMS搬运时出入库仓位异常")]
        public virtual void NotifyCellException(datas.CellException data)
        {
            AppRuntime.Logger.Info($"{data.Barcode},WCS->WMS,NotifyCellException通知WMS搬运时出入库仓位异常:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");
            var processInstructController = AppRuntime.Service.Resolve<ExceptionController>();
            // The log record starts as Processing and is set to Processed or Failed before it is
            // saved in finally, so each call leaves one record whatever the outcome.
            CellExceptionLog cellExceptionLog = new CellExceptionLog()
            {
                LPN = data.Barcode,
                ProcessState = ExceptionProcessState.Processing,
                RequestMessage = Newtonsoft.Json.JsonConvert.SerializeObject(data)
            };
            try
            {
                // No transaction scope is opened here, unlike in the other notify methods.
                processInstructController.HandleException(data);
                cellExceptionLog.ProcessState = ExceptionProcessState.Processed;
            }
            catch (Exception ex)
            {
                // GetBaseException walks to the innermost exception, so a ValidationException
                // wrapped by other layers is still recognized.
                var ex2 = ex.GetBaseException();
                cellExceptionLog.ProcessState = ExceptionProcessState.Failed;
                if (ex2 is ValidationException)//验证异常：抛原有的错误信息
                {
                    var message = (ex2 as ValidationException).Message;
                    AppRuntime.Logger.Error($"{data.Barcode}WCS->WMS,NotifyCellException请求失败:{message}");
                    cellExceptionLog.Remarks = message;
                    throw new ValidationException(message);
                }
                else//系统异常：抛请求失败
                {
                    // Messages that are not validation messages are cut to their first 2000
                    // characters before being stored as Remarks; for example, a 2500-character
                    // message keeps characters 0 to 1999.
                    var message = ex.Message.Length > 2000 ? ex.Message.Substring(0, 2000) : ex.Message;
                    cellExceptionLog.Remarks = message;
                    AppRuntime.Logger.Error($"{data.Barcode},WCS->WMS,NotifyCellException请求失败:{message}");
                    // The caller gets only a generic localized message; the details stay in the
                    // log and in the saved record.
                    throw new ValidationException("WMS请求失败，请联系管理员!".L10N());
                }
            }
            finally
            {
                // This also runs after either rethrow, so the Failed state and the remarks are
                // saved even though the request fails.
                RepositoryFactory.Save(cellExceptionLog);
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 通知设备状态改变
        /// </summary>
        /// <param name="data">设备信息</param>
        [ApiService("WCS通知WMS设备状态改变")]
        public virtual void NotifyDeviceInfo([ApiParameter("WCS通知WMS设备状态改变的数据")] datas.DeviceInfo data)
        {
            AppRuntime.Logger.Info($"{data.DeviceCode},WCS->WMS,NotifyDeviceInfo通知WMS设备状态改变:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");

            var processInstructController = AppRuntime.Service.Resolve<EquipAccountController>();
            try
            {
                if (data == null)
                {
                    throw new ValidationException(SubmintDataNotNullMsg.L10N());
                }
                if (string.IsNullOrEmpty(data.DeviceCode))
                {
                    throw new ValidationException("提交的设备编码不能为空".L10N());
                }
                if (string.IsNullOrEmpty(data.WarehouseCode))
                {
                    throw new ValidationException("提交的仓库编码不能为空".L10N());
                }
                if (string.IsNullOrEmpty(data.State))
                {
                    throw new ValidationException("提交的状态不能为空".L10N());
                }
                // The state text is mapped to AccountState: only "0" gives Idle, and any other
                // non-empty value leaves None.
                AccountState state = AccountState.None;
                if (data.State == "0")
                {
                    state = AccountState.Idle;
                }
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The device is updated by its code and warehouse code with the mapped state,
                    // inside the WMS scope.
                    processInstructController.UpdateDeviceStatus(data.DeviceCode, state, data.WarehouseCode);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"{data.DeviceCode},WCS->WMS,NotifyDeviceInfo请求失败:");
            }
        }

        /// <summary>
        /// WCS->WMS
        /// 通知路径状态改变
        /// </summary>
        /// <param name="data">路径状态</param>
        [ApiService("WCS通知WMS路径状态改变")]
        public virtual void NotifyRouteState([ApiParameter("WCS通知WMS路径状态改变的数据")] datas.RouteState data)
        {
            AppRuntime.Logger.Info($"{data.DeviceCode},WCS->WMS,NotifyRouteState通知WMS路径状态改变:{Newtonsoft.Json.JsonConvert.SerializeObject(data)}");
            var processInstructController = AppRuntime.Service.Resolve<RouteDeviceController>();
            try
            {
                if (data == null)
                {
                    throw new ValidationException(SubmintDataNotNullMsg.L10N());
                }
                // RouteIDS must be present and hold at least one entry.
                if (data.RouteIDS == null || data.RouteIDS.Count < 1)
                {
                    throw new ValidationException("提交的路径ID集合不能为空".L10N());
                }
                if (string.IsNullOrEmpty(data.WarehouseCode))
                {
                    throw new ValidationException("提交的仓库编码不能为空".L10N());
                }
                if (string.IsNullOrEmpty(data.State))
                {
                    throw new ValidationException("提交的状态不能为空".L10N());
                }
                // Route IDs arrive as strings and are parsed to double, and entries that fail to
                // parse are skipped. For example, ["12", "x", "7"] gives [12, 7], so the list can
                // end up empty even though the input was not.
                List<double> routeIDsTemp = new List<double>();
                for (int i = 0; i < data.RouteIDS.Count; i++)
                {
                    double temRouteIDs = 0;
                    if (double.TryParse(data.RouteIDS[i], out temRouteIDs))
                    {
                        routeIDsTemp.Add(temRouteIDs);
                    }
                }
                using (var tran = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The state string is passed on unconverted, unlike NotifyDeviceInfo, which
                    // maps it to AccountState.
                    processInstructController.UpdateRouteStatus(data.DeviceCode, data.State, data.WarehouseCode, routeIDsTemp);
                    tran.Complete();
                }
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"{data.DeviceCode},WCS->WMS,NotifyRouteState请求失败:");
            }
        }

        [ApiService("获取立库业务的设备类型")]
        public virtual List<datas.ArsEquipType> GetEquipType()
        {
            AppRuntime.Logger.Info("收到获取设备类型的请求(只返回立库业务的设备业务类型)");
            try
            {

                DeviceReportController deviceReportController = AppRuntime.Service.Resolve<DeviceReportController>();
                // Only equipment types of the automated warehouse business are returned, as the
                // log line above says.
                List<datas.ArsEquipType> arsEquipTypes = deviceReportController.GetArsEquipType();
                return arsEquipTypes;
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"请求设备类型失败:");
                // ThrowExcepiton always throws, so this return never runs; it is there because
                // every path must return a value.
                return new List<datas.ArsEquipType>();
            }

        }
        [ApiService("获取包含立库设备的仓库信息")]
        [return: ApiReturn("返回包含立库设备的仓库信息集合：List<WarehouseData>")]
        public virtual List<WarehouseData> GetWarehouses()
        {
            AppRuntime.Logger.Info($"收到获取仓库信息");
            try
            {
                List<WarehouseData> datas = new List<WarehouseData>();
                DeviceReportController deviceReportController = AppRuntime.Service.Resolve<DeviceReportController>();
                // Each warehouse returned here is turned into one WarehouseData row.
                var warehouses = deviceReportController.GetAllWarehouseByEquipAccount();
                warehouses.ForEach(p =>
                {
                    // Each row carries the caller's AppRuntime.IdentityId together with the
                    // warehouse id, code and name.
                    datas.Add(new WarehouseData { UserId = AppRuntime.IdentityId, WarehouseId = p.Id, WarehouseCode = p.Code, WarehouseName = p.Name });
                });
                return datas;
            }
            catch (Exception ex)
            {
                // This method does not use ThrowExcepiton: every error, whether from validation or
                // not, is logged and rethrown as a ValidationException.
                AppRuntime.Logger.Error("请求仓库信息失败:", ex);
                // Appending ex to the text calls its ToString, so the message includes the
                // exception type and stack trace.
                throw new ValidationException("请求仓库信息失败:" + ex);
            }

        }
        [ApiService("根据仓库编码获取该仓库下的所有设备")]
        public virtual List<datas.ArsEquipAccountGroupByType> GetEquipAccountGroupByType([ApiParameter("仓库编码")]string warehouseCode)
        {
            AppRuntime.Logger.Info($"收到获取该仓库下的所有设备(只返回立库业务的设备)，请求的仓库编码：{warehouseCode}");
            try
            {
                if (string.IsNullOrEmpty(warehouseCode))
                {
                    // The warehouse code is checked here before DeviceReportController is
                    // resolved. This message is not localized, and ThrowExcepiton passes it
                    // through unchanged.
                    throw new ValidationException("查询仓库下的设备时，仓库编码不能为空！");
                }
                DeviceReportController deviceReportController = AppRuntime.Service.Resolve<DeviceReportController>();
                List<datas.ArsEquipAccountGroupByType> equipAccountGroupByType = deviceReportController.GetArsEquipAccountGroupByType(warehouseCode);
                return equipAccountGroupByType;
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"获取该仓库下的所有设备失败:");
                // This return is never reached, because ThrowExcepiton always throws.
                return new List<datas.ArsEquipAccountGroupByType>();
            }

        }
        [ApiService("根据设备ID获取设备的工作信息")]
        public virtual datas.ArsEquipWorkInfo GeEquipWorkInfo([ApiParameter("设备ID")]double equipID)
        {
            AppRuntime.Logger.Info($"收到查看设备信息的请求，请求的设备ID：{equipID}");
            try
            {
                DeviceReportController deviceReportController = AppRuntime.Service.Resolve<DeviceReportController>();
                // The equipment ID is passed on without any check in this method.
                var equipWorkInfo = deviceReportController.GeArsEquipWorkInfo(equipID);
                return equipWorkInfo;
            }
            catch (Exception ex)
            {
                ThrowExcepiton(ex, $"获取设备的工作信息失败:");
                // This return is never reached, because ThrowExcepiton always throws.
                return null;
            }

        }
        /// <summary>
        /// Never returns normally and always throws ValidationException. If the innermost exception
        /// is a ValidationException, its message is logged after the given prefix and kept for the
        /// caller. Any other exception is logged in full through ToString and replaced with a
        /// generic localized message.
        /// </summary>
        private void ThrowExcepiton(Exception ex, string message)
        {
            var ex2 = ex.GetBaseException();
            if (ex2 is ValidationException)
            {
                var message2 = (ex2 as ValidationException).Message;
                AppRuntime.Logger.Error(message + message2);
                throw new ValidationException(message2);
            }
            AppRuntime.Logger.Error(message + ex);
            throw new ValidationException("WMS请求失败，请联系管理员!".L10N());
        }
    }
}

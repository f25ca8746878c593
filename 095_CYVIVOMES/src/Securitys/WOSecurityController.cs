/*
 * Manages anti-counterfeit collection records (WOSecurity) for work orders: querying them,
 * accepting collected rows, reporting them to the WIP task report, and building UDI codes and
 * expiry dates. For batch reporting, GetReportWoNo picks a work order, its unreported records are
 * split by whether their host code is a barcode SN of that order, and the matched ones are
 * reported at the station found by GetWOProcessStationId. Per-record reporting in
 * SecurityTaskReport stamps the work order's SecurityCreateDate first, then reports the barcode,
 * and then builds the UDI with GetWoSecurityUdiCode and writes it to both the record and the
 * barcode. RepairMissingUdis reruns the date and UDI steps for reported records that have no UDI.
 * Writes run inside "MES" transaction scopes, and a scope disposed without Complete rolls back
 * what it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.Data;
using System.Net.Http;
using System.Security.Cryptography;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WOSecuritys.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WIP.TaskExtensions;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using CYVIVO.Barcodes;
using CYVIVO.DataAuth;
using CYVIVO.Logging;
using CYVIVO.Packages;
using CYVIVO.Tech;
using CYVIVO.Tech.Stations;
using CYVIVO.Common.NumberRules;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Common.Configs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Api;
using CYVIVO.Items;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.Tech.Processs;
using CYVIVO.Warehouses.Stations;

namespace CYVIVO.MES.Securitys
{
    public class WOSecurityController : DomainController
    {
        /// <summary>
        /// Each filter keeps rows whose field value is contained in the criterion text, not the
        /// other way round: criterion "H100" keeps a row whose HostCodeStr is "H10". Results are
        /// paged by Criteria.PagingInfo with view properties eager-loaded.
        /// </summary>
        public virtual EntityList QueryDatas(WOSecurityCriteria Criteria)
        {
            var qry = Query<WOSecurity>();
            if (Criteria.HostCodeStr.IsNotEmpty())
                qry.Where(t => Criteria.HostCodeStr.Contains(t.HostCodeStr));
            if (Criteria.HandleCodeStr.IsNotEmpty())
                qry.Where(t => Criteria.HandleCodeStr.Contains(t.HandleCodeStr));
            if (Criteria.HandleCodeStrB.IsNotEmpty())
                qry.Where(t => Criteria.HandleCodeStrB.Contains(t.HandleCodeStrB));
            if (Criteria.HideCode.IsNotEmpty())
                qry.Where(t => Criteria.HideCode.Contains(t.HideCode));
            if (Criteria.HostCodeStr.IsNotEmpty())
                qry.Where(t => Criteria.HostCodeStr.Contains(t.HostCodeStr));
            return qry.ToList(Criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<WOSecurity> QueryDatas(List<string> DataUnionIDs)
        {
            // SplitContains hands id lists to the lambda as tmpCodes, and the lambda loads the
            // records whose DataUnionID is in that list.
            return DataUnionIDs.SplitContains((tmpCodes) =>
            {
                return this.Query<WOSecurity>().Where(p => tmpCodes.Contains(p.DataUnionID))
                    .ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty());
            });
        }

        /// <summary>
        /// Reports one work order per call and returns a summary text. The total is fixed at 1 and
        /// the success count is 0 or 1, because they count work orders, not records.
        /// </summary>
        public virtual string WOSecurityReport()
        {
            var list = 0;
            var listFalse = 0;
            string erpMessage = string.Empty;
            var dataAllWithWo = new EntityList<WOSecurity>();
            var dataTrueWithBarcode = new EntityList<WOSecurity>();
            var dataFalseWithBarcode = new EntityList<WOSecurity>();

            try
            {
                // The work order whose unreported record has the oldest UpdateDate is chosen, so
                // repeated calls move through the waiting orders.
                var woCode = GetReportWoNo();
                if (woCode.IsNullOrEmpty())
                    return "执行总记录[0]条";

                var config = ConfigService.GetConfig(new ReportProcessConfig(), typeof(WOSecurity));
                if (config == null || config.Process == null)
                    throw new ValidationException("报工工序未配置，请在防伪信息配置项中维护".L10N());

                // Everything inside this scope rolls back if an exception leaves it, because the
                // scope is disposed before the catch block runs.
                using (var scope = DbAccesserFactory.TransactionScope("MES"))
                {
                    #region  标记已进行报工操作的记录

                    DB.Update<WOSecurity>()
                    .Set(p => p.UpdateDate, s => s.UpdateDate)
                    .Where(s => s.IsReport != true && s.PutCodeNum == woCode).Execute();
                    #endregion

                    #region  查询出该工单下符合报工的数据

                    // IsReport != true is used rather than !IsReport, unlike in GetReportWoNo.
                    dataAllWithWo =
                            Query<WOSecurity>()
                            .Where(s => s.IsReport != true && s.PutCodeNum == woCode)
                            .ToList();

                    if (!(dataAllWithWo.Count > 0))
                        return "执行总记录[0]条";

                    // A record is reportable only when its HostCodeStr is the Sn of a barcode on
                    // the same work order. For example, with barcodes {S1, S2} and records S1, S3,
                    // only S1 is reported and S3 gets a fail count and a remark.
                    var barcodes = Query<Barcode>().Where(p => p.WorkOrder.No == woCode).Select(p => p.Sn).ToList<string>();

                    dataFalseWithBarcode = dataAllWithWo.Where(p => !barcodes.Contains(p.HostCodeStr)).AsEntityList();
                    dataFalseWithBarcode.ForEach(p =>
                    {
                        p.FailCount++;
                        p.Remark = "主机号[{0}]在生产订单[{1}]未找到对应的SN".L10nFormat(p.HostCodeStr, p.PutCodeNum) ;
                    });
                    dataTrueWithBarcode = dataAllWithWo.Where(p => barcodes.Contains(p.HostCodeStr)).AsEntityList();
                    if (!(dataTrueWithBarcode.Count() > 0))
                        throw new ValidationException("生产订单[{0}]没有符合报工的主机号".L10nFormat(woCode));

                    #endregion

                    // This throws if the work order, its resource or a station for the configured
                    // process is missing, and the throw lands in the catch below.
                    var stationId = GetWOProcessStationId(woCode, config.Process);
                    // Only ids of matched records go to the WIP report, and the work order number
                    // is taken from the first matched record; every matched record here has
                    // PutCodeNum equal to woCode.
                    Resolve<IWipTaskReport>().WOSecurityTaskReport(dataTrueWithBarcode.Select(s => s.Id).ToList(), dataTrueWithBarcode.First().PutCodeNum,
                        config.ProcessId, AppRuntime.IdentityId, stationId);

                    list++;
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                // An empty matched list means the failure came before any record matched (for
                // example no matching host code), so the raw message is used. Otherwise the
                // message is prefixed with the work order number.
                if (dataTrueWithBarcode.Count() == 0)
                {
                    erpMessage += ex.Message.ToString();
                }
                else
                {
                    erpMessage += "生产订单[{0}]报工失败:{1}".L10nFormat(dataTrueWithBarcode.First().PutCodeNum, ex.Message.ToString());
                }
                listFalse++;
                dataTrueWithBarcode.ForEach(p => p.FailCount++);
                // These saves run after the transaction has rolled back, so the raised FailCount
                // and the remarks are kept even though the report itself was undone.
                RepositoryFactory.Save(dataTrueWithBarcode);
                RepositoryFactory.Save(dataFalseWithBarcode);
            }

            return "执行总记录[{0}]条，成功[{1}]条，失败[{2}]条。{3}".L10nFormat(1, list, listFalse, erpMessage);
        }

        /// <summary>
        /// Returns the PutCodeNum of the unreported record with the earliest UpdateDate, or null
        /// when every record is reported.
        /// </summary>
        public virtual string GetReportWoNo()
        {
            var woSecurity = Query<WOSecurity>().Where(s => !s.IsReport).OrderBy(s => s.UpdateDate).FirstOrDefault();
            if (woSecurity == null)
                return null;

            return woSecurity.PutCodeNum;
        }

        /// <summary>
        /// Resolves the configured workshops into SecurityDepartment values. The comma-separated
        /// names (for example "A,B") become enterprise ids; the enterprises with those ids plus
        /// their direct children (TreePId) give names; WIP resources with those names give the
        /// departments returned.
        /// </summary>
        public virtual IList<string> GetWorkShopConfigEnterpriseNames()
        {
            var config = ConfigService.GetConfig(new ReportWorkShopConfig(), typeof(WOSecurity));
            if (config == null || config.WorkShop.IsNullOrEmpty())
                throw new ValidationException("报工车间未配置，请在防伪信息配置项中维护".L10N());

            // Split keeps spaces, so " B" in "A, B" would not match an enterprise named "B".
            var workShopNames = config.WorkShop.Split(',').ToList();
            var workShopIds = Query<Enterprise>().Where(s => workShopNames.Contains(s.Name)).Select(s => s.Id).ToList<double>();
            var enterpriseNames = Query<Enterprise>().Where(s => workShopIds.Contains(s.Id) || workShopIds.Contains((double)s.TreePId)).Select(s => s.Name).ToList<string>();
            return Query<WipResource>().Where(s => enterpriseNames.Contains(s.Name)).Select(s => s.SecurityDepartment).ToList<string>();
        }

        /// <summary>
        /// Finds the station for the work order's resource and the given process. It throws a
        /// ValidationException when the order, its ResourceId or the station is missing, so a
        /// returned value always comes from a found station.
        /// </summary>
        public virtual Double GetWOProcessStationId(string woCode, Process process)
        {
            var wo = Query<WorkOrder>().Where(s => s.No == woCode).FirstOrDefault();
            if (wo == null)
                throw new ValidationException("工单[{0}]不存在".L10nFormat(woCode));
            if (!wo.ResourceId.HasValue)
                throw new ValidationException("工单[{0}]资源不存在".L10nFormat(woCode));

            var station = Resolve<CYVIVO.Tech.Stations.StationController>().GetStation(wo.ResourceId.Value, process.Id);
            if (station == null)
                throw new ValidationException("工单[{0}]资源[{1}]工序[{2}]不存在对应的工位".L10nFormat(woCode, wo.Resource.Name, process.Name));

            return station.Id;
        }

        /// <summary>
        /// Reports a named work order and writes the outcome to the warning log instead of
        /// returning it. Unlike WOSecurityReport, its counters count records: for 5 records with 3
        /// matched, success logs 3 and 2.
        /// </summary>
        public virtual void AppointWOSecurityReport(string woNo)
        {
            var list = 0;
            var listFalse = 0;
            string erpMessage = string.Empty;
            var dataAllWithWo = new EntityList<WOSecurity>();
            var dataTrueWithBarcode = new EntityList<WOSecurity>();
            var dataFalseWithBarcode = new EntityList<WOSecurity>();

            try
            {
                using (var scope = DbAccesserFactory.TransactionScope("MES"))
                {
                    #region  标记已进行报工操作的记录

                    DB.Update<WOSecurity>()
                    .Set(p => p.UpdateDate, s => s.UpdateDate)
                    .Where(s => s.IsReport != true && s.PutCodeNum == woNo).Execute();
                    #endregion

                    #region  查询出该工单下符合报工的数据

                    dataAllWithWo =
                            Query<WOSecurity>()
                            .Where(s => s.IsReport != true && s.PutCodeNum == woNo)
                            .ToList();

                    // An order with nothing left to report returns silently, and no log line is
                    // written.
                    if (!(dataAllWithWo.Count > 0))
                        return;

                    var config = ConfigService.GetConfig(new ReportProcessConfig(), typeof(WOSecurity));
                    if (config == null || config.Process == null)
                        throw new ValidationException("报工工序未配置，请在防伪信息配置项中维护".L10N());

                    var barcodes = Query<Barcode>().Where(p => p.WorkOrder.No == woNo).Select(p => p.Sn).ToList<string>();

                    dataFalseWithBarcode = dataAllWithWo.Where(p => !barcodes.Contains(p.HostCodeStr)).AsEntityList();
                    dataFalseWithBarcode.ForEach(p =>
                    {
                        p.FailCount++;
                        p.Remark = "主机号[{0}]在生产订单[{1}]未找到对应的SN".L10nFormat(p.HostCodeStr, p.PutCodeNum);
                    });

                    // Unmatched records are saved inside the scope, so a later failure in this
                    // scope rolls these saves back too.
                    RepositoryFactory.Save(dataFalseWithBarcode);
                    listFalse += (dataFalseWithBarcode.Count());

                    dataTrueWithBarcode = dataAllWithWo.Where(p => barcodes.Contains(p.HostCodeStr)).AsEntityList();
                    if (!(dataTrueWithBarcode.Count() > 0))
                        throw new ValidationException("生产订单[{0}]没有符合报工的主机号".L10nFormat(woNo));

                    #endregion

                    var stationId = GetWOProcessStationId(woNo, config.Process);
                    Resolve<IWipTaskReport>().WOSecurityTaskReport(dataTrueWithBarcode.Select(s => s.Id).ToList(), dataTrueWithBarcode.First().PutCodeNum,
                        config.ProcessId, AppRuntime.IdentityId, stationId);

                    list += (dataTrueWithBarcode.Count());
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                // On failure every matched record counts as failed, on top of the unmatched ones
                // already counted.
                listFalse += dataTrueWithBarcode.Count();
                if (dataTrueWithBarcode.Count() == 0)
                {
                    erpMessage += ex.Message.ToString();
                }
                else
                {
                    erpMessage += "生产订单[{0}]报工失败:{1}".L10nFormat(dataTrueWithBarcode.First().PutCodeNum, ex.Message.ToString());
                }
                dataTrueWithBarcode.ForEach(p => p.FailCount++);
                // Only the matched records are saved here, and this save happens outside the
                // rolled-back scope.
                RepositoryFactory.Save(dataTrueWithBarcode);
            }

            // The total is the number of unreported records found for the order, which is 0 when
            // the query itself failed.
            Logging.LogManager.Logger.Warn("工单{0}防伪报工：执行总记录[{1}]条，成功[{2}]条，失败[{3}]条。{4}".L10nFormat(woNo, dataAllWithWo.Count(), list, listFalse, erpMessage));
        }

        /// <summary>
        /// Accepts collected rows from the client, uploads them through ISecurityUpload and saves
        /// what the upload returns.
        /// </summary>
        public virtual void SubmitCollect(EntityList<WOSecurity> list, InputInfoViewModel inputInfo)
        {
            if (list.IsNullOrEmpty())
                throw new ValidationException("没有需要提交的采集记录。");

            // The loop walks backward so RemoveAt does not shift rows that have not been checked
            // yet. Fully blank rows are dropped, and a partly filled row missing a required field
            // stops the whole submit.
            for (int i= list.Count-1; i >= 0; i--)
            {
                if (IsEmptyData(list[i]))
                {
                    list.RemoveAt(i);
                }
                else
                {
                    if (HasNullOrEmptyData(list[i],inputInfo))
                    {
                        throw new ValidationException("采集记录不允许存在空值，请核查数据。");
                    }
                }
            }

            // The upload returns the list to be saved, so the saved entities are the ones it hands
            // back, not the filtered input.
            list = Resolve<ISecurityUpload>().AddSecutity(list.ToList()).AsEntityList();


          RepositoryFactory.Save(list);
        }

        [IgnoreProxy]
        public virtual bool HasNullOrEmptyData(WOSecurity woSecurity, InputInfoViewModel inputInfo)
        {
            if (inputInfo.MainNo && woSecurity.HostCodeStr.IsNullOrEmpty())
                return true;
            else if (inputInfo.Handler1 && woSecurity.HandleCodeStr.IsNullOrEmpty())
                return true;
            else if (inputInfo.Handler2 && woSecurity.HandleCodeStrB.IsNullOrEmpty())
                return true;
            else if (inputInfo.SecurityCode && woSecurity.SecurityCode.IsNullOrEmpty())
                return true;
            else if (inputInfo.InnerCode && woSecurity.HideCode.IsNullOrEmpty())
                return true;
            else if (inputInfo.RelationCode1 && woSecurity.UnionCodeA.IsNullOrEmpty())
                return true;
            else if (inputInfo.RelationCode2 && woSecurity.UnionCodeB.IsNullOrEmpty())
                return true;
            else if (inputInfo.RelationCode3 && woSecurity.UnionCodeC.IsNullOrEmpty())
                return true;
            else return false;
        }

        [IgnoreProxy]
        public virtual Boolean IsEmptyData(WOSecurity secu)
        {
            if (secu.HostCodeStr.IsNullOrEmpty() &&
                secu.SecurityCode.IsNullOrEmpty() &&
                secu.HandleCodeStr.IsNullOrEmpty() &&
                secu.HandleCodeStrB.IsNullOrEmpty() &&
                secu.HideCode.IsNullOrEmpty() &&
                secu.UnionCodeA.IsNullOrEmpty() &&
                secu.UnionCodeB.IsNullOrEmpty() &&
                secu.UnionCodeC.IsNullOrEmpty())
                return true;
            else
                return false;
        }

        /// <summary>
        /// 工单最近采集的一条防伪记录，没有时为 null
        /// </summary>
        public virtual WOSecurity GetTop1ByWorkOrder(double workOrderId)
        {
            return Query<WOSecurity>().Where(p => p.WorkOrderId == workOrderId).OrderByDescending(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 主机号是否已采集
        /// </summary>
        public virtual bool GetExistsWOSecurity(string hostCodeStr)
        {
            return Query<WOSecurity>().Where(p => p.HostCodeStr == hostCodeStr).Count() > 0;
        }

        /// <summary>
        /// 主机号的最新采集记录；没有时 createNew 按该主机号的条码新建一条（不保存），条码也没有时为 null
        /// </summary>
        public virtual WOSecurity GetByHostCodeStr(string hostCodeStr, bool createNew)
        {
            var data = Query<WOSecurity>().Where(p => p.HostCodeStr == hostCodeStr).OrderByDescending(p => p.Id).FirstOrDefault();
            // An existing record is returned even when createNew is true; the barcode lookup runs
            // only when no record exists.
            if (data != null || !createNew) return data;
            var barcode = Query<Barcode>().Where(p => p.Sn == hostCodeStr).FirstOrDefault();
            return barcode == null ? null : new WOSecurity { HostCodeStr = hostCodeStr, WorkOrderId = barcode.WorkOrderId };
        }

        /// <summary>
        /// 采集报工后的校验：主机号须是该工单的条码，该工单已提交的采集记录数加上已报工未提交的 scQty 条不超过工单计划数
        /// </summary>
        public virtual void ValidaReport(string hostCodeStr, string workOrderNo, double processId, double employeeId, double stationId,
            int scQty, decimal defectQty, List<ProcessEquipParamViewModel> models)
        {
            // Only workOrderNo, hostCodeStr and scQty are used by the checks below.
            var workOrder = Query<WorkOrder>().Where(p => p.No == workOrderNo).FirstOrDefault();
            if (workOrder == null) throw new ValidationException("工单[{0}]不存在".L10nFormat(workOrderNo));
            var barcode = Query<Barcode>().Where(p => p.Sn == hostCodeStr).FirstOrDefault();
            // A host code with no barcode passes; only a barcode tied to another work order is
            // rejected.
            if (barcode != null && barcode.WorkOrderId != workOrder.Id)
                throw new ValidationException("主机号{0}不属于当前工单[{1}]".L10nFormat(hostCodeStr, workOrderNo));
            var count = Query<WOSecurity>().Where(p => p.WorkOrderId == workOrder.Id && p.ReportResult == ReportResult.Successful).Count();
            // A PlanQty of 0 or less turns off the limit. For example, with PlanQty 100, 99
            // successful records and scQty 2, the sum 101 exceeds 100 and this throws.
            if (workOrder.PlanQty > 0 && count + scQty > workOrder.PlanQty)
                throw new ValidationException("工单[{0}]采集数量已超过计划数{1}".L10nFormat(workOrderNo, workOrder.PlanQty));
        }

        /// <summary>
        /// All steps share one transaction, so a failure in the barcode report or in UDI generation
        /// also undoes the SecurityCreateDate stamp and the record save.
        /// </summary>
        public virtual void SecurityTaskReport(WOSecurity data, String barcode, String workOrderNo, double processId, double employeeId, double stationId,
            Boolean isInTrans = false, decimal defectQty = 0, List<ProcessEquipParamViewModel> models = null, decimal okQty = 1)
        {
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                // The stamp comes before UDI generation because the expiry and create-date helpers
                // below read SecurityCreateDate from the work order.
                UpdateWoSecurityCreateDate(data);

                Resolve<IWipTaskReport>().BarocdeTaskReport(barcode, workOrderNo, processId, employeeId, stationId, true, defectQty, models);

                // The UDI is generated after the barcode report succeeds, so a rejected report
                // produces no code.
                var udicode = GetWoSecurityUdiCode(data);
                data.Udi = udicode;
                RepositoryFactory.Save(data);

                //更新Barcode的UDI编码
                DB.Update<Barcode>().Set(p => p.UdiCode, udicode).Where(p => p.Sn == data.HostCodeStr).Execute();

                trans.Complete();
            }
        }

        /// <summary>
        /// 采集报工：记下选定的生产日期，经上面的报工做条码报工与 UDI 编码，返回生成的 UDI 编码
        /// </summary>
        public virtual string SecurityTaskReport(WOSecurity data, DateTime? manufactureDate, String barcode, String workOrderNo, double processId, double employeeId, double stationId,
            Boolean isInTrans, decimal defectQty, List<ProcessEquipParamViewModel> models, bool isSubmit, decimal okQty = 1, bool isAssembly = false)
        {
            // A null manufactureDate leaves the record's existing ProduceDate unchanged.
            if (manufactureDate.HasValue)
                data.ProduceDate = manufactureDate;
            SecurityTaskReport(data, barcode, workOrderNo, processId, employeeId, stationId, isInTrans, defectQty, models, okQty);
            return data.Udi;
        }

        /// <summary>
        /// 上传一条采集记录到防伪系统（失败时抛出异常）
        /// </summary>
        public virtual bool UploadSecurity(WOSecurity data)
        {
            // Any exception from the upload propagates before RequestResult is set. The record is
            // only changed in memory here; this method does not save it.
            Resolve<ISecurityUpload>().AddSecutity(new List<WOSecurity> { data });
            data.RequestResult = CYVIVO.MES.Securitys.RequestResult.Success;
            return true;
        }

        /// <summary>
        /// 更新工单防伪标生产日期为当前日期
        /// </summary>
        /// <param name="data"></param>
        public virtual void UpdateWoSecurityCreateDate(WOSecurity data)
        {
            // DataAuths.LoadAll wraps the work-order load, and SecurityCreateDate is set only
            // once: a work order that already has it keeps its first value. The value is the
            // database time, not the application server's clock.
            using (DataAuths.LoadAll())
            {
                var wo = RF.GetById<WorkOrder>(data.WorkOrderId);
                if (wo != null && !wo.SecurityCreateDate.HasValue)
                {
                    var dbTime = RepositoryFactory.Find<WorkOrder>().GetDbTime();
                    DB.Update<WorkOrder>().Set(p => p.SecurityCreateDate, dbTime).Where(p => p.Id == wo.Id).Execute();
                }
            }
        }

        //获取UDI编码
        public virtual string GetWoSecurityUdiCode(WOSecurity data)
        {
            // WorkOrderId.Value throws when the record has no work order, and the NumberRule check
            // throws when the package detail has no rule. The code is package code + organisation
            // code + one generated serial, so "P1" + "ORG" + "0001" gives "P1ORG0001".
            var detail = Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(data.WorkOrderId.Value);
            if (detail.NumberRule == null)
                throw new ValidationException("UDI物料包装层级未维护编码规则".L10N());
            var packageCode = detail.PackageCode;

            var org = detail.UdiItemProduct.UdiItem.OrgCodeSeq;

            //序列号
            var serialNo = Resolve<NumberRuleController>().GenerateSegment(detail.NumberRuleId.Value, 1, data).FirstOrDefault();

            var udicode = packageCode + org + serialNo;
            return udicode;
        }

        /// <summary>
        /// 取工单防伪标生成日期
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual String GetWorkOrderSecurityCreateDate(double? woId)
        {
            // Returns SecurityCreateDate formatted as two-digit year, month and day, or null when
            // the work order or the date is missing.
            using (DataAuths.LoadAll())
            {
                var wo = RF.GetById<WorkOrder>(woId);
                if (wo != null && wo.SecurityCreateDate.HasValue)
                {
                    var date = wo.SecurityCreateDate.Value;
                    return date.ToString("yyMMdd");
                }
            }
            return null;
        }

        /// <summary>
        /// 取防伪标失效日期
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual String GetLoseEfficacyDate(double? woId)
        {
            // Expiry is counted from the work order's SecurityCreateDate with the UDI item's
            // model. It returns null when there is no date or no UDI item.
            using (DataAuths.LoadAll())
            {
                var wo = RF.GetById<WorkOrder>(woId);
                if (wo != null && wo.SecurityCreateDate.HasValue)
                {
                    var date = wo.SecurityCreateDate.Value;
                    var udi = Resolve<PackageController>().GetUdiItemByWoId(wo.Id);
                    if (udi != null)
                    {
                        //UDi有效期
                        var endDate = ComputeEndDateByUdiModel(date, udi.UdiModel);

                        // With no shelf life the end date is DateTime.MaxValue, which this format
                        // prints as "991231".
                        return endDate.ToString("yyMMdd");
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 按编码取UDI型号（防伪记录的 UdiModel 由客户端按型号编码设置）；没有时为 null
        /// </summary>
        public virtual UdiModel GetUdiModelByCode(string udiModelCode)
        {
            // Takes the first model with a matching Code; a null code simply matches no model
            // here.
            return Query<UdiModel>().Where(p => p.Code == udiModelCode).FirstOrDefault();
        }

        /// <summary>
        /// 按UDI型号编码取型号后计算有效期；型号不存在时无有效期（DateTime.MaxValue）
        /// </summary>
        public virtual DateTime ComputeEndDateByUdiModel(DateTime startDate, string udiModelCode)
        {
            var udiModel = GetUdiModelByCode(udiModelCode);
            // A missing model gives DateTime.MaxValue, the same result as a model without a shelf
            // life.
            return udiModel == null ? DateTime.MaxValue : ComputeEndDateByUdiModel(startDate, udiModel);
        }

        public virtual DateTime ComputeEndDateByUdiModel(DateTime startDate, UdiModel udiModel)
        {
            var endDate = DateTime.MaxValue;
            // A null ShelfLife becomes 0, and 0 or less skips the switch, so the result stays
            // DateTime.MaxValue.
            var shelfLife = !udiModel.ShelfLife.HasValue ? 0 : Convert.ToInt32(udiModel.ShelfLife);
            if (shelfLife > 0)
            {
                // An unlisted unit also leaves DateTime.MaxValue. AddMonths and AddYears clamp to
                // the last valid day, so the 31st plus one month lands on the end of a shorter
                // month.
                switch (udiModel.ShelfLifeUnit)
                {
                    case ShelfLifeUnit.天: endDate = startDate.AddDays(shelfLife); break;
                    case ShelfLifeUnit.月: endDate = startDate.AddMonths(shelfLife); break;
                    case ShelfLifeUnit.年: endDate = startDate.AddYears(shelfLife); break;
                }
            }

            return endDate;
        }

        /// <summary>
        /// 补生成已报工但缺少UDI码的防伪记录（可按记录Id、工单号、创建日期过滤，maxCount 为 0 时不限条数）；
        /// 试算时生成后回滚，不写库
        /// </summary>
        public virtual WOSecurityUdiRepairResult RepairMissingUdis(List<double> ids, string workOrderNo, DateTime? startDate, DateTime? endDate, int maxCount, bool isDryRun)
        {
            var result = new WOSecurityUdiRepairResult { IsDryRun = isDryRun };
            // Only reported records tied to a work order with a null or empty Udi qualify.
            // Ordering by Id makes maxCount take the lowest ids first.
            var query = Query<WOSecurity>().Where(p => p.IsReport && (p.Udi == null || p.Udi == "") && p.WorkOrderId != null)
                .WhereIf(ids != null && ids.Count > 0, p => ids.Contains(p.Id))
                .WhereIf(!string.IsNullOrWhiteSpace(workOrderNo), p => p.WorkOrder.No == workOrderNo)
                .WhereIf(startDate.HasValue, p => p.CreateDate >= startDate.Value)
                .WhereIf(endDate.HasValue, p => p.CreateDate <= endDate.Value)
                .OrderBy(p => p.Id);
            // A maxCount of 0 or less returns every qualifying record.
            if (maxCount > 0) query = query.Take(maxCount);
            var list = query.ToList();
            result.Total = list.Count;
            foreach (var data in list)
            {
                var detail = new WOSecurityUdiRepairDetail { Id = data.Id, HostCodeStr = data.HostCodeStr };
                try
                {
                    // 试算时同样生成，但不提交事务（回滚），不写库
                    using (var trans = DbAccesserFactory.TransactionScope("MES"))
                    {
                        UpdateWoSecurityCreateDate(data);
                        var udicode = GetWoSecurityUdiCode(data);
                        detail.Udi = udicode;
                        if (!isDryRun)
                        {
                            data.Udi = udicode;
                            RepositoryFactory.Save(data);
                            DB.Update<Barcode>().Set(p => p.UdiCode, udicode).Where(p => p.Sn == data.HostCodeStr).Execute();
                            trans.Complete();
                        }
                    }
                    // A dry run counts as repaired once a UDI was generated, even though nothing
                    // was written.
                    detail.Success = true;
                    result.Repaired++;
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the loop goes on with the next record.
                    detail.Error = ex.Message;
                    result.Failed++;
                }
                result.Details.Add(detail);
            }
            return result;
        }

        /// <summary>
        /// Exposed as an API service: it builds a UDI code for the record with the given id and
        /// returns it without saving the code to the record or its barcode.
        /// </summary>
        [ApiService]
        public virtual String testtest(double id)
        {
            var woSecurity = RF.GetById<WOSecurity>(id);
            return GetWoSecurityUdiCode(woSecurity);
        }
    }
}

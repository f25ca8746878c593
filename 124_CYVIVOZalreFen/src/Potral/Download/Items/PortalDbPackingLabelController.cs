/*
 * Pulls packing labels from a portal web API into interface tables, then turns those interface
 * rows into business packing labels. DownloadToInf logs in, and DownloadPackingLabelInfo fetches
 * the labels changed since the stored interface timestamp. SavePackingLabelInf writes each label
 * and its log rows in a transaction of their own, and advances the timestamp only when no label
 * failed. DownloadPortalPackingLabelInfToBusiness passes the unprocessed interface headers and
 * their logs to SavePackingLabels, which bulk-loads labels and master data into dictionaries.
 * SavePackingLabel then creates, updates or deletes one label per row, sharing those dictionaries,
 * so later rows see what earlier rows in the batch added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.Controller;
using CYVIVO.ERPInterface.Common.Datas;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.WMS.Labels;
using CYVIVO.ZalreFen.Datas.PackingLabels;
using CYVIVO.ZalreFen.InfDataEntitys.Download;
using CYVIVO.Core.Common;
using CYVIVO.CSM.Suppliers;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;

namespace CYVIVO.ZalreFen.Potral.Download.Items
{
    public class PortalDbPackingLabelController : DomainController
    {
        public virtual ApiResult DownloadToInf(bool isManual = false,string keyWord = null)
        {
            RequestParameter req = ParamHelper.GetRequestParameter();
            // Logs in to the portal with the URI and credentials from the request parameters. The
            // resulting context travels with every later web API call.
            var context = AppRuntime.Service.Resolve<ApiRequestController>().Login(req.Uri, req.UserName, req.Password);
            // The Code value is also the key under which the interface timestamp is read in
            // DownloadPackingLabelInfo and written in SavePackingLabelInf, so these must stay in
            // step.
            PackingLabelRequestData requestData = new PackingLabelRequestData
            {
                Code = "PORTAL_PACK_LABEL",
                Name = "门户标签查询",
                URL = req.Uri,
                InvOrg = 1,
                Context = context
            };
          
            return DownloadPackingLabelInfo(requestData);
        }

        private ApiResult DownloadPackingLabelInfo(PackingLabelRequestData requestData)
        {
            ApiResult ret = new ApiResult();
            ApiHelper apiHelper = new ApiHelper();
            apiHelper.ApiUrl = requestData.URL;
            // A missing or zero inventory organisation is forced to 1 before any data access runs.
            if (!AppRuntime.InvOrg.HasValue || AppRuntime.InvOrg.Value == 0)
                AppRuntime.InvOrg = 1;
            // The last stored update date is the lower bound sent to the portal, so only labels
            // changed since the previous successful run come back.
            var lastDate = AppRuntime.Service.Resolve<InterfaceTimestampController>().GetLastUpdateDate(requestData.Code, "");
            var webapiReq = new WebApiRequest()
            {
                ApiType = "PackingLabelQueryController",
                Parameters = new object[] { lastDate },
                Method = "GetPackingLabelByPortals",
                Context = requestData.Context
            };
            ret.BeginTime = DateTime.Now;
            // The remote method receives lastDate as its single parameter and returns the labels
            // together with their nested log lists.
            List<DbPackingLabelData> LabelList = apiHelper.Post<List<DbPackingLabelData>>(webapiReq);
            // With nothing returned, the result is all zero counts and the timestamp is left as it
            // was. ErpErrorDatas is never assigned on this path.
            if (LabelList == null || LabelList.Count == 0)
            {
                ret.DataCount = 0;
                ret.FailCount = 0;
                ret.SuccessCount = 0;
                ret.EndTime = DateTime.Now;
                return ret;
            }
            ret = this.SavePackingLabelInf(LabelList);
            return ret;
        }

        private ApiResult SavePackingLabelInf(List<DbPackingLabelData> labelList)
        {
            // Labels are saved oldest first, by UpdateDate, so the interface rows are written in
            // change order.
            var list = labelList.OrderBy(p => p.UpdateDate).ToList();

            #region 执行结果

            ApiResult ret = new ApiResult();
            ret.DataCount = list.Count;
            ret.ErpErrorDatas = new List<ErpErrorData>();
            ret.BeginTime = DateTime.Now;
            // Picks the newest UpdateDate in the batch. It becomes the next timestamp only if
            // every label saves without error.
            DbPackingLabelData LastData = list.OrderByDescending(p => p.UpdateDate).FirstOrDefault();//获取最后一条数据的时间

            List<string> labelGuids = new List<string>();
            // Makes one fresh id for each label before the save loop. The order in which the
            // parallel iterations add ids is arbitrary, but that does not matter, because only the
            // count and uniqueness are used and each label takes the next unused entry.
            System.Threading.Tasks.Parallel.For(0, list.Count, i =>
            {
                Guid newGuid = Guid.NewGuid();
                lock (labelGuids)
                {
                    labelGuids.Add(newGuid.ToString());
                }
            });

            // Flattens every label's logs into one list, and a null LogList counts as empty. For
            // example, labels with 2 logs, a null list and 1 log give 3 log ids: the first label
            // uses ids 0 and 1, and the third label uses id 2.
            var detailList = list.SelectMany(p => p.LogList ?? Enumerable.Empty<DbPackingLabelLogData>()).ToList();
            List<string> detailGuids = new List<string>();
            System.Threading.Tasks.Parallel.For(0, detailList.Count, i =>
            {
                Guid newGuid = Guid.NewGuid();
                lock (detailGuids)
                {
                    detailGuids.Add(newGuid.ToString());
                }
            });
            // labelIndex and detailIndex are cursors into the pre-made id lists. They advance even
            // when a label's transaction later rolls back, so no id is handed out twice.
            int labelIndex = 0;
            int detailIndex = 0;
            foreach (var labelInfo in list)
            {
                try
                {
                    // Each label and its logs commit in a transaction of their own. A failure
                    // rolls back only that label, and the other labels in the batch are
                    // unaffected.
                    using (var scope = DbAccesserFactory.TransactionScope("INTERFACE", IsolationLevel.Unspecified))
                    {
                    // The interface row's Id is a new GUID, while ErpKey and SourceId keep the
                    // portal's own id. IsPhantom from the portal becomes IsDelete, which later
                    // drives deletion of the business label.
                    PortalPackingLabelInf labelInf = new PortalPackingLabelInf
                    {
                        Id = labelGuids[labelIndex].ToString(),
                        ErpKey = labelInfo.Id.ToString(),
                        IsDelete = labelInfo.IsPhantom,
                        No = labelInfo.No,
                        Qty = labelInfo.Qty,
                        Lot = labelInfo.Lot,
                        ProductionDate = labelInfo.ProductionDate,
                        InvalidDate = labelInfo.InvalidDate,
                        ProductBatch = labelInfo.ProductBatch,
                        PackageNo = labelInfo.PackageNo,
                        ItemCode = labelInfo.ItemCode,
                        AsnNo = labelInfo.AsnNo,
                        OrderNo = labelInfo.OrderNo,
                        GenerateDate = labelInfo.GenerateDate,
                        IsPrinted = labelInfo.IsPrinted,
                        PrintTimes = labelInfo.PrintTimes,
                        IsScrapped = labelInfo.IsScrapped,
                        PrintDate = labelInfo.PrintDate,
                        SourceType = labelInfo.SourceType,
                        SourceData = labelInfo.SourceData,
                        SourceId = labelInfo.Id,
                        CollectTime = labelInfo.CollectTime,
                        Remarks = labelInfo.Remarks,
                        SupplierCode = labelInfo.SupplierCode,
                        CustomerCode = labelInfo.CustomerCode,
                        PackingTypeCode = labelInfo.PackingTypeCode,
                        ItemPackageRuleCode = labelInfo.ItemPackageRuleCode,
                        IsSequence = labelInfo.IsSequence,
                        ItemExtProp = labelInfo.ItemExtProp,
                        ItemExtPropName = labelInfo.ItemExtPropName,
                        GenerateLotFlag = labelInfo.GenerateLotFlag,
                        PurchaseUnit = labelInfo.PurchaseUnit,
                        PurchaseQty = labelInfo.PurchaseQty,
                        PackedQty = labelInfo.PackedQty,
                        IsMixPacking = labelInfo.IsMixPacking,
                        InitProjectNo = labelInfo.InitProjectNo,
                        InitTaskNo = labelInfo.InitTaskNo,
                        SetQty = labelInfo.SetQty,
                        XPlateQty = labelInfo.XPlateQty,
                        IsTail = labelInfo.IsTail,
                        RootId = labelInfo.RootId,
                        LabelStatus = labelInfo.LabelStatus,
                        BatchQty = labelInfo.BatchQty,
                        BoxNo = labelInfo.BoxNo,
                        BoxQty = labelInfo.BoxQty,
                        LotAtt05 = labelInfo.LotAtt05,
                        LotAtt06 = labelInfo.LotAtt06,
                        LotAtt07 = labelInfo.LotAtt07,
                        LotAtt08 = labelInfo.LotAtt08,
                        LotAtt09 = labelInfo.LotAtt09,
                        LotAtt10 = labelInfo.LotAtt10,
                        LotAtt11 = labelInfo.LotAtt11,
                        LotAtt12 = labelInfo.LotAtt12,
                        AsnCreateTime = labelInfo.AsnCreateTime,
                        IsCombine = labelInfo.IsCombine,
                        IsCollect = labelInfo.IsCollect,
                        DeliveryLineNo = labelInfo.DeliveryLineNo,
                        LastUpdateDate = labelInfo.UpdateDate,
                    };
                    labelIndex++;
                    RepositoryFactory.Save(labelInf);
                    // Logs are saved inside the same scope, so a failing log also rolls back its
                    // header row.
                    SavePortalPackingLabelLogInf(labelInf, labelInfo, detailGuids, ref detailIndex);
                    scope.Complete();
                    }
                    // A label counts as a success only after its scope has completed and been
                    // disposed.
                    ret.SuccessCount = ret.SuccessCount + 1;
                }
                catch (Exception ex)
                {
                    // The error records only the exception message, not which label failed.
                    // FailCount is derived later from the counts.
                    ErpErrorData erpErr = new ErpErrorData();
                    erpErr.ErrMsg = ex.Message;
                    ret.ErpErrorDatas.Add(erpErr);
                    continue;
                }
            }
            // Any failure keeps the old timestamp, so the next run fetches this whole batch again,
            // including labels that did save. That gives the failed ones another chance.
            if (ret.ErpErrorDatas.Count <= 0)
            {
                AppRuntime.Service.Resolve<InterfaceTimestampController>().UpdateInterfaceTimestamp( "PORTAL_PACK_LABEL", "门户标签查询", LastData.UpdateDate);
            }
            // The failure count is whatever did not succeed. For example, 10 labels with 8
            // successes give a FailCount of 2.
            ret.FailCount = ret.DataCount - ret.SuccessCount;
            ret.EndTime = DateTime.Now;
            return ret;

            #endregion
        }

        /// <summary>
        /// Writes one interface log row for each portal log and links it to the header through
        /// PortalPackingLabelInfId, the header's generated GUID. It must run inside the caller's
        /// transaction, and detailIndex is advanced by reference so that successive labels draw
        /// consecutive ids from detailIdList.
        /// </summary>
        public virtual void SavePortalPackingLabelLogInf(PortalPackingLabelInf labelInf, DbPackingLabelData labelInfo, List<string> detailIdList, ref int detailIndex)
        {
            if (labelInfo.LogList != null && labelInfo.LogList.Count() > 0)
            {
                foreach (var logInfo in labelInfo.LogList)
                {
                    PortalPackingLabelLogInf logInf = new PortalPackingLabelLogInf
                    {
                        Id = detailIdList[detailIndex],
                        PortalPackingLabelInfId = labelInf.Id,
                        ErpKey = logInfo.Id.ToString(),
                        AsnNo = logInfo.AsnNo,
                        LineNo = logInfo.LineNo,
                        PackageNo = logInfo.PackageNo,
                        No = logInfo.No,
                        LotCode = logInfo.LotCode,
                        Qty = logInfo.Qty,
                        IsScrapped = logInfo.IsScrapped,
                        IsSequence = logInfo.IsSequence,
                        ChangeDesc = logInfo.ChangeDesc,
                        ItemCode = logInfo.ItemCode,
                        OperateType = logInfo.OperateType,
                        PackingTypeCode = logInfo.PackingTypeCode,
                        ItemPackageRuleCode = logInfo.ItemPackageRuleCode,
                        ItemExtPropName = logInfo.ItemExtPropName,
                        PackedQty = logInfo.PackedQty,
                        IsMixPacking = logInfo.IsMixPacking,
                        LabelStatus = logInfo.LabelStatus,
                        IsPrinted = logInfo.IsPrinted,
                        PrintTimes = logInfo.PrintTimes,
                        GenerateLotFlag = logInfo.GenerateLotFlag,
                        InitProjectNo = logInfo.InitProjectNo,
                        InitTaskNo = logInfo.InitTaskNo,
                        OrderNo = logInfo.OrderNo,
                        LastUpdateDate = logInfo.UpdateDate,
                    };
                    RepositoryFactory.Save(logInf);
                    detailIndex = detailIndex + 1;
                }
            }
        }


        /// <summary>
        /// Wires three steps into the shared business-save routine: load unprocessed headers, load
        /// the unprocessed logs belonging to those headers, then group the logs by header id and
        /// save them. IsPotal is passed through to SavePackingLabel, which uses it to skip labels
        /// not yet present in the business data.
        /// </summary>
        public virtual ProcessResult DownloadPortalPackingLabelInfToBusiness(bool isManual = false,bool? IsPotal = null)
        {
            var ctl = AppRuntime.Service.Resolve<DownloadBusBaseController>();
            return ctl.SaveBusinessData(
                () =>
                {
                    return ctl.GetUnprocessedDatas<PortalPackingLabelInf>();
                },
                p =>
                {
                    // Builds a filter of the form "PortalPackingLabelInfId is in this set of
                    // header ids", so only the logs of the headers being processed are read.
                    var filterExpression = ExpressionEx.CreateContainsExpression<PortalPackingLabelLogInf>(p.Select(y => y.Id).Distinct().ToList(), "x", PortalPackingLabelLogInf.PortalPackingLabelInfIdProperty.Name);
                    return ctl.GetUnprocessedDatas(filterExpression);
                },
                (x, y) =>
                {
                    // Groups the logs into a dictionary keyed by PortalPackingLabelInfId.
                    // SavePackingLabel looks this up by the header's Id.
                    var groupY = ctl.GenerateDictionarys<string,PortalPackingLabelLogInf>(y, PortalPackingLabelLogInf.PortalPackingLabelInfIdProperty);
                    // Headers are saved in LastUpdateDate order. When two rows carry the same
                    // label No, the later one updates the entity the earlier one created or
                    // changed. A root label that precedes its children in this order is also
                    // already registered when they are reached.
                    return SavePackingLabels(x.OrderBy(p => p.LastUpdateDate).ToList(), groupY,IsPotal);
                }, JobType.PORTAL_PACK_LABEL_INF_TO_BUSINESS, JobType.PORTAL_PACK_LABEL_INF_TO_BUSINESS_BUILDER, isManual
            );
        }

        /// <summary>
        /// Returns one error per interface row that failed, keyed by the row Id. Each row is saved
        /// independently, so one failure does not stop the rest of the batch.
        /// </summary>
        public virtual List<ErpErrorData> SavePackingLabels(List<PortalPackingLabelInf> datas, Dictionary<string, List<PortalPackingLabelLogInf>> dtlDic,bool? IsPotal=null)
        {
            var errors = new List<ErpErrorData>();
            if (datas.Count == 0)
            {
                return errors;
            }

            //标签
            var labelController = AppRuntime.Service.Resolve<LabelController>();
            // Existing business labels are loaded once for all distinct numbers. The dictionary is
            // shared with SavePackingLabel, which adds new labels to it.
            List<string> nos = datas.Select(p => p.No).Distinct().ToList();
            Dictionary<string, PackingLabelEx> labelDic = labelController.GetPackingLabelExByNos(nos).ToDictionary(p => p.No, p => p);
            List<double> rootIds = datas.Select(p => p.RootId).Distinct().ToList();
            // Root labels are keyed by their portal source id, not by label No. This matches the
            // portal RootId values on the interface rows.
            Dictionary<double, PackingLabelEx> dicRootLabel = labelController.GetRootPackingLabelExs(rootIds).ToDictionary(p => p.PortalSourceId.Value, p => p);  // 顶层标签
            //供应商
            List<string> supplierCodes = datas.Select(p => p.SupplierCode).Distinct().ToList();
            Dictionary<string, Supplier> supplierDic = AppRuntime.Service.Resolve<SupplierController>().GetSuppliers(supplierCodes).ToDictionary(p => p.Code, p => p);
            // 客户
            List<string> customerCodes = datas.Select(p => p.CustomerCode).Distinct().ToList();
            Dictionary<string, CYVIVO.CSM.Customers.Customer> customerDic = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(customerCodes).ToDictionary(p => p.Code, p => p);
            //物料
            var itemCodes = datas.Select(p => p.ItemCode).Distinct().ToList();
            var dicItem = AppRuntime.Service.Resolve<ItemController>().GetItems(itemCodes).ToDictionary(p => p.Code, p => p);
            // 物料包装规则
            var itemPackageRuleCodes = datas.Select(p => p.ItemPackageRuleCode).Distinct().ToList();
            // Rules are keyed by item code followed by rule code, for example item "A100" with
            // rule "R1" gives "A100R1". SavePackingLabel and SavePackingLabelLog build the same
            // concatenation when they look a rule up.
            var itemPackageRuleDic = AppRuntime.Service.Resolve<PackageController>().GetItemPackageRules(itemPackageRuleCodes, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => string.Concat(p.ItemCode, p.Code), p => p);
            // 包装单位
            var codes = datas.Select(p => p.PackingTypeCode).Distinct().ToList();
            var packingUnitDic = AppRuntime.Service.Resolve<PackingUnitController>().GetPackingUnitsByCodes(codes).ToDictionary(p => p.Code, p => p);

            foreach (var data in datas)
            {
                // Records whether the label and root entries existed before this row. A failed
                // attempt can then be undone in the shared dictionaries.
                var labelExisted = data.No != null && labelDic.ContainsKey(data.No);
                var rootExisted = dicRootLabel.ContainsKey(data.RootId);
                try
                {
                    SavePackingLabel(data, labelDic, dtlDic, dicRootLabel, supplierDic, customerDic, dicItem, itemPackageRuleDic, packingUnitDic, IsPotal);
                }
                catch (Exception ex)
                {
                    // A label or root added by a failed, rolled-back attempt is removed again.
                    // Without this, later rows would find and link to an entity that was never
                    // committed.
                    if (!labelExisted && data.No != null)
                        labelDic.Remove(data.No);
                    if (!rootExisted)
                        dicRootLabel.Remove(data.RootId);
                    errors.Add(new ErpErrorData
                    {
                        ErrMsg = ex.Message,
                        Infkey = data.Id
                    });
                }

            }
            return errors;
        }

        private void SavePackingLabel(PortalPackingLabelInf data, Dictionary<string, PackingLabelEx> dic, Dictionary<string, List<PortalPackingLabelLogInf>> dtlDic, Dictionary<double, PackingLabelEx> dicRootLabel,
            Dictionary<string, Supplier> dicSupplier, Dictionary<string, CYVIVO.CSM.Customers.Customer> dicCustomer, Dictionary<string, CYVIVO.Items.Item> dicItem, Dictionary<string, ItemPackageRule> dicPackageRule, Dictionary<string, PackingUnit> dicPackingUnit,bool? IsPotal=null)
        {
            // The label and its logs commit together, and only when scope.Complete runs. Every
            // throw, or early return other than a delete, before it leaves nothing committed.
            using (var scope = DbAccesserFactory.TransactionScope("INTERFACE", IsolationLevel.Unspecified))
            {
                var ctl = AppRuntime.Service.Resolve<DownloadBusBaseController>();
                var no = data.No;
                // A row without a label number is rejected. No cannot serve as a key for lookup or
                // creation.
                if (no.IsNullOrEmpty())
                {
                    throw new ValidationException("标签条码为空".L10nFormat(no));
                }
                else
                {
                    // Deleting removes the existing label and commits at once. A delete row for a
                    // label that does not exist is simply skipped: nothing is written and no error
                    // is raised.
                    if (dic.ContainsKey(no))
                    {
                        //已有，且需要删除，则执行删除
                        if (data.IsDelete)
                        {
                            ctl.DeleteEntity(dic, no, dic[no]);
                            scope.Complete();
                            return;
                        }
                    }
                    else
                    {
                        if (data.IsDelete) return;
                    }
                }
                //如果没有，则创建
                if (!dic.ContainsKey(no))
                {
                    var label = new PackingLabelEx();
                    label.GenerateId();
                    dic.Add(no, label);
                }
                //标签
                var packageLabel = dic[no];
                // MES 补的单，不处理
                if (IsPotal != null && packageLabel.PersistenceStatus == PersistenceStatus.Create) return;
                //供应商
                Supplier supplier = null;
                // Supplier, customer, packing unit and package rule are optional, but a code that
                // is given must resolve. The item is mandatory. Any unresolved code throws, which
                // rolls back the whole label.
                if (data.SupplierCode.IsNotEmpty() && !dicSupplier.TryGetValue(data.SupplierCode, out supplier))
                {
                    throw new ValidationException("供应商名称[{0}]不存在".L10nFormat(data.SupplierCode));
                }
                // 客户
                CYVIVO.CSM.Customers.Customer customer = null;
                if (data.CustomerCode.IsNotEmpty() && !dicCustomer.TryGetValue(data.CustomerCode, out customer))
                {
                    throw new ValidationException("客户编码[{0}]不存在".L10nFormat(data.CustomerCode));
                }
                // 物料
                CYVIVO.Items.Item item = null;
                if (data.ItemCode.IsNullOrWhiteSpace() || !dicItem.TryGetValue(data.ItemCode, out item))
                {
                    throw new ValidationException("物料编码[{0}]不存在".L10nFormat(data.ItemCode));
                }
                // 包装单位
                CYVIVO.Packages.Packages.PackingUnit packingUnit = null;
                if (data.PackingTypeCode.IsNotEmpty() && !dicPackingUnit.TryGetValue(data.PackingTypeCode, out packingUnit))
                {
                    throw new ValidationException("包装单位[{0}]不存在".L10nFormat(data.PackingTypeCode));
                }
                // 包装规则
                CYVIVO.Packages.ItemPackageRule itemPackagerule = null;
                // The rule lookup uses the same item-plus-rule-code key built in
                // SavePackingLabels.
                if (data.ItemPackageRuleCode.IsNotEmpty() && !dicPackageRule.TryGetValue(data.ItemCode + data.ItemPackageRuleCode, out itemPackagerule))
                {
                    throw new ValidationException("物料[{0}]的物料包装规则[{1}]不存在".L10nFormat(data.ItemCode, data.ItemPackageRuleCode));
                }
                //获取顶层标签
                PackingLabelEx rootPackingLabel = null;
                List<PortalPackingLabelLogInf> dtls;
                // A child label, one whose SourceId differs from RootId, needs its root already
                // known, either from the database or from an earlier row in this batch. Otherwise
                // it throws and the row is reported as an error.
                if (data.SourceId != data.RootId && !dicRootLabel.TryGetValue(data.RootId, out rootPackingLabel))
                {
                    throw new ValidationException("标签[{0}]非顶层标签且顶层标签尚未生成，等待后续执行".L10nFormat(data.No));
                }
                // A row that is its own root registers itself as the root when none exists yet.
                // Children that follow in the batch can then resolve it. For example, a row with
                // SourceId 7 and RootId 7 becomes the root for a later row with SourceId 8 and
                // RootId 7.
                if (data.SourceId == data.RootId)
                {
                    if (!dicRootLabel.TryGetValue(data.SourceId.Value, out rootPackingLabel))
                    {
                        rootPackingLabel = packageLabel;
                        dicRootLabel.Add(data.SourceId.Value, rootPackingLabel);
                    }
                }
                //保存头
                packageLabel.RootId = rootPackingLabel.Id;
                packageLabel.No = data.No;
                packageLabel.Qty = data.Qty;
                packageLabel.Lot = data.Lot;
                packageLabel.ProductionDate = data.ProductionDate;
                packageLabel.InvalidDate = data.InvalidDate;
                packageLabel.ProductBatch = data.ProductBatch;
                packageLabel.PackageNo = data.PackageNo;
                packageLabel.Item = item;
                packageLabel.AsnNo = data.AsnNo;
                packageLabel.OrderNo = data.OrderNo;
                packageLabel.GenerateDate = data.GenerateDate;
                packageLabel.IsPrinted = data.IsPrinted;
                packageLabel.PrintTimes = data.PrintTimes;
                packageLabel.IsScrapped = data.IsScrapped;
                packageLabel.PrintDate = data.PrintDate;
                // The source type is set to a fixed text, not copied from the row's SourceType.
                packageLabel.SourceType = "门户同步";
                packageLabel.SourceData = data.SourceData;
                packageLabel.PortalSourceId = data.SourceId;
                packageLabel.CollectTime = data.CollectTime;
                packageLabel.Remarks = data.Remarks;
                packageLabel.Supplier = supplier;
                packageLabel.Customer = customer;
                packageLabel.PackingType = packingUnit;
                packageLabel.ItemPackageRule = itemPackagerule;
                packageLabel.IsSequence = data.IsSequence;
                packageLabel.ItemExtProp = data.ItemExtProp;
                packageLabel.ItemExtPropName = data.ItemExtPropName;
                packageLabel.GenerateLotFlag = data.GenerateLotFlag;
                packageLabel.PurchaseUnit = data.PurchaseUnit;
                packageLabel.PurchaseQty = data.PurchaseQty;
                packageLabel.PackedQty = data.PackedQty;
                packageLabel.IsMixPacking = data.IsMixPacking;
                packageLabel.InitProjectNo = data.InitProjectNo;
                packageLabel.InitTaskNo = data.InitTaskNo;
                packageLabel.SetQty = data.SetQty;
                packageLabel.XPlateQty = data.XPlateQty;
                packageLabel.IsTail = data.IsTail;
                packageLabel.LabelStatus = data.LabelStatus;
                packageLabel.BatchQty = data.BatchQty;
                packageLabel.BoxNo = data.BoxNo;
                packageLabel.BoxQty = data.BoxQty;
                packageLabel.LotAtt05 = data.LotAtt05;
                packageLabel.LotAtt06 = data.LotAtt06;
                packageLabel.LotAtt07 = data.LotAtt07;
                packageLabel.LotAtt08 = data.LotAtt08;
                packageLabel.LotAtt09 = data.LotAtt09;
                packageLabel.LotAtt10 = data.LotAtt10;
                packageLabel.LotAtt11 = data.LotAtt11;
                packageLabel.LotAtt12 = data.LotAtt12;
                packageLabel.AsnCreateTime = data.AsnCreateTime;
                packageLabel.IsCombine = data.IsCombine;
                packageLabel.IsCollect = data.IsCollect;
                packageLabel.DeliveryLineNo = data.DeliveryLineNo;
                RepositoryFactory.Save(packageLabel);

                //保存行
                if (dtlDic.TryGetValue(data.Id, out dtls) && dtls.Count > 0)
                {
                    foreach (var log in dtls)
                    {
                        SavePackingLabelLog(log, packageLabel, dicItem, dicPackageRule, dicPackingUnit);
                    }
                }
                // Reached only after the header and every log have saved, so the label and all its
                // logs commit together.
                scope.Complete();
            }
        }
        /// <summary>
        /// Checks the log's item, packing unit and rule the same way the header does, then writes a
        /// new log entry linked to the label's id. A throw here propagates to SavePackingLabel and
        /// undoes the whole label.
        /// </summary>
        private void SavePackingLabelLog(PortalPackingLabelLogInf data, PackingLabelEx label, Dictionary<string, CYVIVO.Items.Item> dicItem, Dictionary<string, ItemPackageRule> dicPackageRule, Dictionary<string, PackingUnit> dicPackingUnit)
        {
            // 物料
            CYVIVO.Items.Item item = null;
            if (data.ItemCode.IsNullOrWhiteSpace() || !dicItem.TryGetValue(data.ItemCode, out item))
            {
                throw new ValidationException("物料编码[{0}]不存在".L10nFormat(data.ItemCode));
            }
            // 包装单位
            CYVIVO.Packages.Packages.PackingUnit packingUnit = null;
            if (data.PackingTypeCode.IsNotEmpty() && !dicPackingUnit.TryGetValue(data.PackingTypeCode, out packingUnit))
            {
                throw new ValidationException("包装单位[{0}]不存在".L10nFormat(data.PackingTypeCode));
            }
            // 包装规则
            CYVIVO.Packages.ItemPackageRule itemPackagerule = null;
            if (data.ItemPackageRuleCode.IsNotEmpty() && !dicPackageRule.TryGetValue(data.ItemCode + data.ItemPackageRuleCode, out itemPackagerule))
            {
                throw new ValidationException("物料[{0}]的物料包装规则[{1}]不存在".L10nFormat(data.ItemCode, data.ItemPackageRuleCode));
            }
            var log = new PackingLabelLog();
            // Links the log to the label by id, which is available even for a label created in
            // this same call, because GenerateId ran before the save.
            log.PackingLabelId = label.Id;
            log.AsnNo = data.AsnNo;
            log.LineNo = data.LineNo;
            log.PackageNo = data.PackageNo;
            log.No = data.No;
            log.LotCode = data.LotCode;
            log.Qty = data.Qty;
            log.IsScrapped = data.IsScrapped;
            log.IsSequence = data.IsSequence;
            log.ChangeDesc = data.ChangeDesc;
            log.Item = item;
            log.OperateType = data.OperateType;
            log.PackingType = packingUnit;
            log.ItemPackageRule = itemPackagerule;
            log.ItemExtPropName = data.ItemExtPropName;
            log.PackedQty = data.PackedQty;
            log.IsMixPacking = data.IsMixPacking;
            log.LabelStatus = data.LabelStatus;
            log.IsPrinted = data.IsPrinted;
            log.PrintTimes = data.PrintTimes;
            log.GenerateLotFlag = data.GenerateLotFlag;
            log.InitProjectNo = data.InitProjectNo;
            log.InitTaskNo = data.InitTaskNo;
            log.OrderNo = data.OrderNo;
            RepositoryFactory.Save(log);


        }
    }
}

using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Collections;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Relations;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.Boxes;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspection.Interfaces.Datas;
using CYVIVO.WMS.Inspection.Interfaces.Dtos;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.WMS.Receipt.Interfaces.Dtos;
using CYVIVO.WMS.Receipt.Messages;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Receipt.ReceiptHandle;
using CYVIVO.WMS.Receipt.Strategies.Extends;
using CYVIVO.WMS.Receipt.Strategies.Factories;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.Interfaces.Datas;
using CYVIVO.WMS.Shipment.Interfaces.Dtos;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Receipt.Strategies;
using CYVIVO.WMS.Exceptions;
using CYVIVO.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Abbattoir;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
		/// <summary>
        /// 创建标签数据
        /// </summary>
        /// <param name="asn">收货单</param>
        /// <param name="asnDtl">收货单明细</param>
        /// <param name="snDicts">序列号字典</param>
        private void CreateLabelData(Asn asn, AsnDetail asnDtl,Lot newLot,Dictionary<string, decimal> snDicts, ItemPackageRuleDetail itemPackageRuleDetail)
        {
            EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> snLabels = new EntityList<PackingLabelSn>();
            // Each serial key becomes one label and one serial row, and the dictionary value is
            // that label's quantity. For example, {"SN1": 1, "SN2": 2} gives two labels with
            // quantities 1 and 2.
            snDicts.ForEach(sn =>
            {
                PackingLabelEx labelEx = new PackingLabelEx();
                labelEx.GenerateId();
                // The label is its own root, so every label made here starts a new label tree
                // rather than hanging under an existing package.
                labelEx.RootId = labelEx.Id;
                labelEx.AsnCreateTime = asn.CreateDate;
                labelEx.AsnNo = asn.No;
                labelEx.CustomerId = asn.CustomerId;
                labelEx.GenerateDate = DateTime.Now;
                labelEx.IsScrapped = false;
                labelEx.IsSequence = true;
                labelEx.ItemId = asnDtl.ItemId;
                labelEx.ItemExtProp = asnDtl.ItemExtProp;
                labelEx.ItemExtPropName = asnDtl.ItemExtPropName;
                labelEx.ItemPackageRuleId = asnDtl.ItemPackageRuleId;
                labelEx.No = sn.Key;
                labelEx.PackageNo = string.Empty;
                labelEx.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
                labelEx.Qty = sn.Value;
                labelEx.SourceData = asnDtl.LineNo;
                labelEx.SourceId = asnDtl.Id;
                // The source type is a localized text, so the stored value depends on the active
                // language.
                labelEx.SourceType = "返还单创建".L10N();
                labelEx.SupplierId = asn.SupplierId;
                // The lot may be null, and then every lot-derived field on the label stays null.
                labelEx.Lot = newLot?.Code;
                labelEx.ProductionDate = newLot?.LotAtt01;
                labelEx.InvalidDate = newLot?.LotAtt02;
                labelEx.CollectTime = newLot?.LotAtt03;
                labelEx.ProductBatch = newLot?.LotAtt04;
                labelEx.LotAtt05 = newLot?.LotAtt05;
                labelEx.LotAtt06 = newLot?.LotAtt06;
                labelEx.LotAtt07 = newLot?.LotAtt07;
                labelEx.LotAtt08 = newLot?.LotAtt08;
                labelEx.LotAtt09 = newLot?.LotAtt09;
                labelEx.LotAtt10 = newLot?.LotAtt10;
                labelEx.LotAtt11 = newLot?.LotAtt11;
                labelEx.LotAtt12 = newLot?.LotAtt12;
                labels.Add(labelEx);

                PackingLabelSn snLabel = new PackingLabelSn();
                snLabel.PackingLabelId = labelEx.Id;
                snLabel.Sn = labelEx.No;
                // This throws if the detail has no item, because ItemId is read with .Value.
                snLabel.ItemId = labelEx.ItemId.Value;
                snLabel.SNState = SNState.InAsn;
                snLabel.WarehouseId = asn.WarehouseId;
                snLabel.StorageLocationId = asnDtl.ReceiveStorageLocationId;
                // "*" stands for "no value" in the LPN, project, task and storer fields, so these
                // columns are never left empty.
                snLabel.Lpn = asnDtl.Lpn.IsNotEmpty() ? asnDtl.Lpn : "*";
                snLabel.OnhandState = OnhandState.Normal;
                snLabel.ProjectNo = "*";
                snLabel.TaskNo = "*";
                snLabel.StorerCode = "*";
                snLabel.ItemExtProp = asnDtl.ItemExtProp;
                snLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                snLabels.Add(snLabel);
            });

            // Labels are inserted before their serial rows, which refer to them through
            // PackingLabelId.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(labels);
            AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(snLabels);
        }


        [ApiService("获取ASN状态")]
        [return: ApiReturn("获取ASN状态")]
        public virtual Dictionary<string, AsnState> GetAsnState(List<string> asnNos)
        {
            // The number list is queried in chunks through SplitContains. ToDictionary throws if
            // two notices share the same No.
            var snLinks = asnNos.SplitContains(nos => 
            {
                return this.Query<Asn>().Where(p => nos.Contains(p.No)).ToList();
            });

            var snLinkDictionary = snLinks.ToDictionary(p => p.No, p => p.AsnState);
            return snLinkDictionary;
        }

        /// <summary>
        /// 收货上传ERP
        /// </summary>
        /// <param name="asnIdList">AsnId集合</param>
        [ApiService("上传ASN至ERP")]
        public virtual void UploadAsnToErp([ApiParameter("AsnId集合")] List<double> asnIdList)
        {
            AsyncHelper.InvokeSafe(() =>
            {
                var IUpLoad = AppRuntime.Service.Resolve<IErpUpload>();
                var IsUpLoad = IUpLoad.GetErpIsUpLoad();
                if (IsUpLoad)
                {
                    var asnList = Query<Asn>().Where(p => asnIdList.Contains(p.Id)).ToList();
                    // Transactions flagged NotUploadErp are loaded with their Function, because
                    // the filter below needs Function.OrderType.
                    var trans = Query<FunctionTransaction>().Where(t => t.NotUploadErp == true).ToList(eagerLoading: new EagerLoadOptions().LoadWith(FunctionTransaction.FunctionProperty));
                    var asnLisst = new EntityList<Asn>();
                    foreach (var item in asnList)
                    {
                        // A notice is skipped when a no-upload transaction has both the same order
                        // type and the same transaction id.
                        var isHas = trans.Any(t => t.Function.OrderType == item.OrderType && t.TransactionId == item.TransactionId);
                        if (!isHas)
                            asnLisst.Add(item);
                    }
                    foreach(var asn in asnLisst)
                    {
                        if (asn.OrderType == OrderType.Inbound)
                        {
                            // Inbound notices are uploaded only in the inspection or collected
                            // states. Inbound notices in any other state are passed over without
                            // an error.
                            if (asn.AsnState == AsnState.Inspection || asn.AsnState == AsnState.PartQuaInspection || asn.AsnState == AsnState.QuaInspection || asn.AsnState == AsnState.Collect)
                            {
                                var list = new List<Asn>() { asn };
                                AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(list, asn.OrderType,
                                assetType: 1);
                            }
                        }
                        else
                        {
                            // Every non-inbound notice goes through the scan upload task, whatever
                            // its state.
                            ScanSubmitTaskData ts = new ScanSubmitTaskData { BillId = asn.Id };
                            AppRuntime.Service.Resolve<ReceiptController>().ScanUploadErpTask(ts);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 收货整单
        /// </summary>
        /// <param name="asnIdList"></param>
        /// <returns></returns>
        public virtual string CollectAsn(List<double> asnIdList, bool isUploadErp = true)
        {
            List<double> collectDetailIdList = new List<double>();
            var mqMessages = new List<AsnCollectedMessage>();
            EntityList<Asn> asnList = null;
            string originalCrossNo;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // This update runs on the requested notices inside the transaction, before they
                // are read and checked.
                DB.Update<Asn>().Where(l => asnIdList.Contains(l.Id)).Execute();
                asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIdList);
                // A duplicate id in the input also makes this count fall short, so duplicates are
                // rejected as "not found".
                if (asnList.Count < asnIdList.Count)
                {
                    throw new ValidationException("您想收货的ASN单不存在于系统！".L10N());
                }
                // Whole-notice receipt refuses any notice that already has a partial or full
                // receipt.
                var existsList = asnList.Where(p => p.AsnState == AsnState.PartCollect || p.AsnState == AsnState.Collect)
                    .Select(p => p.No).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(string.Join(",", existsList)));
                }
                existsList = asnList.Where(p => p.IsRelease == false).Select(p => p.No).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]未释放，不能收货！".L10nFormat(string.Join(",", existsList)));
                }
                // Each notice needs at least one audited line. A notice with none fails the whole
                // batch.
                existsList = asnList.Select(p => new { No = p.No, AuditCount = p.AsnDetailList.Count(q => q.AsnState == AsnState.Audit) }).Where(p => p.AuditCount == 0).Select(p => p.No).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]不存在已审核的行明细，不能收货！".L10nFormat(string.Join(",", existsList)));
                }
                asnList.ForEach(asn =>
                {
                    CollectHandle handle = new CollectHandle();
                    // Every detail id of the notice is handed to the handler and later to
                    // cross-docking, not only the audited ones.
                    List<double> detailIdList = asn.AsnDetailList.Select(p => p.Id).ToList();
                    AsnCollectedMessage mqMessage = handle.Execute(asn, detailIdList);
                    collectDetailIdList.AddRange(detailIdList);
                    mqMessages.Add(mqMessage);
                });
                // Messages are published only after commit. If publishing fails, the receipt stays
                // committed.
                ts.Complete();
            }
            foreach (AsnCollectedMessage mqMessage in mqMessages)
            {
                AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(mqMessage);
            }
            //自动交叉库存
            originalCrossNo = AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(asnList, collectDetailIdList);
            // The ERP upload runs after cross-docking and can be switched off with isUploadErp.
            if (isUploadErp) AppRuntime.Service.Resolve<AsnController>().UploadAsnToErp(asnIdList);
            return originalCrossNo;
        }

        /// <summary>
        /// 收货行明细
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        /// <param name="isAutoCross"></param>
        /// <returns></returns>
        public virtual string CollectAsnDetail(List<double> asnDetailIdList, bool isAutoCross = true)
        {
            var mqMessages = new List<AsnCollectedMessage>();
            EntityList<Asn> asnList = null;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                Core.Common.DataProcessEx.SplitDataExecute<double>(asnDetailIdList, sons =>
                {
                    // The detail rows are updated in chunks inside the transaction before the
                    // notices are reloaded and validated.
                    DB.Update<AsnDetail>().Where(l => sons.Contains(l.Id)).Execute();
                });
                asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);
                var asnDetailList = asnList.SelectMany(p => p.AsnDetailList).Where(p => asnDetailIdList.Contains(p.Id)).ToList();
                // Only a collected notice that is neither from the app nor blind is refused. App
                // and blind notices can be received again.
                var existsList = asnList.Where(p => p.AsnSource != AsnSource.APP && p.IsBlind==false && p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(string.Join(",", existsList)));
                }
                existsList = asnList.Where(p => p.IsRelease == false).Select(p => p.No).Distinct().ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]未释放，不能收货！".L10nFormat(string.Join(",", existsList)));
                }
                // A line can be received only while it is audited or partly collected.
                existsList = asnDetailList.Where(p => p.AsnState != AsnState.Audit && p.AsnState != AsnState.PartCollect)
                                        .Select(p => p.LineNo).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("行号[{0}]的明细不是审核、部分收货状态，不能收货！".L10nFormat(string.Join(",", existsList)));
                }

                // Lines in a mixed package cannot be received one by one. The caller must receive
                // the whole notice.
                AppRuntime.Service.Resolve<AsnService>().ValidIsMixPackAsnSn(asnDetailIdList, "存在混包，请整单收货".L10N());

                asnList.ForEach(asn =>
                {
                    CollectHandle handle = new CollectHandle();
                    // The full list of detail ids is passed to every notice's handler, which may
                    // include ids that belong to other notices.
                    var mqMessage = handle.Execute(asn, asnDetailIdList);
                    mqMessages.Add(mqMessage);
                });
                ts.Complete();
            }
            foreach (AsnCollectedMessage mqMessage in mqMessages)
            {
                try
                {
                    AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(mqMessage);
                }
                catch (Exception)
                {
                    // Any publish error is reported as a missing MQ connection. The receipt was
                    // already committed, so the data stays received even though the call fails.
                    throw new ValidationException("检查是否没有配置MQ链接".L10N());
                }
            }
            // Cross-docking is skipped when isAutoCross is false, and then an empty string is
            // returned.
            return isAutoCross ? AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(asnList, asnDetailIdList) : string.Empty;
        }
        /// <summary>
        /// 收货行明细(退料单件收货)
        /// </summary>
        /// <param name="asnDetailIdList"></param>
        /// <param name="isAutoCross"></param>
        /// <returns></returns>
        public virtual string CollectReturnMaterialAsnDetail(List<ReturnMaterialSnData> snDatas, List<double> asnDetailIdList,string locationStr,double warehouseId, bool isAutoCross = true)
        {
            var mqMessages = new List<AsnCollectedMessage>();
            EntityList<Asn> asnList = null;
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                EntityList<AsnDetail> asnDetails = this.Query<AsnDetail>().Where(w => asnDetailIdList.Contains(w.Id)).ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty()); 
                // The location must exist in the given warehouse and be in Normal state. This is
                // checked before any quantity changes.
                StorageLocation location = this.Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.Code == locationStr && p.State == StorageLocationState.Normal).FirstOrDefault();
                if (location == null)
                    throw new ValidationException("库位[{0}]不存在或者未启用".L10nFormat(locationStr));
                foreach (var dtl in asnDetails)
                {
                    var datas = snDatas.Where(w=>w.DtlId == dtl.Id).ToList();
                    // A null actual quantity counts as 0, so the scanned quantities add to it. For
                    // example, null plus scans of 1 and 2 gives 3.
                    if (!dtl.ActualQty.HasValue)
                        dtl.ActualQty = 0;
                    datas.ForEach(s=> {
                        // Quantities are added to what was already received. Details with no scans
                        // keep their quantity and location.
                        dtl.ActualQty += s.Qty;
                        dtl.ReceiveStorageLocationId = location.Id;
                    });
                }
                // The changed quantities are saved inside the transaction, so a later validation
                // failure rolls them back as well.
                RepositoryFactory.Save(asnDetails);
                Core.Common.DataProcessEx.SplitDataExecute<double>(asnDetailIdList, sons =>
                {
                    DB.Update<AsnDetail>().Where(l => sons.Contains(l.Id)).Execute();
                });
                asnList = AppRuntime.Service.Resolve<AsnService>().GetAsnListByDetailId(asnDetailIdList);
                var asnDetailList = asnList.SelectMany(p => p.AsnDetailList).Where(p => asnDetailIdList.Contains(p.Id)).ToList();
                var existsList = asnList.Where(p => p.AsnSource != AsnSource.APP && p.IsBlind == false && p.AsnState == AsnState.Collect).Select(p => p.No).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]已经有收货,不能再次收货!".L10nFormat(string.Join(",", existsList)));
                }
                existsList = asnList.Where(p => p.IsRelease == false).Select(p => p.No).Distinct().ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("ASN[{0}]未释放，不能收货！".L10nFormat(string.Join(",", existsList)));
                }
                existsList = asnDetailList.Where(p => p.AsnState != AsnState.Audit && p.AsnState != AsnState.PartCollect)
                                        .Select(p => p.LineNo).ToList();
                if (existsList.Count > 0)
                {
                    throw new ValidationException("行号[{0}]的明细不是审核、部分收货状态，不能收货！".L10nFormat(string.Join(",", existsList)));
                }

                AppRuntime.Service.Resolve<AsnService>().ValidIsMixPackAsnSn(asnDetailIdList, "存在混包，请整单收货".L10N());

                asnList.ForEach(asn =>
                {
                    CollectHandle handle = new CollectHandle();
                    var mqMessage = handle.Execute(asn, asnDetailIdList);
                    mqMessages.Add(mqMessage);
                });
                ts.Complete();
            }
            foreach (AsnCollectedMessage mqMessage in mqMessages)
            {
                try
                {
                    AppRuntime.Service.Resolve<CommonCollectServcie>().PublishCollectedMQ(mqMessage);
                }
                catch (Exception)
                {
                    throw new ValidationException("检查是否没有配置MQ链接".L10N());
                }
            }
            // ERP upload here is not optional, and it runs before cross-docking, unlike in
            // CollectAsn.
            AppRuntime.Service.Resolve<AsnController>().UploadAsnToErp(asnList.Select(p=>p.Id).ToList());

            return isAutoCross ? AppRuntime.Service.Resolve<CommonCollectServcie>().AsnCross(asnList, asnDetailIdList) : string.Empty;
        }

        public virtual string GetDeliveryDtlProductBatchCode(string asnNo, string lineNo)
        {
            var asn = this.Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
            if (asn != null)
            {
                var asnDeliveryDetail = asn.AsnDeliveryDetailList.FirstOrDefault(w=>w.LineNo== lineNo);
                // The delivery line's Remark is returned as the batch code. An empty string means
                // either no notice or no matching line.
                return asnDeliveryDetail != null ? asnDeliveryDetail.Remark : "";
            }
            return "";
        }

    }
}

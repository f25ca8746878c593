/*
 * Creates serial-number packing labels for a receipt line and sends chosen receipts to ERP.
 * CreateLabelData turns each serial number and quantity pair into a PackingLabelEx and a linked
 * PackingLabelSn. It collects both kinds in lists during the loop and inserts them afterwards in
 * two batch calls, labels first. UploadAsnToErp does nothing unless ERP upload is enabled. It
 * loads the requested receipts and drops any whose order type and transaction match a function
 * transaction flagged NotUploadErp. Inbound receipts in certain states go to
 * AsnServiceUploadController, and every other order type goes to ReceiptController's scan upload
 * task.
 */
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data.Transaction;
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
            // Both lists grow by one entry per dictionary entry, so the two inserts receive equal
            // counts; an empty snDicts leads to two inserts of empty lists.
            EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
            EntityList<PackingLabelSn> snLabels = new EntityList<PackingLabelSn>();
            snDicts.ForEach(sn =>
            {
                PackingLabelEx labelEx = new PackingLabelEx();
                // The Id must be generated before RootId and the SN row read it; setting RootId to
                // its own Id makes each label its own root.
                labelEx.GenerateId();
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
                // The dictionary key becomes the label number and the value its quantity, so an
                // entry ("SN001", 1) yields label No "SN001" with Qty 1.
                labelEx.No = sn.Key;
                labelEx.PackageNo = string.Empty;
                labelEx.PackingTypeId = itemPackageRuleDetail.PackageUnitId;
                labelEx.Qty = sn.Value;
                labelEx.SourceData = asnDtl.LineNo;
                labelEx.SourceId = asnDtl.Id;
                labelEx.SourceType = "返还单创建".L10N();
                labelEx.SupplierId = asn.SupplierId;
                // With a null newLot the null-conditional reads leave Lot and every lot attribute
                // null instead of throwing.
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
                // Reading ItemId.Value requires the receipt detail to have an item set.
                snLabel.ItemId = labelEx.ItemId.Value;
                snLabel.SNState = SNState.InAsn;
                snLabel.WarehouseId = asn.WarehouseId;
                snLabel.StorageLocationId = asnDtl.ReceiveStorageLocationId;
                // An empty LPN is stored as "*", the same placeholder used for project, task and
                // storer below.
                snLabel.Lpn = asnDtl.Lpn.IsNotEmpty() ? asnDtl.Lpn : "*";
                snLabel.OnhandState = OnhandState.Normal;
                snLabel.ProjectNo = "*";
                snLabel.TaskNo = "*";
                snLabel.StorerCode = "*";
                snLabel.ItemExtProp = asnDtl.ItemExtProp;
                snLabel.ItemExtPropName = asnDtl.ItemExtPropName;
                snLabels.Add(snLabel);
            });

            // Labels are inserted before the SN rows, whose PackingLabelId points at these label
            // Ids.
            AppRuntime.Service.Resolve<PackingLabelExService>().InsertPackingLabels(labels);
            AppRuntime.Service.Resolve<PackingLabelSnService>().InsertPackingLabelSns(snLabels);
        }


        /// <summary>
        /// 收货上传ERP
        /// </summary>
        /// <param name="asnIdList">AsnId集合</param>
        [ApiService("上传ASN至ERP")]
        public virtual void UploadAsnToErp([ApiParameter("AsnId集合")] List<double> asnIdList)
        {
            // The whole upload is passed as a delegate to AsyncHelper.InvokeSafe rather than run
            // directly in the calling method's body.
            AsyncHelper.InvokeSafe(() =>
            {
                var IUpLoad = AppRuntime.Service.Resolve<IErpUpload>();
                var IsUpLoad = IUpLoad.GetErpIsUpLoad();
                // When ERP upload is switched off, the method returns without querying anything.
                if (IsUpLoad)
                {
                    // Ids in asnIdList that match no receipt are simply absent from the result.
                    var asnList = Query<Asn>().Where(p => asnIdList.Contains(p.Id)).ToList();
                    // Function is eager-loaded because the filter below reads t.Function.OrderType
                    // for every receipt.
                    var trans = Query<FunctionTransaction>().Where(t => t.NotUploadErp == true).ToList(eagerLoading: new EagerLoadOptions().LoadWith(FunctionTransaction.FunctionProperty));
                    var asnLisst = new EntityList<Asn>();
                    foreach (var item in asnList)
                    {
                        // A receipt is skipped when a flagged transaction has both its order type
                        // and its TransactionId, e.g. same order type and TransactionId 7 on both.
                        var isHas = trans.Any(t => t.Function.OrderType == item.OrderType && t.TransactionId == item.TransactionId);
                        if (!isHas)
                            asnLisst.Add(item);
                    }
                    foreach(var asn in asnLisst)
                    {
                        if (asn.OrderType == OrderType.Inbound)
                        {
                            // Inbound receipts outside these four states are not uploaded here.
                            if (asn.AsnState == AsnState.Inspection || asn.AsnState == AsnState.PartQuaInspection || asn.AsnState == AsnState.QuaInspection || asn.AsnState == AsnState.Collect)
                            {
                                // Each receipt is wrapped in its own one-element list, so every
                                // upload call handles a single receipt.
                                var list = new List<Asn>() { asn };
                                AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadTransactionsToInf(list, asn.OrderType,
                                cloudType: 1);
                            }
                        }
                        else
                        {
                            // Non-inbound receipts are sent through the scan upload path,
                            // identified only by the receipt Id as BillId.
                            ScanSubmitTaskData ts = new ScanSubmitTaskData { BillId = asn.Id };
                            AppRuntime.Service.Resolve<ReceiptController>().ScanUploadErpTask(ts);
                        }
                    }
                }
            });
        }


    }
}

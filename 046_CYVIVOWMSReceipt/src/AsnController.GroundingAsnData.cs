/*
 * Supports putaway ("grounding") of inbound receipts: it builds an ASN header and its detail
 * lines, creates package labels and serial records for the received quantity, validates details
 * before putaway, and turns details or disk records into stock-transfer and task-finish entries
 * that the caller collects in shared lists. SetAsnDetailDatas links each line through asn.Id, so
 * the header must get its id from SetAsnData first. AddPackLabelByOnhandInit copies lot, batch and
 * dates from an already filled detail. UpdatePackingLabelByRootId separately reattaches content
 * labels to the pallet label whose number matches their PackageNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.Packages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Packages.Packages;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    ///  入库控制器
    /// </summary>
    public partial class AsnController : DomainController
    {
        #region 出入库标签
        /// <summary>
        /// Reattaches labels to their pallet label. A pallet is a label whose No equals another
        /// label's PackageNo. Example: labels A and B carry PackageNo "P1", and label P1 exists.
        /// Then A and B get PackageNo "P1" and P1's RootId. A PackageNo with no matching label is
        /// skipped.
        /// </summary>
        public virtual void UpdatePackingLabelByRootId(EntityList<PackingLabelEx> labels)
        {
            // Both dictionaries are keyed by label No and keep only the first label per No, so
            // duplicate numbers update just one entity each.
            var rootLabels = labels.GroupBy(p => p.No).ToDictionary(p => p.Key, p => p.FirstOrDefault());
            var packLabels = labels.GroupBy(p => p.No).ToDictionary(p => p.Key, p => p.FirstOrDefault()); //商品标签
            var _PackingLabelExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            //匹配托盘
            var noList = labels.Where(p => p.PackageNo != "").Select(p => p.PackageNo).Distinct().ToList();
            // Each distinct non-empty PackageNo is handled once.
            foreach (var packageNo in noList)
            {
                if (packLabels.TryGetValue(packageNo, out var palletlable))
                {

                    // These are the distinct label numbers inside this package. They are used as a
                    // lookup set against rootLabels.
                    var noDic = labels.Where(p => p.PackageNo == packageNo).Select(p => p.No).Distinct().ToDictionary(p => p, p => p);

                    var datas = rootLabels.Where(p => noDic.ContainsKey(p.Key)).Select(p => p.Value);

                    var packLabelIds =
                            datas.Select(p => p.Id).ToList();
                    // PackageNo is written before RootId, and both updates go through the service
                    // by label id.
                    _PackingLabelExService.UpdatePackingLabels(packLabelIds, query =>
                    {
                        query.Set(p => p.PackageNo, packageNo);
                    });
                    _PackingLabelExService.UpdatePackingLabelByRootId(packLabelIds, palletlable.RootId);
                }
            }

        }
        #endregion
        #region //上架操作
        /// <summary>
        /// 设置单头数据
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="data"></param>
        /// <param name="remark"></param>
        private void SetAsnData(Asn asn, AsnGroundingData data, string remark)
        {
            // Gives the header a new id here, because detail lines copy asn.Id as their foreign
            // key.
            asn.GenerateId();
            asn.OrderType = (OrderType)data.OrderType;
            asn.TransactionId = data.TransactionId;
            asn.DeliveryDate = DateTime.Now; // 预计到货时间 
            asn.Connecter = string.Empty; //联系人  
            asn.Remark = remark;     //备注      
            asn.AsnSource = AsnSource.Init; //来源
            // The header is created directly in Grounding state and already released, with the
            // current user and time as approver. It skips the earlier receipt and inspection
            // states that GroudingCheck requires of existing details.
            asn.AsnState = AsnState.Grounding; //状态
            asn.WarehouseId = data.WarehouseId;//仓库
            asn.PrepareState = GoodsPrepareState.Delivered; //送货
            // "*" is the placeholder for project, task and shipper fields. The serial records
            // built later copy ProjectNo, TaskNo and ShipperCode from here.
            asn.ProjectNo = "*";//项目
            asn.TaskNo = "*";//任务号 
            asn.IsRelease = true;  //否发布 
            asn.ReleaserId = AppRuntime.IdentityId;  //审核人  
            asn.ReleaseDate = System.DateTime.Now; // 审核时间   
            asn.IsEnableDelivery = false; // 启用发货  
            asn.IsDelivery = false;   // 是否发货
            asn.ShipperCode = "*";  //货主编码
            asn.ShipperName = "*";// 货主名称
        }
        /// <summary>
        /// 设置明细数据
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <param name="data"></param>
        /// <param name="p"></param>
        /// <param name="item"></param>
        /// <param name="loc"></param>
        /// <param name="itemPackageRule"></param>
        /// <param name="itemPackageRuleDetail"></param>
        private void SetAsnDetailDatas(Asn asn, AsnDetail asnDetail, AsnGroundingData data, AsnGroundingDtlData p, Item item, StorageLocation loc, ItemPackageRule itemPackageRule, ItemPackageRuleDetail itemPackageRuleDetail)
        {
            // Every quantity field is set from p.Qty, so the line counts as fully received, fully
            // qualified and fully put away, with zero unqualified and zero still to put away.
            asnDetail.ExpectQty = p.Qty;
            // Volume and weight are per-unit values times the quantity, and a missing item value
            // counts as 0. Example: quantity 10 × volume 0.2 gives 2.
            asnDetail.Volume = asnDetail.ExpectQty * (item.Volume.GetValueOrDefault());
            asnDetail.Weight = asnDetail.ExpectQty * (item.Weight.GetValueOrDefault());
            // OrderNo takes the generated lot number from the request. AddPackLabelByOnhandInit
            // later copies it onto the label.
            asnDetail.OrderNo = data.GenerateLotNo;
            asnDetail.AsnState = AsnState.Grounding;
            asnDetail.ReceiveStorageLocationId = loc.Id;
            asnDetail.ReceiveStorageLocation = loc;
            asnDetail.CollectById = AppRuntime.IdentityId;
            asnDetail.CollectDate = System.DateTime.Now; ;
            asnDetail.ItemPackageRuleId = itemPackageRule.Id;
            asnDetail.ItemPackageRule = itemPackageRule;
            asnDetail.ItemId = p.ItemId;
            asnDetail.ItemExtProp = p.ItemExtProp;
            asnDetail.ItemExtPropName = p.ItemExtPropName;
            asnDetail.Item = item;
            asnDetail.ItemPackQty = itemPackageRuleDetail.Qty;
            asnDetail.ItemPackageRuleDetailId = itemPackageRuleDetail.Id;
            asnDetail.ItemPackageRuleDetail = itemPackageRuleDetail;
            asnDetail.AsnId = asn.Id;
            asnDetail.Asn = asn;
            asnDetail.Lot = p.LotCode;
            asnDetail.ActualQty = p.Qty;
            asnDetail.QuaInspectionState = QuaInspectionState.NoNeed;
            asnDetail.InspectionResult = InspectionResult.Qualified;
            asnDetail.QualifiedQty = p.Qty;
            asnDetail.UnQualifiedQty = decimal.Zero;
            asnDetail.GroundingQty = p.Qty;
            asnDetail.UnGroundingQty = decimal.Zero;
            asnDetail.LotAtt04 = p.ProductBatch;
        }
        /// <summary>
        /// 插入标签
        /// </summary>
        /// <param name="asn"></param>
        /// <param name="asnDetail"></param>
        /// <param name="data"></param>
        /// <param name="itemStockData"></param>
        /// <param name="packageUnit"></param>
        /// <param name="labelSns"></param>
        /// <returns></returns>
        private PackingLabelEx AddPackLabelByOnhandInit(Asn asn, AsnDetail asnDetail, AsnGroundingDtlData data, ItemStockData itemStockData, PackingUnit packageUnit, EntityList<PackingLabelSn> labelSns)
        {
            // Builds one label for one received serial/label number. Its RootId is its own Id, so
            // it starts as a top-level label until UpdatePackingLabelByRootId attaches it to a
            // pallet. Nothing here saves it; the label is returned and any serial record is
            // appended to the caller's labelSns.
            PackingLabelEx packingLabelEx = new PackingLabelEx();
            packingLabelEx.GenerateId();
            packingLabelEx.RootId = packingLabelEx.Id;
            packingLabelEx.No = data.Sn;
            packingLabelEx.Qty = data.Qty;
            packingLabelEx.PackageNo = data.PackageNo;
            packingLabelEx.Lot = asnDetail.Lot;
            packingLabelEx.ProductionDate = asnDetail.LotAtt01;
            packingLabelEx.InvalidDate = asnDetail.LotAtt02;
            // This value is overwritten below by data.ProductBatch, so the request's batch is the
            // one that remains.
            packingLabelEx.ProductBatch = asnDetail.LotAtt04;
            packingLabelEx.AsnNo = asn.No;
            packingLabelEx.OrderNo = asnDetail.OrderNo;
            packingLabelEx.GenerateDate = System.DateTime.Now;
            packingLabelEx.IsPrinted = false;
            packingLabelEx.PrintTimes = 0;
            packingLabelEx.IsScrapped = false;
            packingLabelEx.PrintDate = null;
            packingLabelEx.SourceType = "ASN";
            packingLabelEx.SourceData = asnDetail.LineNo;
            packingLabelEx.SourceId = asnDetail.Id;
            packingLabelEx.CollectTime = asnDetail.CollectDate; //收货日期
            packingLabelEx.AsnCreateTime = asnDetail.CreateDate; //下达日期
            packingLabelEx.Remarks = asnDetail.Remark;
            packingLabelEx.ItemId = asnDetail.ItemId;
            packingLabelEx.ItemExtProp = asnDetail.ItemExtProp;
            packingLabelEx.ItemExtPropName = asnDetail.ItemExtPropName;
            packingLabelEx.SupplierId = asn.SupplierId;
            packingLabelEx.CustomerId = asn.CustomerId;
            packingLabelEx.ItemPackageRuleId = asnDetail.ItemPackageRuleId;
            packingLabelEx.PackingTypeId = packageUnit.Id;
            packingLabelEx.ProductBatch = data.ProductBatch;
            packingLabelEx.IsCollect = true;
            // Purchase-unit quantity is filled only for lines from a purchase order with a
            // positive conversion factor, which also rules out division by zero. Example: Qty 12
            // with ConvertFigre 5 gives 2.4, rounded to 5 decimals.
            if (asnDetail.PurchaseOrderDetailId != null && asnDetail.ConvertFigre > decimal.Zero)
            {
                packingLabelEx.PurchaseUnit = asnDetail.PurchaseUnit;
                packingLabelEx.PurchaseQty = Math.Round(packingLabelEx.Qty / asnDetail.ConvertFigre, 5); //单位换算
            }
            // A serial record is created only when the stock data says the item is
            // serial-numbered. A null itemStockData skips this block.
            if (itemStockData?.IsSerialNumber is true)
            {
                PackingLabelSn packingLabelSn = new PackingLabelSn();
                packingLabelSn.Sn = data.Sn;
                packingLabelSn.PackingLabelId = packingLabelEx.Id;
                packingLabelSn.ItemId = data.ItemId;
                packingLabelSn.SNState = SNState.Receipt;
                packingLabelSn.WarehouseId = asn.WarehouseId;
                packingLabelSn.ProjectNo = asn.ProjectNo;
                packingLabelSn.TaskNo = asn.TaskNo;
                packingLabelSn.ItemExtProp = asnDetail.ItemExtProp;
                packingLabelSn.ItemExtPropName = asnDetail.ItemExtPropName;
                packingLabelSn.StorerCode = asn.ShipperCode;
                packingLabelSn.OnhandState = OnhandState.Free;
                packingLabelEx.IsSequence = true;
                // In the per-item serial model the serial is tied directly to the receiving
                // location, with "*" as the LPN.
                if (itemStockData.SerialModel is SerialModel.Item)
                {
                    packingLabelSn.StorageLocationId = asnDetail.ReceiveStorageLocationId;
                    packingLabelSn.Lpn = "*";
                }
                labelSns.Add(packingLabelSn);
            }

            return packingLabelEx;
        }
        /// <summary>
        /// 上架验证
        /// </summary>
        /// <param name="asnDetailList"></param>
        /// <param name="asnDetailIdList"></param>
        private void GroudingCheck(EntityList<AsnDetail> asnDetailList, List<double> asnDetailIdList)
        {
            // Any difference between the loaded details and the requested ids is treated as
            // details missing from the system.
            if (asnDetailList.Count != asnDetailIdList.Count)
                throw new ValidationException("您想收货的ASN单明细不存在于系统！".L10N());

            // Only lines in PartQuaInspection, QuaInspection or PartGrounding state may be put
            // away. All offending line numbers are reported together.
            var nameList = asnDetailList.Where(p => p.AsnState != AsnState.QuaInspection && p.AsnState != AsnState.PartQuaInspection &&
            p.AsnState != AsnState.PartGrounding).Select(p => p.LineNo).ToList();
            if (nameList.Count > 0)
                throw new ValidationException("行号为:{0}的明细不是部分质检、已质检、部分上架，不能上架！".L10nFormat(string.Join(",", nameList)));

            if (asnDetailList.Any(f => f.UnGroundingQty <= decimal.Zero))
            {
                throw new ValidationException("未上架数必需大于0！".L10N());
            }
            // All lines in one putaway must share a single ERP sub-warehouse (ToErpWarehouseId).
            if (asnDetailList.Select(p => p.ToErpWarehouseId).Distinct().Count() > 1)
                throw new ValidationException("所有上架明细的Erp子库必需一致".L10N());

            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();
            // Serial consistency check: the labels of all serials on these lines are grouped by
            // RootId. The quantities in each group must add up to the root label's quantity.
            // Example: a pallet of 10 with serial labels 4 and 6 passes, while 4 and 5 throws.
            var sn = asnService.GetAsnSn(asnDetailIdList);
            if (sn.Count > 0)
            {
                List<string> snList = sn.Select(a => a.SN).Distinct().ToList();
                var snPackLabels = labelService.GetLabelBaseDatas(snList, false);
                List<double> labelIds = snPackLabels.Select(a => a.RootId).Distinct().ToList();
                var labels = labelService.GetLabelBaseDatas(labelIds, false);
                snPackLabels.GroupBy(a => a.RootId).ForEach(p =>
                {
                    var label = labels.FirstOrDefault(b => b.Id == p.Key);
                    var qty = p.Sum(b => b.Qty);
                    if (label.Qty != qty) throw new ValidationException("序列号的汇总数量{2}不等于最上级条码[{0}]的数量{1}".L10nFormat(label.No, label.Qty, qty));
                });
            }

        }
        private void ItemStockCheck(ItemStockData itemStockData, AsnDetail q)
        {
            // Runs only for serial-numbered items in the per-item serial model on lines not
            // flagged IsEncodingDisk. Any other combination passes without checks.
            if (itemStockData?.IsSerialNumber is true && itemStockData.SerialModel is SerialModel.Item
                  && q.IsEncodingDisk == false)
            {
                var asnService = AppRuntime.Service.Resolve<AsnService>();
                var labelService = AppRuntime.Service.Resolve<PackingLabelExService>();
                var sn = asnService.GetAsnSn(q.Id);
                List<string> snList = sn.Select(a => a.SN).ToList();
                var labels = labelService.GetLabelBaseDatas(snList, false);
                // The labels of this line's serials must add up exactly to the line's actual
                // quantity. Example: ActualQty 8 with labels 5 and 3 passes.
                var packListQty = labels.Sum(p => p.Qty);
                if (q.ActualQty != packListQty)
                    throw new ValidationException("明细行号:{0}中的实到数量{1}与标签表的数量{2}不一致".L10nFormat(q.LineNo, q.ActualQty, packListQty));
            }
        }
        /// <summary>
        /// Turns a whole detail line into one transfer of its GroundingQty from the receiving
        /// location to the putaway location. LPN and onhand state stay unchanged. The same
        /// StockTrans object is shared by the inventory entry and the task-finish entry.
        /// </summary>
        private void SetTranDataByAsnDetail(AsnDetail q, List<InvCollectData> collectDatas, List<TaskFinishData> taskFinishDataList, Lot lot, OnhandState onhandState, List<double> empIdList, InvTransactionData transDatas)
        {
            StockTrans stock = new StockTrans
            {
                FromLocationId = q.ReceiveStorageLocationId,
                FromLpn = q.Lpn,
                FromOnhandState = onhandState,

                ToLocationId = q.GroudingStorageLocationId.Value,
                ToLpn = q.Lpn,
                ToOnhandState = onhandState,
                Qty = q.GroundingQty
            };
            InvCollectData invCollectData = new InvCollectData
            {
                item = q.Item,
                lot = lot,
                stockTrans = stock,
                baseTransactionData = transDatas,

                ItemExtProp = q.ItemExtProp,
                ItemExtPropName = q.ItemExtPropName
            };

            collectDatas.Add(invCollectData);
            // Both BillDtlId and TaskSourceId are the detail id here. It reads the order type
            // through q.Asn, so the detail's Asn must be loaded.
            taskFinishDataList.Add(new TaskFinishData
            {
                OrderType = q.Asn.OrderType,
                EmployeeIdList = empIdList,
                BillDtlId = q.Id,
                TaskSourceId = q.Id,
                LotId = lot.Id,
                StockTrans = stock,
            });
        }
        /// <summary>
        /// Same as SetTranDataByAsnDetail, but for one disk record of a line: it moves the disk's
        /// own Qty from its advised location to its putaway location under the disk's LPN.
        /// </summary>
        private void SetTranDataByAsnDisk(AsnDisk b, AsnDetail q,
            List<InvCollectData> collectDatas, List<TaskFinishData> taskFinishDataList,
           Lot lot, OnhandState onhandState, List<double> empIdList, InvTransactionData transDatas)
        {
            // Both location ids on the disk must have values, or .Value throws.
            StockTrans stock = new StockTrans
            {
                FromLocationId = b.AdviseStorageLocationId.Value,
                FromLpn = b.Lpn,
                FromOnhandState = onhandState,

                ToLocationId = b.GroundingStorageLocationId.Value,
                ToLpn = b.Lpn,
                ToOnhandState = onhandState,
                Qty = b.Qty
            };
            InvCollectData invCollectData = new InvCollectData
            {
                item = q.Item,
                lot = lot,
                stockTrans = stock,
                baseTransactionData = transDatas,

                ItemExtProp = q.ItemExtProp,
                ItemExtPropName = q.ItemExtPropName
            };

            collectDatas.Add(invCollectData);
            // TaskSourceId is the disk id while BillDtlId stays the detail id, so tasks are
            // matched per disk but booked to the line. The order type comes from q.AsnOrderType
            // rather than q.Asn.
            taskFinishDataList.Add(new TaskFinishData
            {
                OrderType = q.AsnOrderType,
                EmployeeIdList = empIdList,
                BillDtlId = q.Id,
                TaskSourceId = b.Id,
                LotId = lot.Id,
                StockTrans = stock,
            });
        }
        #endregion


    }
}

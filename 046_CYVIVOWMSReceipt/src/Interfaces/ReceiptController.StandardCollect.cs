/*
 * Serves the handheld receiving calls for standard receipt, production material return and
 * order-based receipt, each resolving its services through AppRuntime.Service and copying entity
 * fields into flat data objects. Standard receipt lists receivable ASN rows, reads an item's
 * serial, batch and lot-attribute settings, resolves scanned barcodes in collect or non-collect
 * mode, then hands the whole submission to StandardCollectService. Material return lists grouped
 * unreceived lines, checks each scanned serial against the ASN's serial records, then posts the
 * collected serials with their distinct detail ids. No state is kept between calls; ids and order
 * type come back from the client, and every rejection is a localized ValidationException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Transactions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Receipt.Interfaces.Datas;
using CYVIVO.Api;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    public partial class ReceiptController : DomainController
    {
        #region 标准收货
        /// <summary>
        /// 标准收货：获取ASN明细
        /// </summary>
        /// <returns></returns>
        [ApiService("标准收货：获取ASN明细")]
        [return: ApiReturn("标准收货:获取ASN明细。参数类型：List<StandardCollectDetailData>")]
        public virtual List<StandardCollectDetailData> GetStandardCollectDetailDatas([ApiParameter("ASN单号")]string asnNo)
        {
            // Stays empty, and is returned empty, when the ASN has no qualifying rows.
            List<StandardCollectDetailData> rst = new List<StandardCollectDetailData>();
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            var asn = asnService.GetAsn(asnNo);
            // An unknown ASN number is rejected, so later steps can assume an ASN record exists.
            if (asn == null)
            {
                throw new ValidationException("单据不存在：ASN单号{0}".L10nFormat(asnNo));
            }
            //预送货单的单据详情
            if (asn.IsDelivery)
            {
                // For a delivery ASN, rows are built only while no detail has reached Audit state;
                // once any detail is Audit, this branch adds nothing and the method returns an
                // empty list.
                var isAudit = asn.AsnDetailList.Any(t => t.AsnState == AsnState.Audit);
                if (!isAudit)
                {
                    // Delivery details come with view properties loaded, so item code, name and
                    // unit names are available without further queries.
                    var deliveryDtlList = asnService.GetAsnDeliveryDetails(asn.Id, null, "", new EagerLoadOptions().LoadWithViewProperty());
                    // One row per item and extension-property name, so several delivery lines for
                    // the same item merge. For example, lines expecting 10 and 5 with 1 cancelled
                    // and 4 received give CanRecQty 15 - 1 - 4 = 10. These rows carry no
                    // AsnDetailId or lot attributes.
                    deliveryDtlList.GroupBy(p => new { p.ItemId, p.ItemExtPropName }).ForEach(q =>
                    {
                        // A GroupBy group always has at least one element, so dtl is never null
                        // here; the first line supplies the descriptive item fields for the whole
                        // group.
                        var dtl = q.FirstOrDefault();
                        StandardCollectDetailData item = new StandardCollectDetailData
                        {
                            ItemId = dtl.ItemId,
                            ItemCode = dtl.ItemCode,
                            ItemName = dtl.ItemName,
                            ItemUnitName = dtl.ItemUnitName,
                            ItemExtPropName = dtl.ItemExtPropName,
                            CanRecQty = q.Sum(f => f.ExpectQty) - q.Sum(f => f.CancelQty) - q.Sum(f => f.ReceiveQty),
                        };
                        rst.Add(item);
                    });
                }
            }
            else
            {
                // Only details in Audit or PartCollect state are loaded; details in any other
                // state never appear in the list.
                var dtlList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetailsByState(asn.Id, new List<AsnState> { AsnState.Audit, AsnState.PartCollect }, new EagerLoadOptions().LoadWithViewProperty());
                //资源界面要求，采集模式需要将审核状态的明细加载出来供选择
                dtlList.OrderBy(f => f.LineNo).ForEach(p =>
                {
                    // Each detail gives its own row, with its own id and receivable quantity,
                    // because the submit receives against the one detail id it is given.
                    decimal actualQty = 0.0M;
                    //若为部分收货状态  则已收货数量为实收数量 超收数量  未收对应部分 若审核状态 实收与超收为0
                    if (p.AsnState == AsnState.PartCollect)
                    { actualQty = (p.ActualQty > 0.0m ? p.ActualQty.Value : 0.0m); }

                    // CanRecQty is the expected quantity minus what was already received: an Audit
                    // detail with ExpectQty 20 gives 20, a PartCollect detail with ExpectQty 20
                    // and ActualQty 8 gives 12. A null ActualQty fails the > 0 test and counts as
                    // 0. LotAtt03 is filled from CollectDate rather than a LotAtt03 field.
                    var obj = new StandardCollectDetailData
                    {
                        AsnDetailId = p.Id,
                        ItemId = p.ItemId,
                        ItemCode = p.ItemCode,
                        ItemName = p.ItemName,
                        ItemUnitName = p.ItemUnitName,
                        ItemExtPropName = p.ItemExtPropName,
                        CanRecQty = p.ExpectQty - actualQty,

                        LotAtt01 = p.LotAtt01,
                        LotAtt02 = p.LotAtt02,
                        LotAtt03 = p.CollectDate,
                        LotAtt04 = p.LotAtt04,
                        LotAtt05 = p.LotAtt05,
                        LotAtt06 = p.LotAtt06,
                        LotAtt07 = p.LotAtt07,
                        LotAtt08 = p.LotAtt08,
                        LotAtt09 = p.LotAtt09,
                        LotAtt10 = p.LotAtt10,
                        LotAtt11 = p.LotAtt11,
                        LotAtt12 = p.LotAtt12,

                        RecStorageLocationCode = p.ReceiveStorageLocationCode,//收货库位
                        RecLpn = p.Lpn,//LPN
                        LotCode = p.Lot//预留批次号
                    };
                    rst.Add(obj);
                });
            }
            // The order is by detail LineNo for normal ASNs; delivery rows follow the order of the
            // grouping.
            return rst;
        }

        /// <summary>
        /// 标准收货：获取是否导入序列号和批次方案
        /// </summary>
        /// <param name="asnDetailId">ASN明细Id</param>
        /// <returns></returns>
        [ApiService("标准收货：获取是否导入序列号和批次方案")]
        [return: ApiReturn("标准收货:获取是否导入序列号和批次方案。参数类型：CheckSnAndItemProgram")]
        public virtual CheckSnAndItemProgram
            GetCheckSnAndItemProgram([ApiParameter("ASN明细Id")]double? asnDetailId, [ApiParameter("物料Id")]double itemId, [ApiParameter("LPN")] string lpn)
        {
            // Despite the variable name, this is the ItemExtController; it supplies both the stock
            // data and the serial and batch checks further down.
            var itemRepository = AppRuntime.Service.Resolve<ItemExtController>();
            var rst = new CheckSnAndItemProgram();

            // A null or non-positive asnDetailId fails the lifted comparison below, so the
            // serial-import flag stays false without querying the ASN.
            rst.IsImportedSn = false;
            //判断ASN对应的物料是否需要导入序列号
            if (asnDetailId > 0)
            {
                // The check is made for the given detail and LPN together.
                rst.IsImportedSn = AppRuntime.Service.Resolve<AsnService>().CheckIsExistsSn(asnDetailId.Value,lpn);
            }

            // Each batch program detail adds one entry to each of the three lists, so the same
            // index across IsVisibleLotList, LotTextList and DataTypeList describes one lot
            // attribute. The enum Type is stored as its integer value.
            var itemBatchProgramDetailList = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(itemId);
            itemBatchProgramDetailList.ForEach(p =>
            {
                rst.IsVisibleLotList.Add(p.InputType);
                rst.LotTextList.Add(p.Name);
                rst.DataTypeList.Add((int)p.Type);
            });

            // The stock data is read once and passed to both checks, so they judge the same item
            // record.
            var itemStockData = itemRepository.GetItemStockData(itemId);

            //判断该物料是否需要导入序列号
            rst.IsSerialNumber = itemRepository.CheckIsSerialNumber(itemStockData);
            //判断该物料是否需要导入批次
            rst.IsBatch = itemRepository.CheckIsBatch(itemStockData);

            return rst;
        }

        /// <summary>
        /// 标准收货：识别标签
        /// </summary>
        /// <param name="no">标签号</param>
        /// <returns></returns>
        [ApiService("标准收货：识别标签")]
        [return: ApiReturn("标准收货:识别标签。参数类型：LabelLot")]
        public virtual LabelLot ScanLabel([ApiParameter("条码")]string no)
        {
            // A barcode that matches no packing label is not an error: an empty LabelLot with
            // default ItemCode and LotCode is returned.
            LabelLot rst = new LabelLot();

            var packingLabel = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());
            if (packingLabel != null)
            {
                rst.ItemCode = packingLabel.ItemCode;
                rst.LotCode = packingLabel.Lot;
            }
            return rst;
        }
         
        /// <summary>
        /// 标准收货:扫描条码-采集模式
        /// </summary>
        /// <param name="no">标签号</param>
        /// <param name="itemId">物料Id</param>
        /// <returns></returns>
        [ApiService("标准收货:扫描条码-采集模式")]
        [return: ApiReturn("标准收货:扫描条码-采集模式。参数类型：StandardCollectScanOnData")]
        public virtual StandardCollectScanOnData StandardCollectScanOn([ApiParameter("条码")]string no, [ApiParameter("物料")]double itemId)
        {
            // Collect mode expects a barcode that is new to the system; a count above zero means
            // it was already generated and the scan is refused before any rule lookup.
            var existsNosLabel = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().CheckLabelExists(new List<string> { no });
            //判断标签是否已经生成
            if (existsNosLabel > 0)
            {
                throw new ValidationException("[采集模式]标签在标签表中已经存在".L10N());
            }

            // The item's package rule supplies the default package unit and quantity for the new
            // label.
            var packageRule = AppRuntime.Service.Resolve<Packages.PackageController>().GetSeqItemPackageRuleDetail(itemId);

            StandardCollectScanOnData rst = new StandardCollectScanOnData();
            // Without a package rule the result keeps all its default values, including unit name
            // and quantity.
            if (packageRule != null)
            {
                rst.IsInPackingLabel = false;
                rst.PackageUnitName = packageRule.PackageUnitName;
                rst.Qty = packageRule.Qty;
            }
            return rst;
        }

        /// <summary>
        /// 标准收货:扫描条码-非采集模式
        /// </summary>
        /// <param name="no">标签号</param>
        /// <returns></returns>
        [ApiService("标准收货:扫描条码-非采集模式")]
        [return: ApiReturn("标准收货:扫描条码-非采集模式。参数类型：StandardCollectScanOffData")]
        public virtual StandardCollectScanOffData StandardCollectScanOff([ApiParameter("条码")]string no)
        {
            //查找标签表中是否含有该标签
            var packingLabel = AppRuntime.Service.Resolve<CYVIVO.WMS.Labels.PackingLabelExService>().GetPackingLabel(no, false, new EagerLoadOptions().LoadWithViewProperty());
            // The label and its serial records come from this check, and the serial list feeds
            // SnListData further down.
            var snList = StandardCollectScanOffCheckLabel(packingLabel);

            // Label fields map onto the shared lot-attribute slots: ProductionDate to LotAtt01,
            // InvalidDate to LotAtt02, CollectTime to LotAtt03 and ProductBatch to LotAtt04;
            // SourceId and SourceData give the ASN detail id and line number.
            StandardCollectScanOffData rst = new StandardCollectScanOffData
            {
                No = no,
                IsInPackingLabel = true,
                AsnNo = packingLabel.AsnNo,
                AsnDetailId = packingLabel.SourceId,
                LineNo = packingLabel.SourceData,
                ItemId = packingLabel.ItemId,
                ItemCode = packingLabel.ItemCode,
                ItemName = packingLabel.ItemName,
                ItemExtPropName = packingLabel.ItemExtPropName,
                LotCode = packingLabel.Lot,
                LotAtt01 = packingLabel.ProductionDate,
                LotAtt02 = packingLabel.InvalidDate,
                LotAtt03 = packingLabel.CollectTime,
                LotAtt04 = packingLabel.ProductBatch,
                LotAtt05 = packingLabel.LotAtt05,
                LotAtt06 = packingLabel.LotAtt06,
                LotAtt07 = packingLabel.LotAtt07,
                LotAtt08 = packingLabel.LotAtt08,
                LotAtt09 = packingLabel.LotAtt09,
                LotAtt10 = packingLabel.LotAtt10,
                LotAtt11 = packingLabel.LotAtt11,
                LotAtt12 = packingLabel.LotAtt12,
                Qty = packingLabel.Qty
            };

            //判断物料是否开启属性设置，如果开启则返回属性列表供赋值 
            var rstItemBatchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgramDetail(rst.ItemId.Value);
            // Same index-aligned filling as in GetCheckSnAndItemProgram, here keyed by the label's
            // item.
            rstItemBatchProgram.ForEach(p =>
            {
                rst.IsVisibleLotList.Add(p.InputType);
                rst.LotTextList.Add(p.Name);
                rst.DataTypeList.Add((int)p.Type);
            });

            rst.No = no;
            rst.IsInPackingLabel = true;
            // Each serial record becomes one CollectDataBase using the same field mapping as the
            // label itself, so the client can show the box and its serials uniformly.
            snList.ForEach(p =>
            {
                rst.SnListData.Add(new CollectDataBase
                {
                    No = p.No,
                    AsnNo = p.AsnNo,
                    AsnDetailId = p.SourceId,
                    LineNo = p.SourceData,
                    ItemId = p.ItemId,
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtPropName = p.ItemExtPropName,
                    LotCode = p.Lot,
                    LotAtt01 = p.ProductionDate,
                    LotAtt02 = p.InvalidDate,
                    LotAtt03 = p.CollectTime,
                    LotAtt04 = p.ProductBatch,
                    LotAtt05 = p.LotAtt05,
                    LotAtt06 = p.LotAtt06,
                    LotAtt07 = p.LotAtt07,
                    LotAtt08 = p.LotAtt08,
                    LotAtt09 = p.LotAtt09,
                    LotAtt10 = p.LotAtt10,
                    LotAtt11 = p.LotAtt11,
                    LotAtt12 = p.LotAtt12,
                    Qty = p.Qty,
                });
            });


            return rst;
        }

        /// <summary>
        /// 标准收货:提交数据
        /// </summary>
        /// <param name="submmitData">提交数据</param>
        /// <returns></returns>
        [ApiService("标准收货:提交数据")]
        [return: ApiReturn("标准收货:提交数据。参数类型：StandardCollectSubmmitData")]
        public virtual bool StandardCollectSubmmit([ApiParameter("提交数据")]StandardCollectSubmmitData submmitData)
        {
            // All validation and posting happen inside StandardCollectAsn; any exception it throws
            // propagates, so true is returned only when it completes.
            var standardCollectService = AppRuntime.Service.Resolve<StandardCollectService>();
            standardCollectService.StandardCollectAsn(submmitData);
            return true;
        }
        /// <summary>
        /// 退料入库:获取生产退料ASN单收货明细数据
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="asnNo">ASN单号</param>
        /// <returns>生产退料ASN单收货明细数据</returns>
        [ApiService("退料入库:获取生产退料ASN单收货明细数据")]
        [return: ApiReturn("生产退料ASN单收货明细数据")]
        public virtual List<ReturnMaterialDtlData> GetReturnMaterialDtlList([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("ASN单号")]string asnNo)
        {
            List<ReturnMaterialDtlData> results = new List<ReturnMaterialDtlData>();

            // The converted number is used for the lookup, while the raw asnNo is what appears in
            // error messages.
            var convertedAsnNo = asnNo.ConvertKeyword();
            var eager = new EagerLoadOptions().LoadWithViewProperty();

            // One query covers warehouse ownership, release and return-order type, so a null
            // result cannot say which condition failed.
            var asn = AppRuntime.Service.Resolve<AsnService>().GetReturnMaterialAsnData(warehouseId, convertedAsnNo, eager);

            if (asn == null)
            {
                throw new ValidationException("ASN单:[{0}]不属于当前仓库或者未释放或者不是生产退料单".L10nFormat(asnNo));
            }

            // A cancelled ASN is refused even though it was found.
            if (asn.AsnState == AsnState.Cancel)
            {
                throw new ValidationException("ASN单:[{0}]状态为取消状态".L10nFormat(asnNo));
            }

            //货主为空时填充为*
            asn.ShipperCode = asn.ShipperCode.IsNullOrEmpty() ? "*" : asn.ShipperCode;

            // Every serial record of the ASN; the detail ids they reference mark which details
            // have serial data.
            var asnSnList = AppRuntime.Service.Resolve<AsnService>().GetAsnSnById(asn.Id);

            // 序列号页签对应的收货明细Id
            var asnDtlIds = asnSnList.Select(p => p.AsnDetailId).Distinct().ToList();

            //找到非序列号页签的收货明细 属于预留批次
            var asnDetailList = AppRuntime.Service.Resolve<AsnService>().GetAsnDetails(asn.Id, new EagerLoadOptions().LoadWithViewProperty());
            
            // A detail is accepted without serial records only when IsEncodingDisk is true; any
            // other detail missing from the serial list makes the whole request fail.
            var snOther = asnDetailList.Where(p => !asnDtlIds.Contains(p.Id) && p.IsEncodingDisk == false).ToList();

            if (snOther.Count > 0) throw new ValidationException("存在收货明细没有对应序列号页签数据".L10N());

            // 按物料、批次、扩展属性分组生成明细
            asnDetailList.GroupBy(p => new
            {
                p.ItemId,
                p.Lot,
                p.ItemExtProp
            }).ForEach(dtl =>
            {
                // Ids, line number and descriptive fields come from the first detail of the group
                // only. With details expecting 6 and 4 and actual 3 and null, ExpectQty is 10,
                // ReceiveQty 3 and UnReceiveQty 7. An over-received group with negative
                // UnReceiveQty is also dropped.
                var rst = new ReturnMaterialDtlData();
                var firstDtl = dtl.First();
                rst.BillId = firstDtl.AsnId;
                rst.BillNo = firstDtl.AsnNo;
                rst.BillDtlId = firstDtl.Id;
                rst.LineNo = firstDtl.LineNo;
                rst.ItemId = firstDtl.ItemId;
                rst.ItemCode = firstDtl.ItemCode;
                rst.ItemName = firstDtl.ItemName;
                rst.ItemSpecificationModel = firstDtl.ItemSpecificationModel;
                rst.ItemManagerName = firstDtl.ItemManagerName;
                rst.LotCode = firstDtl.Lot;
                rst.ItemExtPropName = firstDtl.ItemExtPropName;
                rst.ExpectQty = dtl.Sum(f => f.ExpectQty);
                decimal actQty = dtl.Sum(f => f.ActualQty.HasValue ? f.ActualQty.Value : 0.0M);
                rst.UnReceiveQty = dtl.Sum(f => f.ExpectQty) - actQty;
                rst.ReceiveQty = actQty;
                rst.ItemUnitName = firstDtl.ItemUnitName;
                rst.SupplierName = asn.SupplierName;
                rst.EnterpriseName = asn.EnterpriseName;
                rst.CustomerName = asn.CustomerName;

                // Groups that are fully received are dropped; with ExpectQty 10 and
                // ActualQty 10 the UnReceiveQty is 0 and the line is not returned.
                if (rst.UnReceiveQty > 0) results.Add(rst);
            });

            // The order follows the grouping over the loaded details.
            return results;
        }

        /// <summary>
        /// 退料入库:扫描标签号获取标签信息
        /// </summary>
        /// <param name="asnNo">ASN单号</param>
        /// <param name="scanNo">扫描标签</param>
        /// <returns>标签信息</returns>
        [ApiService("退料入库:扫描标签号获取标签信息")]
        [return: ApiReturn("标签信息")]
        public virtual ReturnMaterialSnData GetScanReturnMaterialSnData([ApiParameter("ASN单号")]string asnNo, [ApiParameter("扫描标签")]string scanNo)
        {
            // Unlike GetReturnMaterialDtlList, the ASN is matched on the raw number without
            // ConvertKeyword.
            var asn = Query<Asn>().Where(p => p.No == asnNo).FirstOrDefault();

            if (asn == null) throw new ValidationException("ASN单[{0}]不存在".L10nFormat(asnNo));

            // For ASN sources other than MesWay and Internal no serial state check is made and the
            // scan goes straight to the ASN serial lookup.
            var sn = new PackingLabelSn();

            // A MES-sourced ASN needs the serial in WaitAssemble state; an internal one needs it
            // in Created state.
            if (asn.AsnSource == AsnSource.MesWay)
            {
               //读取序列号表中是否存在该序列号
                sn = Query<PackingLabelSn>().Where(p => p.SNState == SNState.WaitAssemble && p.Sn == scanNo).FirstOrDefault();
                if (sn == null) throw new ValidationException("扫描标签[{0}]不存在于序列号状态表中或者不处于待退状态".L10nFormat(scanNo));
            }
            else if(asn.AsnSource==AsnSource.Internal)
            {
                sn = Query<PackingLabelSn>().Where(p => p.SNState == SNState.Created && p.Sn == scanNo).FirstOrDefault();
                if (sn == null) throw new ValidationException("扫描标签[{0}]不存在于序列号状态表中或者不处于创建状态".L10nFormat(scanNo));
            }

            // The serial must be recorded under this ASN against a real detail (AsnDetailId above
            // zero); only the first match is used.
            var asnSn = Query<AsnSn>()
                  .Join<Asn>((x, y) => x.AsnId == y.Id && y.No == asnNo && x.AsnDetailId > 0 && x.SN == scanNo)
                  .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());

            if (asnSn == null) throw new ValidationException("扫描标签[{0}]不存在于ASN单[{1}]的序列号页签下".L10nFormat(scanNo, asnNo));

            // DtlId carries the ASN detail id, which ReceiveReturnMaterialDatas later collects
            // into its distinct id list.
            var retMtSn = new ReturnMaterialSnData();
            retMtSn.SnId = asnSn.Id;
            retMtSn.Sn = asnSn.SN;
            retMtSn.LineNo = asnSn.LineNo;
            retMtSn.DtlId = asnSn.AsnDetailId;
            retMtSn.ItemId = asnSn.ItemId;
            retMtSn.ItemCode = asnSn.ItemCode;
            retMtSn.ItemName = asnSn.ItemName;
            retMtSn.ItemManagerName = asnSn.ItemManagerName;
            retMtSn.ItemSpecificationModel = asnSn.ItemSpecificationModel;
            retMtSn.LotCode = asnSn.LotCode;
            retMtSn.ItemUnitName = asnSn.ItemUnitName;
            retMtSn.Qty = asnSn.Qty;

            return retMtSn;
        }

        /// <summary>
        /// 退料入库:生产退料ASN单收货
        /// </summary>
        /// <param name="snDatas">已扫描标签信息</param>
        /// <param name="locationStr">收货库位</param> 
        /// <param name="warehouseId">仓库Id</param>
        /// <returns>布尔值,返回true执行成功</returns>
        [ApiService("退料入库:生产退料ASN单收货")]
        [return: ApiReturn("布尔值,返回true执行成功")]
        public virtual bool ReceiveReturnMaterialDatas([ApiParameter("已扫描标签信息")]List<ReturnMaterialSnData> snDatas, [ApiParameter("收货库位")]string locationStr, [ApiParameter("仓库Id")]double warehouseId)
        {
            //获取扫描到的ASN的数据下的所有明细Id
            var asnDtlIds = snDatas.Select(p => p.DtlId).Distinct().ToList();
            // Each detail id is passed once even when many scanned serials share it, together with
            // the full scanned list and the chosen location.
            AppRuntime.Service.Resolve<AsnController>().CollectReturnMaterialAsnDetail(snDatas, asnDtlIds, locationStr, warehouseId, true);

            return true;
        }

        #endregion
        #region 按单收货

        /// <summary>
        /// 按单收货:查找库位
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="locCode">库位编码</param> 
        /// <returns>库位信息</returns>
        [ApiService("按单收货:查找库位")]
        [return: ApiReturn("库位信息")]
        public virtual VirtualStoLocData GetVirtualStoLocData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("库位编码")]string locCode)
        {
            // The code must exist in the given warehouse; the same code in another warehouse is
            // not found.
            var storageLocation = Query<CYVIVO.Warehouses.StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.Code == locCode).FirstOrDefault();

            if (storageLocation == null) throw new ValidationException("[{0}]不是当前仓库的库位".L10nFormat(locCode));

            // IsFictitious is true only for a Virtual library type.
            var virStoLoc = new VirtualStoLocData
            {
                Id = storageLocation.Id,
                Code = storageLocation.Code,
                Name = storageLocation.Name,
                IsFictitious = storageLocation.LibraryType == CYVIVO.Warehouses.LibraryType.Virtual ? true : false
            };

            return virStoLoc;
        }


        /// <summary>
        /// 按单收货:按单据类型查找库位
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="locCode">库位编码</param>
        /// <param name="orderType">单据类型</param>
        /// <returns>库位信息</returns>
        [ApiService("按单收货:按单据类型查找库位")]
        [return: ApiReturn("库位信息")]
        public virtual VirtualStoLocData GetOrderTypeLocData([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("库位编码")]string locCode, [ApiParameter("单据类型")]string orderType)
        {
            // The order type comes from the earlier ASN scan, so an empty value means the location
            // was scanned first and is refused.
            if (orderType.IsNullOrEmpty()) throw new ValidationException("请先扫描ASN单号，再扫描库位".L10N());

            // Only an exact match of this order type string turns on the virtual-location
            // restriction.
            bool IsPo = orderType == "采购入库";

            // WhereIf adds the Virtual filter only for that order type; otherwise any location of
            // the warehouse with the code matches. A non-virtual code scanned for that type finds
            // nothing and is rejected.
            var storageLocation = Query<CYVIVO.Warehouses.StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.Code == locCode)
                .WhereIf(IsPo, p => p.LibraryType == CYVIVO.Warehouses.LibraryType.Virtual).FirstOrDefault();

            // The second placeholder names the virtual kind only for that order type and is empty
            // otherwise.
            if (storageLocation == null) throw new ValidationException("[{0}]不是当前仓库的{1}库位".L10nFormat(locCode, IsPo ? "虚拟" : ""));

            var virStoLoc = new VirtualStoLocData
            {
                Id = storageLocation.Id,
                Code = storageLocation.Code,
                Name = storageLocation.Name,
                IsFictitious = storageLocation.LibraryType == CYVIVO.Warehouses.LibraryType.Virtual ? true : false
            };

            return virStoLoc;
        }

        /// <summary>
        /// 按单收货:判断ASN是否需要审核
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="asnNo">ASN单号</param> 
        /// <returns>判断ASN是否需要审核</returns>
        [ApiService("按单收货:判断ASN是否需要审核")]
        [return: ApiReturn("判断ASN是否需要审核")]
        public virtual NeedAuditAsnData JudgeAsnNeedAudit([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("ASN单号")]string asnNo)
        {
            NeedAuditAsnData data = new NeedAuditAsnData();
           
            // The warehouse-scoped lookup uses the converted number; the reply carries the stored
            // ASN number, not the scanned text.
            var convertAsnNo = asnNo.ConvertKeyword();

            var asn = AppRuntime.Service.Resolve<AsnService>().GetWhAsn(warehouseId, convertAsnNo);

            if (asn == null) throw new ValidationException("扫描的ASN单[{0}]不存在".L10nFormat(asnNo));

            data.AsnId = asn.Id;
            data.AsnNo = asn.No;
            data.OrderType = asn.OrderType;
           
            // Audit is required only for a PO-type ASN still in Save state; every other case
            // leaves NeedAudit at its default.
            if (asn.OrderType == Core.Enums.OrderType.PO && asn.AsnState == AsnState.Save)
            {
                data.NeedAudit = true;
            }

            return data;
        }

        /// <summary>
        /// 按单收货:审核ASN
        /// </summary>
        /// <param name="asnId">AsnId</param>
        /// <returns>审核ASN</returns>
        [ApiService("按单收货:审核ASN")]
        [return: ApiReturn("审核ASN")]
        public virtual void AsnAudit([ApiParameter("AsnId")]double asnId)
        {
            // The single id is wrapped in a list because AuditAsn takes a batch of ids.
            List<double> asnIds = new List<double>() { asnId};

            AppRuntime.Service.Resolve<AsnService>().AuditAsn(asnIds);
        }

        #endregion
    }
}

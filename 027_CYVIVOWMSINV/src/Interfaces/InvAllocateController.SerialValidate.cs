/*
 * Checks the serial-numbered stock submitted for one allocation task line and throws
 * ValidationException at the first rule that fails, so the order of checks decides which message
 * the user sees. Each method takes one of two paths. If the request carries both barcodes and
 * scanned package numbers, it checks the package hierarchy, lowest-level label counts and
 * quantity, and, for the Lot serial model, the package assignment table against the allocation
 * order. Otherwise it loads the serial numbers recorded for the detail line and compares their
 * quantities, scrapped state and stock attributes with the source onhand. The _New variant matches
 * each serial to its own onhand through scan-to-onhand pairs instead of using one onhand for all.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvAllocateController : DomainController
    {

        /// <summary>
        /// Validates against a single source onhand, lotLpnhand, so in the stored-serial path every
        /// serial must share that onhand's lot, warehouse, state, storer, project and task.
        /// </summary>
        private void ValidateSerialNumberDatas(InventoryAllocate invallocate, InventoryAllocateDetail dtl, LotLpnOnhand lotLpnhand, SubmitAllocateTaskData data, ItemStockData itemStockData, bool isAutoUnBind)
        {
            // Both services are resolved fresh on each call from the runtime container rather than
            // held in fields.
            var labelSnService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>();
            var labelExService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>();
            // The scan path runs only when both lists are non-empty; if either is empty, control
            // falls to the stored-serial branch, which demands recorded serial rows for the
            // detail.
            if (data.BarcodeList.Any() && data.ScanNoList.Any())
            {
                //第一步所扫描的包装上有无上级包装条码
                var len = labelExService.CheckHasPackageNoCount(data.ScanNoList);
                //最下级条码清单
                var lowestLabelBaseDatas = labelExService.GetLowestLabelBaseDataExts(data.ScanNoList);
                //扫描的条码清单的条码明细List<LabelSnBaseData>
                var labelSnBaseDatas = labelSnService.GetLabelSnBaseDatas(data.BarcodeList, null);
                //扫描的条码是否符合库存流转状态验证
                labelSnService.ValidateLabelSnInStorage(labelSnBaseDatas);
                // The hierarchy and count checks below are skipped when isAutoUnBind is set, so
                // scanned packages with parent packages are accepted. The lookups and in-storage
                // validation above still run in that case.
                if (!isAutoUnBind)
                {
                    // A non-zero count from the parent-package lookup rejects the scan, so only
                    // top-level packages may be scanned when unbinding is not automatic.
                    if (len > 0) throw new ValidationException("扫描条码存在上级条码".L10N());
                    //最下级条码的数量汇总
                    //所扫描条码的条码明细的清单的数量为最下级条码清单的数量
                    //所传的调拨数量不等于所扫描的条码的数量汇总
                    if (lowestLabelBaseDatas.Count != labelSnBaseDatas.Count)
                        throw new ValidationException("扫描条码最下级条码清单不等于前端提交的最下级条码清单".L10N());
                    // Example: lowest labels with Qty 5 and 3 sum to 8, so data.Qty must be 8; a
                    // submitted 10 fails and the message shows 8 and 10.
                    if (lowestLabelBaseDatas.Sum(p => p.Qty) != data.Qty)
                        throw new ValidationException("最下级条码的数量汇总:[{0}]不等于前端所传的调拨数量:[{1}]".L10nFormat(
                             lowestLabelBaseDatas.Sum(p => p.Qty), data.Qty));
                }

                //扫描的条码在包装分配表
                if (itemStockData.SerialModel == SerialModel.Lot)
                {
                    // The assignment lookup uses the scanned package numbers, not the barcode
                    // list.
                    var invAsData = CYVIVO.AppRuntime.Service.Resolve<PackingLabelAssignController>()
                        .GetPackingLabelAssigns(data.ScanNoList);
                    // When the order allocates by package, every assignment row found must be
                    // pre-allocated and locked to this order's No. When it does not, the scanned
                    // packages must have no assignment rows at all.
                    if (invallocate.IsAssignByPack)
                    {
                        if (!invAsData.Any())
                            throw new ValidationException("扫描条码在包装分配表不存在".L10N());
                        // Any single row in another state fails the whole scan.
                        if (invAsData.Any(p => p.PackageState != PackageState.预分配))
                            throw new ValidationException("扫描条码在包装分配表的状态不是预分配".L10N());
                        if (invAsData.Any(p => p.OrderNo != invallocate.No))
                            throw new ValidationException("扫描条码在包装分配表不是当前调拨单:[{0}]锁定".L10nFormat(invallocate.No));
                    }
                    else
                    {
                        // Without allocation by package, finding any assignment row is an error,
                        // since those packages are reserved through the assignment table.
                        if (invAsData.Any()) throw new ValidationException("调拨单不是按包装分配时，扫描的条码存在包装分配表".L10N());
                    }
                }
            }
            else
            {
                // Stored-serial path: serial rows recorded against the detail id are the source,
                // and an empty result stops validation at once.
                var sns = CYVIVO.AppRuntime.Service.Resolve<InventoryAllocateController>()
                    .GetInventoryAllocateDtlSns(data.BillDtlId);
                if (sns.Count == 0) throw new ValidationException("序列号管理物料必须有扫描记录");
                // Label lookups use distinct SNs, while the quantity sums below use every serial
                // row, so duplicate SN rows still count toward the total.
                var labelBaseDatasAll = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                  .GetLabelBaseDatas(sns.Select(p => p.SN)
                        .Distinct()
                        .ToList(),true);
                //序列号对应库存的数据
                var labelSnLocationDatas = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>()
                  .GetLabelSnLocationDatas(sns.Select(p => p.SN)
                        .Distinct()
                        .ToList(),null);

                // Example: three serial rows with Qty 1 each give 3; a data.Qty of 4 fails with
                // "3" and "4".
                if (data.Qty != sns.Sum(p => p.Qty))
                    throw new ValidationException("序列号汇总数量:[{0}]不等于调拨数量:[{1}]".L10nFormat(
                        sns.Sum(p => p.Qty), data.Qty));

                // Comparing against the highest-level labels that hold these serials rejects a
                // selection that covers only part of an outer package. For example, serials
                // totalling 10 against top packages totalling 12 fail.
                var labelBaseDatas = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                   .GetHighestLabelBaseDatas(sns.Select(p => p.SN).Distinct().ToList());
                // This check runs after the allocation-quantity check, so a quantity mismatch with
                // the request is reported first.
                if (labelBaseDatas.Sum(p => p.Qty) != sns.Sum(p => p.Qty))
                    throw new ValidationException("序列号汇总数量:[{0}]不等于对应的最高上级包装的数量:[{1}]".L10nFormat(
                        sns.Sum(p => p.Qty), labelBaseDatas.Sum(p => p.Qty)));
                //找到序列号管理条码已经报废的先报错
                if (labelBaseDatasAll.Any(p => p.IsScrapped))
                {
                    // All scrapped label numbers are joined with commas into one message, tagged
                    // with the detail line number.
                    var scrapStateLabels = labelBaseDatasAll.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                    throw new ValidationException("明细行【{0}】存在已报废序列号条码:{1}".L10nFormat(dtl.LineNo, string.Join(",", scrapStateLabels)));
                }
                
                //不一致的数据报错提示(扫描的序列号要等于来源行对应库存的同名字段：批次,仓库,库存状态，货主,项目,任务，除数量外，集合size和数量不一样不行)
                if (labelSnLocationDatas.Any(p => p.Lot != lotLpnhand.LotCode
                                                  || p.WarehouseId != lotLpnhand.WarehouseId || p.OnhandState != lotLpnhand.State
                                                  || p.StorerCode != lotLpnhand.StorerCode || p.ProjectNo != lotLpnhand.ProjectNo
                                                  || p.TaskNo != lotLpnhand.TaskNo))
                {
                    // One serial that differs from the source onhand in any listed attribute fails
                    // the whole line; quantity is not compared here.
                    throw new ValidationException("导入序列号的批次、仓库、库存状态、货主、项目、任务和来源库存的同名字段不一致".L10N());
                }
                //如果是按库管模式调入，要对序列号和来源库存的库位进行校验
                if (itemStockData.SerialModel == SerialModel.Lot && labelSnLocationDatas.Any(p =>
                        p.StorageLocationId != lotLpnhand.StorageLocationId || p.Lpn != lotLpnhand.Lpn))
                {
                    // Location and LPN must also match the source onhand, but only under the Lot
                    // serial model.
                    throw new ValidationException("序列号的库位、LPN和来源库存的库位、LPN不一致".L10N());
                }

            }
        }

        /// <summary>
        /// Takes several candidate onhands and the scan-to-onhand pairs so that serials drawn from
        /// different onhand rows can each be checked against their own row.
        /// </summary>
        private void ValidateSerialNumberDatas_New(InventoryAllocate invallocate,
            InventoryAllocateDetail dtl,
            EntityList<LotLpnOnhand> lotLpnOnhands,
            SubmitAllocateTaskData_New data,
            ItemStockData itemStockData,
            bool isAutoUnBind)
        {
            // Same service resolution as the single-onhand version.
            var labelSnService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>();
            var labelExService = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>();
            // Scanned numbers are taken from the scan-to-onhand pairs; the onhand ids in those
            // pairs are used only in the stored-serial branch below.
            var scanList = data.ScanNoOnhandIdDatas.Select(p => p.ScanNo).ToList();
            // Same gate as the single-onhand version: both lists must be non-empty, else the
            // stored-serial branch runs.
            if (data.BarcodeList.Any() && scanList.Any())
            {
                //第一步所扫描的包装上有无上级包装条码
                var len = labelExService.CheckHasPackageNoCount(scanList);
                //最下级条码清单
                var lowestLabelBaseDatas = labelExService.GetLowestLabelBaseDataExts(scanList);
                //扫描的条码清单的条码明细List<LabelSnBaseData>
                var labelSnBaseDatas = labelSnService.GetLabelSnBaseDatas(data.BarcodeList, null);
                //扫描的条码是否符合库存流转状态验证
                labelSnService.ValidateLabelSnInStorage(labelSnBaseDatas);
                // Identical auto-unbind rule: parent-package and count checks apply only when
                // isAutoUnBind is false.
                if (!isAutoUnBind)
                {
                    if (len > 0) throw new ValidationException("扫描条码存在上级条码".L10N());
                    //最下级条码的数量汇总
                    //所扫描条码的条码明细的清单的数量为最下级条码清单的数量
                    //所传的调拨数量不等于所扫描的条码的数量汇总
                    if (lowestLabelBaseDatas.Count != labelSnBaseDatas.Count)
                        throw new ValidationException("扫描条码最下级条码清单不等于前端提交的最下级条码清单".L10N());
                    // The lowest-level quantity total must equal the task quantity exactly.
                    if (lowestLabelBaseDatas.Sum(p => p.Qty) != data.Qty)
                        throw new ValidationException("最下级条码的数量汇总:[{0}]不等于前端所传的调拨数量:[{1}]".L10nFormat(
                             lowestLabelBaseDatas.Sum(p => p.Qty), data.Qty));
                }

                //扫描的条码在包装分配表
                if (itemStockData.SerialModel == SerialModel.Lot)
                {
                    // Assignment rows are looked up by the scan numbers taken from the pairs.
                    var invAsData = CYVIVO.AppRuntime.Service.Resolve<PackingLabelAssignController>()
                        .GetPackingLabelAssigns(scanList);
                    if (invallocate.IsAssignByPack)
                    {
                        if (!invAsData.Any())
                            throw new ValidationException("扫描条码在包装分配表不存在".L10N());
                        if (invAsData.Any(p => p.PackageState != PackageState.预分配))
                            throw new ValidationException("扫描条码在包装分配表的状态不是预分配".L10N());
                        if (invAsData.Any(p => p.OrderNo != invallocate.No))
                            throw new ValidationException("扫描条码在包装分配表不是当前调拨单:[{0}]锁定".L10nFormat(invallocate.No));
                    }
                    else
                    {
                        if (invAsData.Any()) throw new ValidationException("调拨单不是按包装分配时，扫描的条码存在包装分配表".L10N());
                    }
                }
            }
            else
            {
                var sns = CYVIVO.AppRuntime.Service.Resolve<InventoryAllocateController>()
                    .GetInventoryAllocateDtlSns(data.BillDtlId);
                // A detail with no recorded serial rows cannot be validated through this path.
                if (sns.Count == 0) throw new ValidationException("序列号管理物料必须有扫描记录");
                var labelBaseDatasAll = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                  .GetLabelBaseDatas(sns.Select(p => p.SN)
                        .Distinct()
                        .ToList(), true);
                //序列号对应库存的数据
                var labelSnLocationDatas = CYVIVO.AppRuntime.Service.Resolve<PackingLabelSnService>()
                  .GetLabelSnLocationDatas(sns.Select(p => p.SN)
                        .Distinct()
                        .ToList(), null);

                // Total serial row quantity must equal the task quantity before any per-serial
                // checks run.
                if (data.Qty != sns.Sum(p => p.Qty))
                    throw new ValidationException("序列号汇总数量:[{0}]不等于调拨数量:[{1}]".L10nFormat(
                        sns.Sum(p => p.Qty), data.Qty));

                // Same highest-package total rule as the single-onhand version.
                var labelBaseDatas = CYVIVO.AppRuntime.Service.Resolve<PackingLabelExService>()
                   .GetHighestLabelBaseDatas(sns.Select(p => p.SN).Distinct().ToList());
                if (labelBaseDatas.Sum(p => p.Qty) != sns.Sum(p => p.Qty))
                    throw new ValidationException("序列号汇总数量:[{0}]不等于对应的最高上级包装的数量:[{1}]".L10nFormat(
                        sns.Sum(p => p.Qty), labelBaseDatas.Sum(p => p.Qty)));
                //找到序列号管理条码已经报废的先报错
                if (labelBaseDatasAll.Any(p => p.IsScrapped))
                {
                    var scrapStateLabels = labelBaseDatasAll.Where(p => p.IsScrapped).Select(p => p.No).ToList();
                    throw new ValidationException("明细行【{0}】存在已报废序列号条码:{1}".L10nFormat(dtl.LineNo, string.Join(",", scrapStateLabels)));
                }

                // Each serial's location data is checked in turn; the first failing serial throws
                // and ends the loop.
                labelSnLocationDatas.ForEach(sn =>
                {
                    // Every serial must appear among the scan-to-onhand pairs; this check also
                    // ensures the FirstOrDefault below finds a pair.
                    if (data.ScanNoOnhandIdDatas.Any(p => p.ScanNo == sn.Sn) == false)
                        throw new ValidationException(
                            "序列号中不存在条码等于标签【{0}】".L10nFormat(sn.Sn));
                    // If the same scan number appears in several pairs, the first pair's onhand id
                    // is used.
                    var onhandId = data.ScanNoOnhandIdDatas.FirstOrDefault(p => p.ScanNo == sn.Sn).OnhandId;
                    // The id must match one of the passed onhands; an id missing from
                    // lotLpnOnhands is reported as missing stock.
                    LotLpnOnhand lotLpnHand = lotLpnOnhands.FirstOrDefault(w => w.Id == onhandId);
                    if (lotLpnHand == null)
                        throw new ValidationException(
                            "Id为[{0}]的标签库存不存在".L10nFormat(onhandId));
                    //不一致的数据报错提示(扫描的序列号要等于来源行对应库存的同名字段：批次,仓库,库存状态，货主,项目,任务，除数量外，集合size和数量不一样不行)
                    if (lotLpnHand.LotCode != sn.Lot ||
                                                      lotLpnHand.WarehouseId != sn.WarehouseId ||
                                                      lotLpnHand.State != sn.OnhandState ||
                                                      lotLpnHand.StorerCode != sn.StorerCode ||
                                                      lotLpnHand.ProjectNo != sn.ProjectNo ||
                                                      lotLpnHand.TaskNo != sn.TaskNo)
                    {
                        // The message names the serial that differs, unlike the single-onhand
                        // version, which reports the line as a whole.
                        throw new ValidationException(
                            "导入序列号[{0}]的批次、仓库、库存状态、货主、项目、任务和来源库存的同名字段不一致".L10nFormat(sn.Sn));
                    }

                    //如果是按库管模式调入，要对序列号和来源库存的库位进行校验
                    if (itemStockData.SerialModel == SerialModel.Lot && (sn.StorageLocationId != lotLpnHand.StorageLocationId || sn.Lpn != lotLpnHand.Lpn))
                    {
                        // Under the Lot model, location and LPN are compared with the serial's own
                        // matched onhand.
                        throw new ValidationException(
                            "导入序列号[{0}]的库位、LPN和来源库存的库位、LPN不一致".L10nFormat(sn.Sn));
                    }
                });
            }
        }

    }
}

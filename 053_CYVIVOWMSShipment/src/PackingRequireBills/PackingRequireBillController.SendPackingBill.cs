/*
 * Merges stored packing-require bill data into caller-supplied bill lists, checks that a bill has
 * printable box rows, fetches the outbound packing-list print template and turns scanned boxes
 * into shipment packing bills. GetAllBillInfo loads stored bills with their detail, box detail and
 * nested detail lists, then appends stored rows the caller neither holds nor deleted.
 * SendToShipmentPackingBill finds or creates the one shipment packing bill for a box's
 * packing-require bill. It then adds or rebuilds that box's row through
 * CreateShipmentPackingBillDtl or UpdateShipmentPackingBillDtl, recomputes the bill totals from
 * all rows and saves it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.PackingRequireBills.Configs;
using CYVIVO.WMS.Shipment.ShipmentPackingBills;
using CYVIVO.WMS.Shipment.Packings;
using CYVIVO.Common.Prints;
using CYVIVO.Common;
using SourceType = CYVIVO.WMS.Shipment.Packings.SourceType;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController: DomainController
    {
      
        /// <summary>
        /// 获取所有的箱单
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public virtual EntityList<PackingRequireBill> GetAllBillInfo(EntityList<PackingRequireBill> list)
        {
            // Ids are de-duplicated before the Contains query, and the eager-load options bring
            // back each bill's detail list, box detail list and each detail's own child list in
            // one load, so the merge below reads only loaded data.
            var idList = list.Select(p => p.Id).Distinct().ToList();      
            EagerLoadOptions elo = new EagerLoadOptions();
            elo.LoadWith(PackingRequireBill.DetailListProperty);
            elo.LoadWith(PackingRequireBill.BoxDetailListProperty);
            elo.LoadWith(PackingRequireDetail.DetailListProperty);
            var srcList = Query<PackingRequireBill>().Where(p => idList.Contains(p.Id)).ToList(null, elo);

            if (srcList.Count > 0)
            {
                // Keyed by bill id so each incoming bill finds its stored copy with one lookup;
                // incoming bills with no stored match are left as they are.
                var srcDictionary = srcList.ToDictionary(p => p.Id);
                foreach (var item in list)
                {
                    if (srcDictionary.TryGetValue(item.Id, out var bill))
                    {
                        // 遍历明细，情况删除
                        foreach (var srcBillDetail in bill.DetailList)
                        {
                            // 要持续有这个明细记录，且要是非删除的
                            if (
                                item.DetailList.Any(x => x.Id == srcBillDetail.Id)
                                &&
                                item.DetailList.DeletedList.All(x => !(Convert.ToDouble(x.GetId()) == srcBillDetail.Id))
                                )
                            {
                                // When the caller still holds this detail and has not deleted it,
                                // stored child rows missing from the caller's detail are appended,
                                // skipping ones in its DeletedList; e.g. stored detail 5 with
                                // children 10 and 11, incoming detail 5 holding only 10 with
                                // nothing deleted, gains 11.
                                foreach (var itemRequire in srcBillDetail.DetailList)
                                {
                                    // 当前未包含这个明细记录，且未被删除
                                    if (
                                        item.DetailList.First(p => p.Id == srcBillDetail.Id).DetailList.All(x => !(x.Id == itemRequire.Id))
                                        &&
                                        item.DetailList.First(p => p.Id == srcBillDetail.Id).DetailList.DeletedList.All(x => !(Convert.ToDouble(x.GetId()) == itemRequire.Id))
                                        )
                                    {
                                        // First cannot throw here, because the enclosing condition
                                        // already found a detail with this id in item.DetailList.
                                        item.DetailList.First(p => p.Id == srcBillDetail.Id).DetailList.Add(itemRequire);
                                    }
                                }
                            }
                            // 当前未包含这个明细记录，且未被删除
                            if (
                                item.DetailList.All(x => !(x.Id == srcBillDetail.Id))
                                &&
                                item.DetailList.DeletedList.All(x => !(Convert.ToDouble(x.GetId()) == srcBillDetail.Id))
                                )
                            {
                                foreach (var dtl in srcBillDetail.DetailList)
                                {
                                    // 当前未包含这个明细记录，且未被删除
                                    if (
                                        srcBillDetail.DetailList.All(x => !(x.Id == dtl.Id))
                                        &&
                                        srcBillDetail.DetailList.DeletedList.All(x => !(Convert.ToDouble(x.GetId()) == dtl.Id))
                                        )
                                    {
                                        srcBillDetail.DetailList.Add(dtl);
                                    }
                                }
                                // A stored detail the caller neither holds nor deleted is attached
                                // whole, together with the child list it was loaded with.
                                item.DetailList.Add(srcBillDetail);
                            }
                        }
                        // 遍历明细，情况删除
                        foreach (var srcBillDetail in bill.BoxDetailList)
                        {
                            // 当前未包含这个明细记录，且未被删除
                            if (
                                item.BoxDetailList.All(x => !(x.Id == srcBillDetail.Id))
                                &&
                                item.BoxDetailList.DeletedList.All(x => !(Convert.ToDouble(x.GetId()) == srcBillDetail.Id))
                                )
                            {
                                // Box details are merged one level deep only: each stored box row
                                // the caller neither holds nor deleted is appended.
                                item.BoxDetailList.Add(srcBillDetail);
                            }
                        }

                    }
                }

                // The incoming list is changed in place and returned; when no stored bills are
                // found it comes back unchanged.
                return list;
            }
            else
            {
                return list;
            }             
        }

        /// <summary>
        ///  检验出库装箱单是否可以打印
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="isPart"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public virtual EntityList<PackingRequireBoxDetail> ValidationPrintMarks(double billId,bool isPart,int? startIndex,int? endIndex)
        {
            // Rows are chosen by bill id; when isPart is true the intended range is BoxIndex from
            // startIndex to endIndex inclusive.
            var query = Query<PackingRequireBoxDetail>().Where(p => p.PackingRequireBillId == billId);
            if (isPart)
            {
                query.Where(p => p.BoxIndex >= startIndex && p.BoxIndex <= endIndex);
            }
            var lst = query.ToList();
            // 未找到箱码时无法完成打印
            if (lst.Count() <= 0)
            {
                // An empty result ends in a localized ValidationException rather than an empty
                // list, so a caller that gets a list back has at least one box to print.
                throw new ValidationException("未找到可打印的箱编号".L10N());
            }
            return lst;
        }

        /// <summary>
        /// 获取出库装箱清单模板
        /// </summary>
        /// <returns></returns>
        public virtual PrintTemplate GetPackingRequireBillTemplate()
        {
            // The config is looked up with OutboundPackingList as the key type; a missing config
            // and a config without a template both end in a localized ValidationException, so only
            // a non-null template is returned.
            var config = ConfigService.GetConfig(new OutboundPackingListTemplateConfig(), typeof(OutboundPackingList));
            if (config == null || config.Template == null)
            {
                throw new ValidationException("未找到出库装箱打印模板,请检查规则配置".L10N());
            }
            return config.Template;
        }

        #region  发装箱单

        /// <summary>
        /// 获取箱单
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual EntityList<PackingRequireBill> GetPackingRequireBills(List<double> ids)
        {
            // The Contains filter runs on the id collection that SplitContains hands to the
            // lambda, not on ids directly.
            return ids.SplitContains(id => Query<PackingRequireBill>().Where(p => id.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 获取箱单的箱明细
        /// </summary>
        /// <param name="billIds"></param>
        /// <param name="elo"></param>
        /// <returns></returns>
        public virtual EntityList<PackingRequireBoxDetail> GetPackingRequireBoxDetails(List<double> billIds, EagerLoadOptions elo = null)
        {
            // elo is optional and passed as given to ToList, alongside the Contains filter on bill
            // ids.
            return billIds.SplitContains(id => Query<PackingRequireBoxDetail>().Where(p => id.Contains(p.PackingRequireBillId)).ToList(null, elo));
        }

        /// <summary>
        /// 发装箱单
        /// </summary>
        /// <param name="boxId"></param>
        public virtual string SendToShipmentPackingBill(double boxId)
        {
            var boxDtl = RF.GetById<PackingRequireBoxDetail>(boxId);

            // At most one shipment packing bill is used per packing-require bill: an existing one
            // is loaded with its detail list, otherwise a new unsaved one is built, so the first
            // box sent creates the bill and later boxes join it.
            var packingBill = Query<ShipmentPackingBill>().Where(p => p.PackingRequireBillId == boxDtl.PackingRequireBillId).FirstOrDefault(new EagerLoadOptions().LoadWith(ShipmentPackingBill.DetailListProperty));
            if (packingBill == null)
                packingBill = CreateShipmentPackingBill(boxDtl);

            // 判断，相同箱码重扫此时是否操作明细数量，操作重量
            var destPackingBillDetail = packingBill.DetailList.FirstOrDefault(p => p.PackingRequireBoxDetailId == boxId);
            // Re-scanning a box does not add a second row: a row already tied to boxId is rebuilt
            // from the current labels, and only an unseen box gets a new row.
            if (destPackingBillDetail == null)
            {
                packingBill.DetailList.Add(CreateShipmentPackingBillDtl(boxDtl));
            }
            else
            {
                UpdateShipmentPackingBillDtl(boxDtl, destPackingBillDetail);
            }
            // 更新装箱明细包装数量
            packingBill.PackingNum = packingBill.DetailList.Count();
            // 更新装箱明细中总重量，气泡袋重量
            packingBill.Weight = packingBill.DetailList.Sum(p => p.Weight);
            // Totals are recomputed from all rows rather than adjusted, so a rescanned box counts
            // once with its new values; e.g. rows weighing 2.5 and 3.0 give Weight 5.5 and
            // PackingNum 2.
            packingBill.BubbleWeight = packingBill.DetailList.Sum(p => p.BubbleWeight);
            RepositoryFactory.Save(packingBill);
            // The bill number is returned; for a new bill it is the one taken from
            // GetShipmentPackingBillNos.
            return packingBill.No;
        }

        /// <summary>
        /// 由出库装箱单生成装箱单
        /// </summary>
        /// <param name="boxDtl"></param>
        /// <returns></returns>
        public virtual ShipmentPackingBill CreateShipmentPackingBill(PackingRequireBoxDetail boxDtl)
        {
            // The bill starts in Submit state with upload Unprocessed and source APP, takes its
            // customer from the box's parent bill and the first number of a request for one. It is
            // not saved here; SendToShipmentPackingBill saves it.
            ShipmentPackingBill packingBill = new ShipmentPackingBill()
            {
                PackingRequireBillId = boxDtl.PackingRequireBillId,
                No = GetShipmentPackingBillNos(1).FirstOrDefault(),
                ShipPackState = ShipPackState.Submit,
                UploadState = UploadState.Unprocessed,
                CustomerId = boxDtl.PackingRequireBill.CustomerId,
                SourceType = SourceType.APP
            };
            return packingBill;
        }

        /// <summary>
        /// 由出库装箱明细生成装箱明细
        /// </summary>
        /// <param name="boxDtl"></param>
        /// <returns></returns>
        public virtual ShipmentPackingBillDtl CreateShipmentPackingBillDtl(PackingRequireBoxDetail boxDtl)
        {
            // The row is tied to its box by id, which is how SendToShipmentPackingBill finds it
            // again on a rescan.
            ShipmentPackingBillDtl packingBillDetail = new ShipmentPackingBillDtl()
            {
                PackingRequireBoxDetailId = boxDtl.Id,//关联出库装箱明细Id
            };

            var list = Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == boxDtl.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // Labels are grouped by item so each item gets one row with summed quantity; e.g.
            // labels for item A with Qty 3 and 2 and item B with Qty 1 yield A=5 and B=1.
            var dictionary = list.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.ToList());
            foreach (var kv in dictionary)
            {

                ShipmentPackingBillDtlItem itemDtl = new ShipmentPackingBillDtlItem()
                {
                    ItemId = kv.Key,
                    Qty = kv.Value.Sum(p => p.Qty),
                };
                packingBillDetail.ItemDetailList.Add(itemDtl);

            }
            // Label Weight is multiplied by its Qty, so it acts as a per-unit weight; e.g. 0.4 × 5
            // plus 1.0 × 1 gives 3.0.
            packingBillDetail.Weight = list.Sum(p => p.Weight * p.Qty);
            // Bubble weight comes from the carton pack specification's item, not from the labels,
            // so each box row gets one value.
            packingBillDetail.BubbleWeight = boxDtl.CartonPackSpecification.Item.BubbleWeight;
            return packingBillDetail;
        }

        /// <summary>
        /// 由出库装箱明细更新装箱明细
        /// </summary>
        /// <param name="boxDtl"></param>
        /// <param name="dtl"></param>
        /// <returns></returns>
        public virtual ShipmentPackingBillDtl UpdateShipmentPackingBillDtl(PackingRequireBoxDetail boxDtl, ShipmentPackingBillDtl dtl)
        {
            var list = Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == boxDtl.Id).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var dictionary = list.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.ToList());

            // Clearing before rebuilding means quantities are replaced, not added, and items taken
            // out of the box since the last scan drop off.
            dtl.ItemDetailList.Clear();

            foreach (var kv in dictionary)
            {
                ShipmentPackingBillDtlItem itemDtl = new ShipmentPackingBillDtlItem()
                {
                    ItemId = kv.Key,
                    Qty = kv.Value.Sum(p => p.Qty),
                };
                dtl.ItemDetailList.Add(itemDtl);

            }
            // Same weight rule as CreateShipmentPackingBillDtl: label Weight times Qty, summed
            // over every label of the box.
            dtl.Weight = list.Sum(p => p.Weight * p.Qty);
            dtl.BubbleWeight = boxDtl.CartonPackSpecification.Item.BubbleWeight;
            // The row is saved here on its own, and SendToShipmentPackingBill then saves the whole
            // bill after recomputing its totals.
            RepositoryFactory.Save(dtl);
            return dtl;
        }
        #endregion  发装箱单
    }
}

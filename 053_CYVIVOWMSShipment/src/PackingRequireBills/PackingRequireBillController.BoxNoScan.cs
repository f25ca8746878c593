/*
 * Looks up a packing box by its number and returns what the scan screen shows for it: the box, its
 * bill, customer and carton, plus one requirement row per item in the box. Each row gets the
 * quantity already collected for that item from the box's saved labels. Nothing is written to the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {
        [ApiService("国际出库采集：扫描纸箱条码")]
        public virtual InterOutCollectData ScanBoxNo(string no)
        {
            // A box that is already finished cannot be scanned again. Only unused or in-use boxes
            // are returned.
            var box = this.Query<PackingRequireBoxDetail>().Where(p => p.No == no&&p.BoxState!= BoxState.Finish).FirstOrDefault();
            // One message covers both an unknown number and a box that is already finished.
            if (box == null) throw new ValidationException("请扫描未使用或使用中的纸箱条码！".L10N());

            //返回前台数据
            var data = new InterOutCollectData()
            {
                BoxId = box.Id,
                BoxNo = box.No,
                BillId = box.PackingRequireBillId,
                CustomerId = box.PackingRequireBill.CustomerId,
                CustomerCode = box.PackingRequireBill.Customer?.Code,
                CustomerName = box.PackingRequireBill.Customer?.Name,
                CartonId = box.CartonPackSpecificationId.Value,
                CartonCode = box.CartonPackSpecification?.Code,
                CartonName = box.CartonPackSpecification?.Item?.Name,
                CollectedDataList = new List<CollectedData>(),//需求清单
                CollectingDataList = new List<CollectingData>()//已采集标签
            };

            var items = this.Query<PackingRequireBoxDetailItem>().Where(p => p.PackingRequireBoxDetailId == box.Id).ToList();
            // The labels are used only to sum their quantities per item below.
            var labels = this.Query<PackingRequireBoxDetailLabel>().Where(p => p.PackingRequireBoxDetailId == box.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
            // Sums the saved label quantities per item, so each requirement row shows how much is
            // already packed. Items without labels keep 0.
            var labelDic = labels.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, s => s.Sum(q => q.Qty));

            foreach (var item in items)
            {
                // RequireQty comes from the item row's BoxQty, so it is this box's share and not
                // the bill total.
                var r = new CollectedData()
                {
                    ItemId = item.ItemId,
                    ItemCode = item.ItemCode,
                    ItemName = item.ItemName,
                    UnitCode = item.UnitCode,
                    RequireQty = item.BoxQty,
                    CollectedQty = 0,
                    SpecificationModel = item.SpecificationModel
                };
                // For example, two labels of one item with Qty 6 and 4 give CollectedQty 10. If
                // two item rows share an ItemId, each row shows that same full sum.
                if (labelDic.TryGetValue(item.ItemId, out var qty)) r.CollectedQty = qty;
                data.CollectedDataList.Add(r);
            }

            // CollectingDataList is returned empty. Only the requirement list is filled here.
            return data;
        }

    }
}

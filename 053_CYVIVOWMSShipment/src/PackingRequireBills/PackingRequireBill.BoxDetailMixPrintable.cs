/*
 * Collapses the item and serial-number rows of crowded boxes into single Mix rows, then prints Mix
 * text for those rows. MergeDetails replaces each oversized box's lists through CreateMixItem and
 * CreateMixLabel and records the new rows in two instance lists. The GetLabelContent,
 * GetCustomerCode and GetItemPo overrides check those lists to tell merged rows from ordinary
 * ones, so MergeDetails must run on the same instance before printing. Rows not in the lists go to
 * the base class.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.CSM.Customers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    #region PackingRequireBoxDetailMixPrintable

    /// <summary>混包装箱序列号模板</summary>
    [Serializable, DisplayName("混包装箱序列号模板")]
    public class PackingRequireBoxDetailMixPrintable : PackingRequireBoxDetailPrintable
    {
        /// <summary>最大出货单明细行数</summary>
        public const int MaxDetailRows = 3;
        /// <summary>混包装标记</summary>
        public const string MixText = "Mix";

        /// <summary>
        /// Merged item rows from MergeDetails; GetCustomerCode and GetItemPo compare items against
        /// this list with ==.
        /// </summary>
        private readonly List<PackingRequireBoxDetailItem> mixItems = new List<PackingRequireBoxDetailItem>();
        /// <summary>
        /// Each merged label row paired with its flag-weighted quantity, filled by CreateMixLabel
        /// and read back by GetLabelContent.
        /// </summary>
        private readonly List<KeyValuePair<PackingRequireBoxDetailLabel, decimal>> mixLabels = new List<KeyValuePair<PackingRequireBoxDetailLabel, decimal>>();

        /// <summary>合并明细行+标签</summary>
        /// <param name="boxDtls">箱</param>
        public virtual void MergeDetails(IEnumerable<PackingRequireBoxDetail> boxDtls)
        {
            foreach (var box in boxDtls)
            {
                var itemDtls = box.ItemDetailList;
                var labelDtls = box.LabelDetailList;
                // A box is merged when either list has more than MaxDetailRows rows. For example,
                // 5 item rows and 2 labels trigger it, and then both lists are collapsed,
                // including the 2 labels. A box with 3 and 3 is left as is.
                if (itemDtls.Count > MaxDetailRows || labelDtls.Count > MaxDetailRows)
                {
                    if (itemDtls.Count > 0)
                    {
                        var itemDtl = CreateMixItem(box, itemDtls);
                        // The list property is replaced by a one-row list, so later printing of
                        // this box sees only the Mix row.
                        box.LoadProperty(PackingRequireBoxDetail.ItemDetailListProperty, new EntityList<PackingRequireBoxDetailItem> { itemDtl });
                        mixItems.Add(itemDtl);
                    }
                    if (labelDtls.Count > 0)
                    {
                        var labelDtl = CreateMixLabel(box, labelDtls);
                        box.LoadProperty(PackingRequireBoxDetail.LabelDetailListProperty, new EntityList<PackingRequireBoxDetailLabel> { labelDtl });
                    }
                }
            }
        }

        /// <summary>创建出货包混包数量的明细行</summary>
        /// <param name="box">箱</param>
        /// <param name="items">出货包明细</param>
        protected virtual PackingRequireBoxDetailItem CreateMixItem(PackingRequireBoxDetail box, IList<PackingRequireBoxDetailItem> items)
        {
            // The first row supplies the detail and customer ids, which is why the caller only
            // calls this for a non-empty list. The new row has no ItemId, so the overrides below
            // answer for it before any base lookup by ItemId.
            var boxDtl = items[0];
            // Quantities and weights are totals over all rows, so Qty 2, 3 and 5 give 10.
            // SpecialSign is true if any row has it.
            return new PackingRequireBoxDetailItem
            {
                PackingRequireBoxDetailId = box.Id,
                PackingRequireDetailId = boxDtl.PackingRequireDetailId,
                CustomerId = boxDtl.CustomerId,
                ItemCode = MixText,
                ItemName = MixText,
                SpecificationModel = MixText,
                UnitName = MixText,
                UnitCode = MixText,
                BomNumber = MixText,
                EnName = MixText,
                EnSpecification = MixText,
                CustomerSpecifications = MixText,
                Qty = items.Sum(p => p.Qty),
                Weight = items.Sum(p => p.Weight),
                BoxQty = items.Sum(p => p.BoxQty),
                BoxWeight = items.Sum(p => p.BoxWeight),
                ItemWeight = items.Sum(p => p.ItemWeight),
                PackingQty = items.Sum(p => p.PackingQty),
                SpecialSign = items.Any(p => p.SpecialSign),
            };
        }

        /// <summary>创建出货包混包数量的序列号明细行</summary>
        /// <param name="box">箱</param>
        /// <param name="labels">序列号明细行</param>
        protected virtual PackingRequireBoxDetailLabel CreateMixLabel(PackingRequireBoxDetail box, IList<PackingRequireBoxDetailLabel> labels)
        {
            var labelDetail = new PackingRequireBoxDetailLabel
            {
                PackingRequireBoxDetailId = box.Id,
            };
            // Text fields are set to Mix through LoadProperty, while the box number and bill id
            // come from the box.
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.ItemCodeProperty, MixText);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.ItemNameProperty, MixText);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.SpecificationModelProperty, MixText);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.UnitCodeProperty, MixText);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.SnProperty, MixText);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.BillNoProperty, MixText);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.BoxNoProperty, box.No);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.BoxBillIdProperty, box.PackingRequireBillId);
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.PackingRequireDetailIdProperty, box.PackingRequireDetailId);
            // Qty totals the serial quantities, counting a label with no ShippingOrderSn as 0.
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.QtyProperty, labels.Sum(p => p.ShippingOrderSn?.Qty ?? decimal.Zero));
            labelDetail.LoadProperty(PackingRequireBoxDetailLabel.WeightProperty, labels.Sum(p => p.ShippingOrderSn?.Item?.Weight ?? 0));

            // Only labels whose item has FEvtatroSfhd true count here. A flagged label of Qty 4
            // and an unflagged one of Qty 6 give Qty 10 and mixQty 4.
            var mixQty = labels.Sum(p => (p.ShippingOrderSn?.Qty ?? 0) * (p.ShippingOrderSn?.Item?.FEvtatroSfhd == true ? 1 : 0));
            mixLabels.Add(new KeyValuePair<PackingRequireBoxDetailLabel, decimal>(labelDetail, mixQty));

            return labelDetail;
        }

        /// <summary>获取序列号明细的拼接文本</summary>
        /// <param name="label">序列号明细</param>
        protected override string GetLabelContent(PackingRequireBoxDetailLabel label)
        {
            // For a label not in mixLabels, the default pair has a null Key, which sends it to the
            // base format.
            var labelInfo = mixLabels.FirstOrDefault(p => p.Key == label);
            if (labelInfo.Key == null)
                return base.GetLabelContent(label);

            var mixQty = labelInfo.Value;
            // Keeps the base layout of 15 separator-ended fields. label.Qty fills the seventh slot
            // and mixQty the twelfth, where the base writes the per-label flag-weighted quantity;
            // every other field is Mix.
            return $"{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}{label.Qty}{Separator}{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}{mixQty}{Separator}{MixText}{Separator}{MixText}{Separator}{MixText}{Separator}";
        }

        /// <summary>获取客户编码信息</summary>
        /// <param name="item">出货包明细</param>
        protected override CustomerCode GetCustomerCode(PackingRequireBoxDetailItem item)
        {
            // Merged rows get a fixed Mix code instead of a lookup.
            if (mixItems.Any(p => p == item))
                return new CustomerCode { Code = MixText, Name = MixText, SpecificationModel = MixText };

            return base.GetCustomerCode(item);
        }

        /// <summary>出货包明细行客户PO</summary>
        protected override string GetItemPo(PackingRequireBoxDetailItem item)
        {
            // Merged rows print Mix as the PO; others resolve through the inter-packing plans.
            if (mixItems.Any(p => p == item))
                return MixText;

            return base.GetItemPo(item);
        }
    }
    #endregion
}

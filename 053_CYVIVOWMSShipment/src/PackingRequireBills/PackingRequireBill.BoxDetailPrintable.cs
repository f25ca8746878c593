/*
 * Builds the printable fields for a packing box detail and its item and serial-number rows.
 * GetPropertys names the extra fields for each row type, and GetLabelContent joins a serial row's
 * values into one Separator-delimited string. GetCustomerCode and GetItemPo fill item fields
 * through controllers resolved from AppRuntime. Customer codes and inter-packing plans are cached
 * in per-instance dictionaries until Dispose clears them. The lookups are virtual, so a subclass
 * can answer for its own rows before they run.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    #region PackingRequireBoxDetailPrintable

    /// <summary>装箱明细打印实体</summary>
    public partial class PackingRequireBoxDetailPrintable : BillPrintable<PackingRequireBoxDetail>, IDisposable
    {
        /// <summary>上下文属性</summary>
        /// <param name="type">类型</param>
        /// <returns>属性集合</returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base field names and appends extra names for the requested row type.
            // Any other type, including null, gets only the base names.
            var propertys = base.GetPropertys(type).ToList();

            if (type == typeof(PackingRequireBoxDetail))
            {
                propertys.Add("R_BoxState");
                propertys.Add("R_CartonCode");// 箱封规格
                propertys.Add("R_CartonName");// 箱封名称
                propertys.Add("R_BubbleWeight");// 气泡袋重量
                propertys.Add("R_Volume");// 体积
                propertys.Add("R_PackingState");// 出货单类型
                propertys.Add("R_CustomerCode");// 客户编号
                propertys.Add("R_CustomerName");// 客户名称
                propertys.Add("R_CustomerShortName");// 客户名称缩写
                propertys.Add("R_Remark1");
                propertys.Add("R_Remark2");
                propertys.Add("R_Remark3");
                propertys.Add("R_IsMachine");
                propertys.Add("R_PI");
                propertys.Add("R_PO");
                propertys.Add("R_Labels");
            }
            else if (type == typeof(PackingRequireBoxDetailLabel))
            {
                // These 15 names follow the same order as the 15 segments GetLabelContent writes,
                // with R_BatteryQty twelfth.
                propertys.Add("R_ItemCode");
                propertys.Add("R_ItemName");
                propertys.Add("R_SpecificationModel");
                propertys.Add("R_ItemModelCode");
                propertys.Add("R_ItemModelName");
                propertys.Add("R_Sn");
                propertys.Add("R_Qty");
                propertys.Add("R_UnitCode");// 出货单单位编码
                propertys.Add("R_UnitName");// 出货单单位名称
                propertys.Add("英文名称");
                propertys.Add("英文规格");
                propertys.Add("R_BatteryQty");// 电池颗数

                propertys.Add("R_Lot");
                propertys.Add("R_ProductBatch");
                propertys.Add("R_Lot_Att08");
            }
            else if (type == typeof(PackingRequireBoxDetailItem))
            {
                propertys.Add("英文名称");
                propertys.Add("英文规格");
                propertys.Add("R_CustomerCode");
                propertys.Add("R_CustomerName");
                propertys.Add("R_CustomerSpecificationModel");
                propertys.Add("ItemCustomerSpecification");
                propertys.Add("R_PO");
            }

            return propertys;
        }

        /// <summary>获取序列号明细的拼接文本</summary>
        /// <param name="label">序列号明细</param>
        protected virtual string GetLabelContent(PackingRequireBoxDetailLabel label)
        {
            PackingLabelEx packingLabelEx = null;
            // The PackingLabelEx lookup by SN runs only when the label has a serial record;
            // otherwise the lot, batch and LotAtt08 segments are empty.
            if (label?.ShippingOrderSn != null)
                packingLabelEx = AppRuntime.Service.Resolve<PackingLabelExController>().GetByNos(new List<string> { label.ShippingOrderSn.SN }).FirstOrDefault();

            // Battery count is the serial quantity when the item's FEvtatroSfhd flag is true, else 0,
            // e.g. Qty 4 with the flag gives 4.
            return $"{label.ShippingOrderSn?.Item?.Code}{Separator}{label.ShippingOrderSn?.Item?.Name}{Separator}{label.ShippingOrderSn?.Item?.SpecificationModel}{Separator}{label.ShippingOrderSn?.Item?.Model?.Code}{Separator}{label.ShippingOrderSn?.Item?.Model?.Name}{Separator}{label.ShippingOrderSn?.SN}{Separator}{label.ShippingOrderSn?.Qty}{Separator}{label.ShippingOrderSn?.Item?.Unit?.Code}{Separator}{label.ShippingOrderSn?.Item?.Unit?.Name}{Separator}{label.ShippingOrderSn?.Item?.EnName}{Separator}{label.ShippingOrderSn?.Item?.EnSpecification}{Separator}{(label.ShippingOrderSn?.Qty ?? 0) * (label.ShippingOrderSn?.Item?.FEvtatroSfhd == true ? 1 : 0)}{Separator}{packingLabelEx?.Lot}{Separator}{packingLabelEx?.ProductBatch}{Separator}{packingLabelEx?.LotAtt08}{Separator}";
        }

        /// <summary>获取客户编码</summary>
        /// <param name="item">出货包明细</param>
        protected virtual CustomerCode GetCustomerCode(PackingRequireBoxDetailItem item)
        {
            // The cache key pairs item and customer, so ItemId 12 with CustomerId 7 gives "12_7".
            var key = $"{item.ItemId}_{item.CustomerId}";
            if (!customerCodes.TryGetValue(key, out var cusCode))
            {
                // The controller result is stored even when it is null, so each pair is queried
                // once per instance.
                cusCode = AppRuntime.Service.Resolve<CustomerController>().GetCustomerCodeByItemId(item.ItemId, item.CustomerId);
                customerCodes.Add(key, cusCode);
            }

            return cusCode;
        }

        /// <summary>客户PO</summary>
        /// <param name="item">出货包明细</param>
        protected virtual string GetItemPo(PackingRequireBoxDetailItem item)
        {
            // An item whose box or bill is missing passes a null plan number and gets an empty
            // list, so the PO comes back null.
            var interPackingPlans = GetInterPackingPlans(item.PackingRequireBoxDetail?.PackingRequireBill?.InterPackingPlanNo);
            // Prefers a plan matching both ItemId and BomNumber, then falls back to the first plan
            // with the same ItemId.
            var interPackingPlan = interPackingPlans.FirstOrDefault(p => p.ItemId == item.ItemId && p.BomNumber == item.BomNumber) ?? interPackingPlans.FirstOrDefault(p => p.ItemId == item.ItemId);
            return interPackingPlan?.ShippingNoticePlan?.FEvtatroCustomerPo;
        }

        /// <summary>
        /// Per-instance caches shared by the lookups; they keep growing until Dispose.
        /// </summary>
        private readonly Dictionary<string, CustomerCode> customerCodes = new Dictionary<string, CustomerCode>();
        private readonly Dictionary<string, List<InterPackingPlan>> interPackingPlans = new Dictionary<string, List<InterPackingPlan>>();

        protected virtual List<InterPackingPlan> GetInterPackingPlans(string planNo)
        {
            // An empty plan number returns a new empty list that is not cached.
            if (string.IsNullOrEmpty(planNo))
                return new List<InterPackingPlan>();

            if (!interPackingPlans.TryGetValue(planNo, out var plans))
            {
                // ShippingNoticePlan is loaded eagerly because GetItemPo reads its
                // FEvtatroCustomerPo.
                plans = AppRuntime.Service.Resolve<InterPackingPlanController>().GetListByNo(planNo,
                    new EagerLoadOptions().LoadWithViewProperty().LoadWith(InterPackingPlan.ShippingNoticePlanProperty));
                interPackingPlans.Add(planNo, plans);
            }
            return plans;
        }

        /// <summary>释放资源</summary>
        public void Dispose()
        {
            // Only empties the caches, so the instance stays usable and simply queries again.
            customerCodes?.Clear();
            interPackingPlans?.Clear();
        }
    }
    #endregion
}

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    using global::CYVIVO.MES.MPS;
    using global::CYVIVO.PO;
    using global::CYVIVO.WMS.Shipment.ShippingBoxs;
    using CYVIVO.Common.Prints;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// 装箱明细打印实体
    /// </summary>
    [DisplayName("装箱明细打印实体")]
    [Serializable]
    public class PackingRequireBoxDetailPrintable : BillPrintable<PackingRequireBoxDetail>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var result = base.GetPropertys(type).ToList();
            // Each branch adds column names that must match, in count and order, the values
            // ConverterData appends for the same type; adding or moving one here without the same
            // change there shifts every later printed field.
            if (type == typeof(PackingRequireBoxDetail))
            {
                // Box columns: box state, carton spec, customer and bill remarks, read by
                // ConverterData through the box's carton specification and packing request bill.
                result.Add("R_BoxState");

                result.Add("R_CartonCode");
                result.Add("R_CartonName");
                result.Add("R_BubbleWeight");
                result.Add("R_Volume");

                result.Add("R_PackingState");
                result.Add("R_CustomerCode");
                result.Add("R_CustomerName");
                result.Add("R_CustomerShortName");

                result.Add("R_Remark1");
                result.Add("R_Remark2");
                result.Add("R_Remark3");
            }
            else if (type == typeof(PackingRequireBoxDetailLabel))
            {
                // Label columns describe the serial number in the box; the two Chinese names are
                // the English item name and English specification columns, kept as they stand
                // because print templates look them up by that text.
                result.Add("R_ItemCode");
                result.Add("R_ItemName");
                result.Add("R_SpecificationModel");

                result.Add("R_ItemModelCode");
                result.Add("R_ItemModelName");

                result.Add("R_Sn");
                result.Add("R_Qty");

                result.Add("R_UnitCode");
                result.Add("R_UnitName");

                result.Add("英文名称");
                result.Add("英文规格");
            }
            else if (type == typeof(PackingRequireBoxDetailItem))
            {
                result.Add("英文名称");
                result.Add("英文规格");
            }

            return result;
        }

        public override string ConverterData(object data)
        {
            // The base string comes first, so each branch appends its values after the base fields
            // and ends with a Separator, keeping the layout the same as when the base string is
            // followed by more columns.
            string converterData = base.ConverterData(data);
            if (data is PackingRequireBoxDetail)
            {
                var packingRequireBoxDetail = data as PackingRequireBoxDetail;
                // Every hop is null-conditional, so a missing carton spec, item, bill or customer
                // gives an empty field rather than an exception; the column still takes its place
                // so later columns keep their positions.
                converterData = converterData
                    + packingRequireBoxDetail.BoxState.ToLabel()
                    + Separator + packingRequireBoxDetail.CartonPackSpecification?.Code
                    + Separator + packingRequireBoxDetail.CartonPackSpecification?.Item?.Name
                    + Separator + packingRequireBoxDetail.CartonPackSpecification?.Item?.BubbleWeight.ToString()
                    + Separator + packingRequireBoxDetail.CartonPackSpecification?.Item?.Volume.ToString()
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.PackingState.ToLabel()
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.Customer?.Code
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.Customer?.Name
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.Customer?.ShortName
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.Remark1
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.Remark2
                    + Separator + packingRequireBoxDetail.PackingRequireBill?.Remark3
                    + Separator;
            }
            else if (data is PackingRequireBoxDetailLabel)
            {
                var packingRequireBoxDetailLabel = data as PackingRequireBoxDetailLabel;
                // Values are read from the referenced ShippingOrderSn and its item, model and
                // unit, not from the view properties; the order follows GetPropertys: code, name,
                // spec, model code and name, SN, qty, unit code and name, English name and spec.
                converterData = converterData
                    + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.Code
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.Name

                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.SpecificationModel
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.Model?.Code
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.Model?.Name

                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.SN
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Qty
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.Unit?.Code
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.Unit?.Name

                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.EnName
                    + Separator + packingRequireBoxDetailLabel.ShippingOrderSn?.Item?.EnSpecification
                    + Separator;
            }
            else if (data is PackingRequireBoxDetailItem)
            {
                var packingRequireBoxDetailItem = data as PackingRequireBoxDetailItem;
                // Only the two English fields are added, matching the two columns listed for this
                // type.
                converterData = converterData
                    + packingRequireBoxDetailItem.Item?.EnName
                    + Separator + packingRequireBoxDetailItem.Item?.EnSpecification
                    + Separator;
            }

            return converterData;
        }
    }
}

/*
 * Builds the print data string for packing box detail printing. The override starts from the base
 * class's text and appends fields picked by the runtime type of the object passed in. Box details,
 * their label rows and their item rows each get their own field list. Any other object gets only
 * the base text.
 */
namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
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
    public partial class PackingRequireBoxDetailPrintable : BillPrintable<PackingRequireBoxDetail>
    {

        /// <summary>
        /// The fields are joined with Separator, and every branch also ends with one.
        /// Null-conditional access turns a missing link into an empty field instead of an
        /// exception.
        /// </summary>
        public override string ConverterData(object data)
        {
            // Every branch appends to this base output, so the type-specific fields always follow
            // the fields the base class produces.
            string converterData = base.ConverterData(data);
            // The type checks run in order, and only the first match adds fields.
            if (data is PackingRequireBoxDetail)
            {
                var packingRequireBoxDetail = data as PackingRequireBoxDetail;
                // For example, if CartonPackSpecification is null, its code, item name, bubble
                // weight and volume all come out empty. Their separators stay, so the later
                // customer and remark fields keep their positions.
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
                // Every field here is reached through ShippingOrderSn. Without a serial record,
                // all twelve fields are empty but still separated.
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
                // Only the item's English name and English specification are added for item rows.
                converterData = converterData
                    + packingRequireBoxDetailItem.Item?.EnName
                    + Separator + packingRequireBoxDetailItem.Item?.EnSpecification
                    + Separator;
            }

            // For an object matching none of the three types, this is the base text unchanged.
            return converterData;
        }
    }
}

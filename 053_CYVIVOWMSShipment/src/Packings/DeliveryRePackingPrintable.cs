/*
 * Adds printable columns for DeliveryRePackingList, its DeliveryRePackingDetail rows and its
 * DeliveryReItemList rows on top of the base bill print support. GetPropertys appends column names
 * for the type asked about. ConverterData appends the matching values to the base text, each
 * followed by Separator. Names and values are matched by position, so adding, removing or
 * reordering a column in one method needs the same change in the other.
 */
namespace CYVIVO.WMS.Shipment.Packings
{
    using CYVIVO.Common.Prints;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 装箱单打印
    /// </summary>
    [DisplayName("国内装箱单打印")]
    public class DeliveryRePackingPrintable : BillPrintable<DeliveryRePackingList>
    {
        #region 重写
        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // The base names are copied into a List so extra names can be appended. A type other
            // than these three, including the default null, gets the base list unchanged.
            var properties = base.GetPropertys(type).ToList();
            if (type == typeof(DeliveryRePackingList))
            {
                properties.Add("RePackingStateText");
                properties.Add("UploadStateText");
                properties.Add("RequestStateText");
                properties.Add("CustomerCode");
                properties.Add("CustomerName");
                properties.Add("SourceTypeText");
            }
            if (type == typeof(DeliveryRePackingDetail))
            {
                properties.Add("PackSpecificationCode");
                properties.Add("PackSpecificationName");
                properties.Add("PackSpecificationModel");
                properties.Add("ItemBubbleWeight");
                properties.Add("ItemBoxWeight");

            }
            if (type == typeof(DeliveryReItemList))
            {
                properties.Add("ProductTypeText");
                properties.Add("SoSn");
                properties.Add("ItemSpecificationModel");
            }

            return properties;
        }

        /// <summary>
        /// 转换数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            var value = base.ConverterData(data);
            StringBuilder str = new StringBuilder(value);
            
            // These six appends line up, in order, with the six names added for
            // DeliveryRePackingList in GetPropertys.
            if (data is DeliveryRePackingList packingList)
            {
                // When State is null, null plus Separator gives just Separator. The column stays
                // empty but every later value keeps its position.
                str.Append(packingList.State?.ToLabel() + this.Separator);
                str.Append(packingList.UploadState?.ToLabel() + this.Separator);
                str.Append(packingList.RequestState?.ToLabel() + this.Separator);
                str.Append(packingList.Customer?.Code + this.Separator);
                str.Append(packingList.Customer?.Name + this.Separator);
                str.Append(packingList.SourceType.ToLabel() + this.Separator);                
            }
            if (data is DeliveryRePackingDetail packingListDetail)
            {
                // These five values fill the five detail columns, from PackSpecificationCode
                // through ItemBoxWeight.
                str.Append(packingListDetail.CartonPackSpecification?.Code + this.Separator);
                str.Append(packingListDetail.CartonPackSpecification?.Item?.Name + this.Separator);
                str.Append(packingListDetail.CartonPackSpecification?.Item?.SpecificationModel + this.Separator);
                // Separator is turned into a string, so the + joins the numeric weight as text. A
                // null weight leaves only the separator.
                str.Append(packingListDetail.CartonPackSpecification?.Item?.BubbleWeight + this.Separator.ToString());
                str.Append(packingListDetail.CartonPackSpecification?.Item?.Weight + this.Separator.ToString());
            }
            if (data is DeliveryReItemList itemList)
            {
                // The item is looked up by code once for each item-list row printed. If the lookup
                // returns null, the specification column stays empty.
                var Item = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>().GetItemFromCode(itemList.ItemCode);
                str.Append(itemList.ProductType?.ToLabel() + this.Separator);
                // The SoSn column is filled from the serial number held in ShippingOrderSn.
                str.Append(itemList.ShippingOrderSn?.SN + this.Separator);
                str.Append(Item?.SpecificationModel + this.Separator);
            }

            return str.ToString();
        }
        #endregion

    }
}

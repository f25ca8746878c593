using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Labels.Printables
{
    /// <summary>
    /// 标签条码(门户)
    /// </summary>
    [Serializable]
    [DisplayName("标签条码(门户)")]
    public class LabelBillPrintable : BillPrintable<PackingLabelEx>
    {
        #region override

        /// <summary>
        /// 重写获取属性方法
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<String> GetPropertys(Type type = null)
        {
            // This list is in the same order as the values in ConverterData. Unlike
            // LabelNoPrintable, InvalidDateStr sits after SuitModel here, so the two templates
            // have different field layouts.
            List<String> fields = base.GetPropertys(type).ToList();
            fields.Add("SupplierCode");
            fields.Add("SupplierName");
            fields.Add("ItemCode");
            fields.Add("ItemName");
            fields.Add("ItemSpecificationModel");
            fields.Add("UnitName");
            fields.Add("ErpWarehouse");
            fields.Add("ProductDate");
            fields.Add("ProductDepartment");    //生产工单_制造部门
            fields.Add("ItemNameEn");
            fields.Add("ItemSpecificationEn");
            fields.Add("ItemEnglishDescription");
            fields.Add("SuitModel");
            fields.Add("InvalidDateStr");
            fields.Add("OemSituation");
            return fields;
        }

        /// <summary>
        /// 转换成最终数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // The values are appended after the base text and must follow the name order in
            // GetPropertys, where the expiry date comes just before OemSituation.
            var text = base.ConverterData(data);
            var label = (data as PackingLabelEx);
            // A missing date becomes an empty string, so later fields keep their positions.
            // Production date includes hours, minutes and seconds, while expiry date shows year,
            // month and day only.
            var productDate = label.ProductionDate.HasValue ? label.ProductionDate.Value.ToString("yyyy/MM/dd HH:mm:ss") : string.Empty;
            var invalidDate = label.InvalidDate.HasValue ? label.InvalidDate.Value.ToString("yyyy/MM/dd") : string.Empty;
            // Each field ends with a separator, including the final one. A missing customer turns
            // the nullable OEM flag into an empty field.
            text += label?.Supplier?.Code + this.Separator +
            label?.Supplier?.Name + this.Separator +
            label?.Item?.Code + this.Separator +
            label?.Item?.Name + this.Separator +
            label?.Item?.SpecificationModel + this.Separator +
            label?.Item?.Unit?.Name + this.Separator +
            label?.Item?.ItemErpWarehouse?.Name + this.Separator +
            productDate + this.Separator +
            label?.ProductDepartment?.Name + this.Separator +
            label?.Item?.EnName + this.Separator +
            label?.Item?.EnSpecification + this.Separator +
            label?.Item?.EnglishDescription + this.Separator +
            label?.Item?.SuitModel + this.Separator +
            invalidDate + this.Separator +
            (label?.Customer?.OemSituation).ToString() + this.Separator;
            return text;
        }

        #endregion override
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Labels.Printables
{
    /// <summary>
    /// 标签条码
    /// </summary>
    [Serializable]
    [DisplayName("标签条码")]
    public class LabelNoPrintable : LabelPrintable<PackingLabelEx>
    {
        #region override

        /// <summary>
        /// 重写获取属性方法
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override IEnumerable<String> GetPropertys(Type type = null)
        {
            // Field names are appended after the base fields, and their order must match the value
            // order built in ConverterData, because the template pairs names with values by
            // position. Here InvalidDateStr comes right after ProductDate.
            List<String> fields = base.GetPropertys(type).ToList();
            fields.Add("SupplierCode");
            fields.Add("SupplierName");
            fields.Add("ItemCode");
            fields.Add("ItemName");
            fields.Add("ItemSpecificationModel");
            fields.Add("UnitName");
            fields.Add("ErpWarehouse");
            fields.Add("ProductDate");
            fields.Add("InvalidDateStr");
            fields.Add("ProductDepartment");    //生产工单_制造部门
            fields.Add("ItemNameEn");
            fields.Add("ItemSpecificationEn");
            fields.Add("ItemEnglishDescription");
            fields.Add("SuitModel");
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
            // The base text comes first, so these values follow the base fields in the same order
            // as in GetPropertys.
            var text = base.ConverterData(data);
            var label = (data as PackingLabelEx);
            // The production date keeps the time of day, while the expiry date below keeps only
            // the date. A missing date prints as an empty field, so the column count stays the
            // same.
            var productDate = label.ProductionDate.HasValue ? label.ProductionDate.Value.ToString("yyyy/MM/dd HH:mm:ss") : string.Empty;
            var invalidDate = label.InvalidDate.HasValue ? label.InvalidDate.Value.ToString("yyyy/MM/dd") : string.Empty;
            // Every value, including the last one, is followed by a separator. A missing supplier,
            // item or department yields an empty field rather than dropping a column.
            text += label?.Supplier?.Code + this.Separator +
            label?.Supplier?.Name + this.Separator +
            label?.Item?.Code + this.Separator +
            label?.Item?.Name + this.Separator +
            label?.Item?.SpecificationModel + this.Separator +
            label?.Item?.Unit?.Name + this.Separator +
            label?.Item?.ItemErpWarehouse?.Name + this.Separator +
            productDate + this.Separator +
            invalidDate + this.Separator +
            label?.ProductDepartment?.Name + this.Separator +
            label?.Item?.EnName + this.Separator +
            label?.Item?.EnSpecification + this.Separator +
            label?.Item?.EnglishDescription + this.Separator +
            label?.Item?.SuitModel + this.Separator +
            (label?.Customer?.OemSituation).ToString() + this.Separator;
            return text;
        }

        #endregion override
    }
}

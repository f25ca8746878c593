/*
 * Produces print data for finished-goods inspection bills and their detail rows. GetPropertys
 * names the columns for each type, and ConverterData appends the matching values after the base
 * class's output, separating them with Separator. The two methods must stay aligned: each name
 * added to a list corresponds, in the same order, to a value appended for that type. In both lists
 * the raw result field is swapped for a display label, which is written as the accepted label, the
 * other label, or empty when no result is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Items;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common;
using CYVIVO.QMS.Common;
using System.Text;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 成品检验
    /// </summary>
    [DisplayName("成品检验")]
    public class ShippingInspBillPrintable : BillPrintable<ShippingInspBill>
    {
        /// <summary>
        /// 获取属性列表，返回包含在内的属性
        /// </summary>
        /// <param name="type">检验单头或明细 typeof(ShippingInspBill)或typeof(ShippingInspBillDetail)</param>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base class's columns and extends them, so the base output comes
            // first in the printed row.
            var propertys = base.GetPropertys(type).ToList();
            if (type == typeof(ShippingInspBill))
            {
                propertys.Add("WorkOrderNo");
                propertys.Add("ItemCode");
                propertys.Add("ItemName");
                propertys.Add("ShopCode");
                propertys.Add("ShopName");
                propertys.Add("LineCode");
                propertys.Add("LineName");
                propertys.Add("CustomerName");
                propertys.Add("WorkGroupName");
                propertys.Add("InspModeName");
                propertys.Add("InspectorName");
                // The raw result column is removed and a display column is added in its place at
                // the end of the list.
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
             }
            if (type == typeof(ShippingInspBillDetail))
            {
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
                // SamplingPlan, then five fixed value columns, then Valuen, which gathers any
                // further values into one column.
                propertys.Add("SamplingPlan");
                propertys.Add("Value1");
                propertys.Add("Value2");
                propertys.Add("Value3");
                propertys.Add("Value4");
                propertys.Add("Value5");
                propertys.Add("Valuen");
            }
            return propertys;
        }
        /// <summary>
      /// 转换
      /// </summary>
		public override String ConverterData(object data)
        {
            // The base class's text is the starting point, and the type-specific fields are
            // appended to it.
            string str = base.ConverterData(data);
            StringBuilder sb = new StringBuilder(str);
            var shipMain = data as ShippingInspBill;
            if (shipMain != null)
            {
                // Any result other than Accepted gets the second label; a missing result is
                // handled in the format call below.
                var result = shipMain.InspectionResult == InspectionResult.Accepted ? "合格".L10N() : "不合格".L10N();

                // Twelve values, each followed by Separator, in the same order as the header names
                // added in GetPropertys; the enterprise fills the shop columns and the resource
                // fills the line columns, and a null navigation gives an empty field.
                sb.Append(string.Format("{0}{1}{2}{1}{3}{1}{4}{1}{5}{1}{6}{1}{7}{1}{8}{1}{9}{1}{10}{1}{11}{1}{12}{1}", shipMain.WorkOrder?.No,
                Separator, shipMain.Item?.Code, shipMain.Item?.Name, shipMain.Enterprise?.Code, shipMain.Enterprise?.Name,
                shipMain.Resource?.Code, shipMain.Resource?.Name, shipMain.Customer?.Name,
                shipMain.WorkGroup?.Name, shipMain.InspectionMode?.Name,
                shipMain.Inspector?.Name, !shipMain.InspectionResult.HasValue ? null : result));
            }

            var shipDetail = data as ShippingInspBillDetail;
            if (shipDetail != null)
            {
                var result = shipDetail.InspectionResult == InspectionResult.Accepted ? "合格".L10N() : "不合格".L10N();
                sb.Append(string.Format("{0}{1}", !shipDetail.InspectionResult.HasValue ? null : result, Separator));
                // Only Materiality rows put a separator after the sampling-plan code; other rows
                // append the code alone.
                if (shipDetail.CheckTag == CheckTag.Materiality)
                {
                    sb.Append(string.Format("{0}{1}", shipDetail.SamplingStep?.SamplingPlan?.Code, Separator));
                }
                else
                {
                    sb.Append(string.Format("{0}", shipDetail.SamplingStep?.SamplingPlan?.Code));
                }

                StringBuilder sbResult = new StringBuilder();
                // A null ValueList makes the bound null, so the comparison is false and no values
                // are written.
                for (var i = 0; i < shipDetail.ValueList?.Count; i++)
                {
                    // The first five values fill Value1 to Value5, each followed by Separator; for
                    // example, with seven values, the sixth and seventh go to Valuen as "v6;v7;".
                    if (i < 5)
                    {
                        sb.Append(string.Format("{0}{1}", shipDetail.ValueList[i].CheckValue, Separator));
                    }
                    else
                    {
                        if (shipDetail.ValueList[i].CheckValue.HasValue)
                        {
                            sbResult.Append(string.Format("{0}{1}", shipDetail.ValueList[i].CheckValue, ";"));
                        }
                        else
                        {
                            // An empty value after the fifth adds nothing and gets no ";".
                            sbResult.Append(shipDetail.ValueList[i].CheckValue);
                        }

                    }

                    // The collected overflow values are appended once, after the last value has
                    // been read.
                    if (i == shipDetail.ValueList.Count - 1)
                    {
                        sb.Append(sbResult);
                    }
                }
            }

            if (data is ShippingInspVal)
            {
                var shippingInspVal = data as ShippingInspVal;
                if (shippingInspVal == null)
                { return null; }
            }
            return sb.ToString();
        }
    }
}

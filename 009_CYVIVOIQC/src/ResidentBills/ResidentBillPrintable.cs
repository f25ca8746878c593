/*
 * Prints resident inspection bills by widening the base printable's column list and appending
 * matching values to its data rows. GetPropertys adds bill columns for supplier, item and
 * inspector, and detail columns for result display, sampling plan and up to five separate values
 * plus one combined column. ConverterData appends the values in the same order as those added
 * columns, so the two methods must change together or the columns shift.
 */
using CYVIVO.Common.Prints;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 打印驻厂检验单
    /// </summary>
    [DisplayName("驻厂检验单")]
    internal class ResidentBillPrintable : BillPrintable<ResidentBill>
    {
        /// <summary>
        /// 重写打印的对象属性
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // The base columns come first; the added names are appended after them, so the values
            // built in ConverterData must also come after the base data.
            List<string> list = base.GetPropertys(type).ToList();
            if (type == typeof(ResidentBill))
            {
                list.Add("SupplierName");
                list.Add("ItemCode");
                list.Add("ItemName");
                list.Add("ItemDescription");
                list.Add("Inspector");
                list.Add("SupplierCode");

                // The raw result column is swapped for a display column that holds the localized
                // text.
                list.Remove("InspectionResult");
                list.Add("InspectionResultDisplay");
            }
            if (type == typeof(ResidentBillDetail))
            {
                list.Remove("InspectionResult");
                list.Add("InspectionResultDisplay");
                // Value1 to Value5 each take one measured value, and Valuen collects every value
                // past the fifth.
                list.Add("SamplingPlan");
                list.Add("Value1");
                list.Add("Value2");
                list.Add("Value3");
                list.Add("Value4");
                list.Add("Value5");
                list.Add("Valuen");

            }

            return list;
        }

        /// <summary>
        /// 重写打印的数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ConverterData(object data)
        {
            // The text for each extra column is appended to the base row, each followed by the
            // separator.
            string result = base.ConverterData(data);
            var sb = new StringBuilder(result);
            if (data is ResidentBill)
            {
                ResidentBill main = data as ResidentBill;
                // Any result other than Pass, including Fail, reads as unqualified; a null result
                // is handled on the next append.
                string inspectionResult = main.InspectionResult == CYVIVO.Common.InspectionResult.Pass ? "合格".L10N() : "不合格".L10N();
                sb.Append($"{main.Supplier?.Name}{this.Separator}");
                sb.Append($"{main.Item?.Code}{this.Separator}");
                sb.Append($"{main.Item?.Name}{this.Separator}");
                sb.Append($"{main.Item?.Description}{this.Separator}");
                sb.Append($"{main.Inspector?.Name}{this.Separator}");
                sb.Append($"{main.Supplier?.Code}{this.Separator}");
                // A null result prints as an empty column rather than as unqualified.
                sb.Append($"{(main.InspectionResult == null ? default : inspectionResult)}{this.Separator}");
            }
            if (data is ResidentBillDetail)
            {
                var detail = data as ResidentBillDetail;
                if (detail != null)
                {
                    string inspectionResult = detail.InspectionResult == CYVIVO.Common.InspectionResult.Pass ? "合格".L10N() : "不合格".L10N();
                    sb.Append($"{(detail.InspectionResult == null ? default : inspectionResult)}{this.Separator}");
                    // The separator follows the sampling plan code only for quantitative items;
                    // for other items the code ends the row.
                    if (detail.CheckTag == Defects.InspectionItems.CheckTag.IsQuantitative)
                        sb.Append($"{detail.SamplingStep?.SamplingPlan?.Code}{this.Separator}");
                    else
                        sb.Append($"{detail.SamplingStep?.SamplingPlan?.Code}");
                    StringBuilder Valuen = new StringBuilder();
                    // With seven values, indexes 0 to 4 fill Value1 to Value5 and indexes 5 and 6
                    // go into Valuen; a null ValueList makes the comparison false and skips the
                    // loop.
                    for (int n = 0; n < detail.ValueList?.Count; n++)
                    {
                        if (n < 5)
                        {
                            sb.Append($"{detail.ValueList[n].CheckValue.ToString()}{this.Separator}");
                        }
                        else
                        {
                            // Each extra value is followed by a semicolon; a null value adds no
                            // entry.
                            if (detail.ValueList[n].CheckValue != null) Valuen.Append($"{detail.ValueList[n].CheckValue.ToString()}{";"}");
                            else Valuen.Append(detail.ValueList[n].CheckValue);
                        }
                        // The combined extra values are appended once, on the last pass, so with
                        // five or fewer values Valuen stays empty.
                        if (n == detail.ValueList.Count - 1)
                            sb.Append(Valuen);
                    }
                }
            }
            if (data is ResidentValue)
            {
                ResidentValue value = data as ResidentValue;
                if (value == null)
                    return null;
            }

            return sb.ToString();
        }
    }
}

/*
 * Turns a sampling inspection bill, or one of its detail rows, into a flat print row. GetPropertys
 * lists the column names and ConverterData writes the values, appending each extra value in the
 * same order that GetPropertys appends its name, so the two methods must be changed together. Both
 * start from the base class output and add type-specific columns on top of it. Any other type gets
 * the base columns and values unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common;
using CYVIVO.Common.Prints;

namespace CYVIVO.PQC.SamplingInspBills
{
    /// <summary>
    /// 抽检检验单打印模型
    /// </summary>
    [DisplayName("抽检检验单")]
    class SamplingInspBillPrintable : BillPrintable<SamplingInspBill>
    {
        /// <summary>
        /// 打印属性
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();
            if (type == typeof(SamplingInspBill))
            {
                list.Add("ItemCode");
                list.Add("ItemName");
                list.Add("ItemDescription");
                list.Add("Inspector");
                list.Add("WorkOrderNo");
                list.Add("ShopName");
                list.Add("LineName");
                list.Add("WorkGroupName");
                list.Add("InspModeName");
                list.Add("ProcessName");
                list.Add("StationName");
                
                // The raw result is dropped from the base list and the display column is appended
                // last. This keeps the header position in step with the result value, which
                // ConverterData writes after the station name.
                list.Remove("InspectionResult");
                list.Add("InspectionResultDisplay");
            }
            if (type == typeof(SamplingInspBillDetail))
            {
                // Detail columns end with five single-value columns and then Valuen, which holds
                // every value after the fifth.
                list.Remove("InspectionResult");
                list.Add("InspectionResultDisplay");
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
        /// 转换
        /// </summary>
        public override string ConverterData(object data)
        {
            string str = base.ConverterData(data);
            var sb = new StringBuilder(str);

            // Each branch uses "is" and then "as", so the null check inside only guards a second
            // cast of the same object.
            if (data is SamplingInspBill)
            {
                var bill = data as SamplingInspBill;

                if (bill != null)
                {
                    string inspectionResult = bill.InspectionResult == InspectionResult.合格 ? "合格".L10N() : "不合格".L10N();
                    // With the null-conditional operator, a missing Item or other reference
                    // contributes null, and concatenation turns it into an empty field followed by
                    // Separator.
                    sb.Append(bill.Item?.Code + Separator);
                    sb.Append(bill.Item?.Name + Separator);
                    sb.Append(bill.Item?.Description + Separator);
                    sb.Append(bill.Inspector?.Name + Separator);

                    sb.Append(bill.WorkOrder?.No + Separator);
                    sb.Append(bill.WorkShop?.Name + Separator);
                    sb.Append(bill.Line?.Name + Separator);
                    sb.Append(bill.WorkGroup?.Name + Separator);
                    sb.Append(bill.InspectionMode?.Name + Separator);
                    sb.Append(bill.Process?.Name + Separator);
                    sb.Append(bill.Station?.Name + Separator);
                    sb.Append((bill.InspectionResult == null ? null : inspectionResult) + Separator);
                }
            }
            if (data is SamplingInspBillDetail)
            {
                var detailCore = data as SamplingInspBillDetail;

                if (detailCore != null)
                {
                    string inspectionResult = detailCore.InspectionResult == InspectionResult.合格 ? "合格" : "不合格";
                    sb.Append((detailCore.InspectionResult == null ? null : inspectionResult) + Separator);
                    // The plan code gets a trailing Separator only for 定量 rows. Otherwise the row
                    // ends at the plan code, and the value columns that follow are written only
                    // for 定量 data.
                    if (detailCore.CheckTag == Defects.InspectionItems.CheckTag.定量)
                        sb.Append(detailCore.SamplingStep?.SamplingPlan?.Code + Separator);
                    else
                        sb.Append(detailCore.SamplingStep?.SamplingPlan?.Code);

                    StringBuilder config = new StringBuilder();
                    // A null ValueList makes the comparison false, so the loop does not run and no
                    // value columns are written.
                    for (int i =0; i< detailCore.ValueList?.Count ;i++)
                    {
                        // Indexes 0 to 4 fill Value1 to Value5. For example, seven values a to g
                        // give a, b, c, d and e each followed by Separator, then "f;g;" as Valuen.
                        if (i < 5)
                            sb.Append(detailCore.ValueList[i].CheckValue.ToString() + Separator);
                        else
                        {
                            // A null value beyond the fifth adds nothing, so it leaves no empty
                            // slot between the semicolons.
                            if (detailCore.ValueList[i].CheckValue != null)
                                config.Append(detailCore.ValueList[i].CheckValue.ToString() + ";");
                            else
                                config.Append(detailCore.ValueList[i].CheckValue);
                        }
                        // The overflow text is flushed only on the last iteration. With five or
                        // fewer values it is empty and adds nothing.
                        if (i == detailCore.ValueList.Count - 1)
                            sb.Append(config);
                    }
                }
            }

            return sb.ToString();
        }
    }
}

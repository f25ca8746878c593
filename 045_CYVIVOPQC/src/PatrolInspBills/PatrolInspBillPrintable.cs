/*
 * Turns patrol bills and their detail rows into printable text rows. GetPropertys extends the base
 * list of column names for each entity type. ConverterData appends the matching values to the base
 * row in the same order, each followed by Separator, so the two methods must change together.
 * GetDisplayWoNo converts the stored comma-separated work-order ids into codes for the bill row.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.QMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using PQC = CYVIVO.PQC.PatrolInspBills.PatrolInspBillConfig;
using CYVIVO.QMS.WorkOrders;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.PQC.PatrolInspBills
{
    [Serializable]
    [DisplayName("巡检单")]
    class PatrolInspBillPrintable : BillPrintable<PatrolInspBill>
    {
        /// <summary>
        /// For a null type or any other type, the base list is returned untouched.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> propertys = base.GetPropertys(type).ToList();
            // Nine bill columns are appended, then InspectionResult is removed and
            // InspectionResultDisplay added last, giving the order in which ConverterData writes a
            // bill.
            if (type == typeof(PatrolInspBill))
            {
                propertys.Add("ItemCode");
                propertys.Add("ItemName");
                propertys.Add("ItemDescription");
                propertys.Add("Inspector");
                propertys.Add("WorkOrderNoDisplay");
                propertys.Add("ShopName");
                propertys.Add("LineName");
                propertys.Add("WorkGroupName");
                propertys.Add("InspModeName");
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
            }
            // For detail rows, the result display, the sampling plan code, five single value
            // columns and one Valuen column are added in ConverterData's order.
            if (type == typeof(PatrolInspBillDetail))
            {
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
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
        public override string ConverterData(object data)
        {
            // Starts from the base row text; objects other than bills and detail rows get it back
            // without extra columns.
            string pdata = base.ConverterData(data);
            StringBuilder sb = new StringBuilder(pdata);
            if (data is PatrolInspBill)
            {
                PatrolInspBill tdata = data as PatrolInspBill;
                if (tdata == null) return null;
                // InspReqFinish_Acceptable prints the first localized word and any other result
                // the second. A null InspectionResult instead yields an empty column, because null
                // plus the separator is appended.
                string result = tdata.InspectionResult == InspectionResult.InspReqFinish_Acceptable
                            ? "合格".L10N() : "不合格".L10N();
                // Each null-conditional lookup prints an empty column when the reference is
                // missing, so later columns keep their positions.
                sb.Append($"{ tdata.Item?.Code}" + this.Separator);
                sb.Append($"{ tdata.Item?.Name}" + this.Separator);
                sb.Append($"{ tdata.Item?.Description}" + this.Separator);
                sb.Append($"{ tdata.Inspector?.Name}" + this.Separator);
                sb.Append($"{ GetDisplayWoNo(tdata)}" + this.Separator);
                sb.Append($"{ tdata.WorkShop?.Name}" + this.Separator);
                sb.Append($"{ tdata.Line?.Name}" + this.Separator);
                sb.Append($"{ tdata.WorkGroup?.Name}" + this.Separator);
                sb.Append($"{ tdata.InspectionMode?.Name}" + this.Separator);
                sb.Append((tdata.InspectionResult == null ? null : result) + this.Separator);
            }
            if (data is PatrolInspBillDetail)
            {
                PatrolInspBillDetail tdata = data as PatrolInspBillDetail;
                if (tdata == null) return null;
                string result = tdata.InspectionResult == InspectionResult.InspReqFinish_Acceptable
                    ? "合格".L10N() : "不合格".L10N();
                sb.Append((tdata.InspectionResult == null ? null : result) + this.Separator);
                // The plan code is closed with a separator for every check tag.
                if (tdata.CheckTag == CheckTag.CheckAQLRE)
                    sb.Append($"{ tdata.SamplingStep?.SamplingPlan?.Code}" + this.Separator);
                else sb.Append(tdata.SamplingStep?.SamplingPlan?.Code + this.Separator);

                // Collects the values from the sixth onward for the single Valuen column.
                StringBuilder check = new StringBuilder();
                // When ValueList is null, the comparison with a null count is false, so no value
                // columns are written.
                for (int i = 0; i < tdata.ValueList?.Count; i++)
                {
                    if (i < 5)
                    { sb.Append($"{ tdata.ValueList[i].CheckValue.ToString()}" + this.Separator); }
                    else
                    {
                        // A null value beyond the fifth adds nothing, not even a semicolon.
                        if (tdata.ValueList[i].CheckValue != null)
                        {
                            check.Append($"{ tdata.ValueList[i].CheckValue.ToString()};");
                        }
                        else
                        {
                            check.Append($"{ tdata.ValueList[i].CheckValue}");
                        }
                    }
                    // Example: values 1,2,3,4,5,6,7 produce 1 to 5 as separate columns and then
                    // "6;7;" as the last column, with no separator after it. With five or fewer
                    // values, check is empty.
                    if (i == tdata.ValueList.Count - 1)
                    {
                        sb.Append($"{ check}");
                    }
                }
            }

            if (data is PatrolInspVal)
            {
                PatrolInspVal tdata=data as PatrolInspVal;
                if (tdata == null) return null;

            }
            return sb.ToString();
        }

        /// <summary>
        /// 从工单ids获取显示工单编码
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public string GetDisplayWoNo(PatrolInspBill me)
        {
            Dictionary<double, string> WOResults = null;
            StringBuilder woNo = new StringBuilder();
            // An empty WorkOrderNo returns an empty string without loading any work orders.
            if (me.WorkOrderNo.IsNotEmpty())
            {
                List<double> wos = new List<double>();
                foreach (var w in me.WorkOrderNo.Split(','))
                {
                    wos.Add(Convert.ToDouble(w));
                }
                // The full id-to-code dictionary is loaded from WorkOrderController on every call
                // that has ids.
                WOResults = AppRuntime.Service.Resolve<WorkOrderController>().GetAllWorkOrder();
                for (int i = 0; i < wos.Count; i++)
                {
                    // Ids missing from the dictionary are skipped, and found codes are joined with
                    // commas in their stored order.
                    if (WOResults.TryGetValue(wos[i], out string wo))
                        woNo.Append(i == 0 ? wo : ("," + wo));
                }
            }
            return woNo.ToString();
        }

    }
}

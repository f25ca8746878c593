/*
 * Builds the print layout for overdue recheck bills. GetPropertys lists the column names for the
 * bill and for its detail lines. ConverterData appends the matching values to the base text,
 * ending each value with Separator. The two methods must add entries in the same order for each
 * type, or values land under the wrong columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Common.Prints;


namespace CYVIVO.Recheck.RecheckInspBills
{
    [DisplayName("超期复检")]
    class RecheckInspBillPrintable : CYVIVO.Common.Prints.BillPrintable<RecheckInspBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // Starts from the base column list; the entries below are added to its end.
            List<string> propertys = base.GetPropertys(type).ToList();

            if (type == typeof(RecheckInspBill))
            {
                propertys.Add("ItemCode");
                propertys.Add("ItemName");
                propertys.Add("CustomerName");
                propertys.Add("InspModeName");
                propertys.Add("InspectorName");
                // The raw result column is swapped for a display column whose text ConverterData
                // builds.
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
                propertys.Add("SupplierName");
            }
            // The detail columns are: result text, sampling plan, five single values, then Valuen,
            // which holds every value after the fifth.
            if (type == typeof(RecheckInspBillDetail))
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
            // Base text comes first, so the appended values follow the base columns.
            string str = base.ConverterData(data);
            StringBuilder propertysData = new StringBuilder(str);

            if (data is RecheckInspBill)
            {
                RecheckInspBill bill = data as RecheckInspBill;
                if (bill != null)
                {
                    // Any result other than Qualified prints as 不合格, but only when a result exists
                    // (see the append below).
                    string result = bill.InspectionResult == CYVIVO.Common.InspectionResult.Qualified ? "合格" : "不合格";
                    propertysData.Append(bill.Item?.Code + this.Separator);
                    propertysData.Append(bill.Item?.Name + this.Separator);
                    propertysData.Append(bill.Customer?.Name + this.Separator);
                    propertysData.Append(bill.InspectionMode?.Name + this.Separator);
                    propertysData.Append(bill.Inspector?.Name + this.Separator);
                    // With no result, only the separator is written, which leaves the display
                    // column empty.
                    propertysData.Append((!bill.InspectionResult.HasValue ? null : result) + this.Separator);
                    propertysData.Append(bill.Supplier?.Name + this.Separator);
                }
            }
            var billData = data as RecheckInspBillDetail;
            if (billData != null)
            {

                string result = billData.InspectionResult == CYVIVO.Common.InspectionResult.Qualified ? "合格" : "不合格";
                propertysData.Append((!billData.InspectionResult.HasValue ? null : result) + this.Separator);
                // Only Variables lines end the sampling plan code with a separator; other lines
                // append the code bare.
                if (billData.CheckTag == CYVIVO.Defects.InspectionItems.CheckTag.Variables)
                {
                    propertysData.Append(billData.SamplingStep?.SamplingPlan?.Code + this.Separator);
                }
                else
                {
                    propertysData.Append(billData.SamplingStep?.SamplingPlan?.Code);
                }
                StringBuilder stringBuilder = new StringBuilder();
                // If ValueList is null, the lifted comparison is false and the loop does not run.
                // An empty list also adds nothing, so the value columns are then absent.
                for (int i = 0; i < billData.ValueList?.Count; i++)
                {
                    // The first five values fill Value1 to Value5, each followed by a separator.
                    if (i < 5)
                    {
                        propertysData.Append(billData.ValueList[i].CheckValue + this.Separator);
                    }
                    else
                    {
                        // For the sixth value on, each non-null value is followed by ';'. A null
                        // value appends nothing. Example: seven values a to g print a to e in
                        // their own columns, then "f;g;" in Valuen.
                        if (billData.ValueList[i].CheckValue != null)
                        {
                            stringBuilder.Append(billData.ValueList[i].CheckValue + ";");
                        }
                        else
                        {
                            stringBuilder.Append(billData.ValueList[i].CheckValue);
                        }
                    }
                    // The overflow text is written once, on the last pass, so Valuen appears only
                    // after all values are read.
                    if (i == billData.ValueList.Count - 1)
                    {
                        propertysData.Append(stringBuilder.ToString());
                    }
                }
            }
            if (data is RecheckInspVal)
            {
                RecheckInspVal valData = data as RecheckInspVal;
                if (valData == null) return null;
            }
            return propertysData.ToString();
        }
    }

}

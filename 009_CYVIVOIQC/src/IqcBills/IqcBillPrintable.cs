/*
 * Print source for incoming-inspection bills. GetPropertys names the columns for a bill or detail
 * type, and ConverterData appends the matching values to the base row text, each followed by
 * Separator. The names added in GetPropertys and the values appended in ConverterData line up by
 * position, so any added, removed or reordered column must change in both methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO;
using CYVIVO.QMS.Common;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.IQC.IqcBills
{
    [System.ComponentModel.DisplayName("来料检验单")]
    public class IqcBillPrintable : BillPrintable<IqcBill>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var propertys = base.GetPropertys(type).ToList();
            // Bill columns are appended after the base ones. InspectionResult is replaced by a
            // display column holding localized pass/fail text.
            if (type == typeof(IqcBill))
            {
                propertys.Add("SupplierName");
                propertys.Add("ItemCode");
                propertys.Add("ItemName");
                propertys.Add("ItemDescription");
                propertys.Add("Inspector");
                propertys.Add("SupplierCode");
                propertys.Remove("InspectionResult");
                propertys.Add("InspectionResultDisplay");
                propertys.Add("InspectionModeName");
 
            }
            // Detail columns are the result text, the sampling plan code, the first five check
            // values in Value1 to Value5, and all later values together in Valuen.
            if (type == typeof(IqcBillDetail))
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
            string secondMessage = base.ConverterData(data);
            var result = new StringBuilder(secondMessage);
            var iqcbill = data as IqcBill;
            if (iqcbill != null)
            {
                result.Append(iqcbill.Supplier?.Name + this.Separator);
                result.Append(iqcbill.Item?.Code + this.Separator);
                result.Append(iqcbill.Item?.Name + this.Separator);
                result.Append(iqcbill.Item?.Description + this.Separator);
                result.Append(iqcbill.Inspector?.Name + this.Separator);
                result.Append(iqcbill.Supplier?.Code + this.Separator);
                // A null result gives an empty column; Pass gives the localized pass text, and any
                // other value gives the fail text.
                result.Append((iqcbill.InspectionResult == null ? null : iqcbill.InspectionResult == InspectionResult.Pass ? "合格".L10N() : "不合格".L10N()) + this.Separator);
                result.Append(iqcbill.InspectionMode?.Name + this.Separator);
            }
            var iqcbilldetail = data as IqcBillDetail;
            if (iqcbilldetail != null)
            {
                result.Append((iqcbilldetail.InspectionResult == null ? null : iqcbilldetail.InspectionResult == InspectionResult.Pass ? "合格".L10N() : "不合格".L10N()) + this.Separator);
                // The separator after the sampling plan code is written only for quantitative
                // rows.
                if (iqcbilldetail.CheckTag == CheckTag.Quantitative)
                    result.Append(iqcbilldetail.SamplingStep?.SamplingPlan?.Code + this.Separator);
                else
                    result.Append(iqcbilldetail.SamplingStep?.SamplingPlan?.Code);
                StringBuilder builder = new StringBuilder();
                // A null ValueList makes the lifted comparison false, so the loop is skipped.
                for (int i = 0; i < iqcbilldetail.ValueList?.Count; i++)
                {
                    // Values at positions 0 to 4 each fill their own column. Later values are
                    // gathered in builder, with a semicolon after each non-null one; null values
                    // add nothing.
                    if (i < 5) { result.Append(iqcbilldetail.ValueList[i].CheckValue.ToString() + Separator); }
                    else
                    {
                        if (iqcbilldetail.ValueList[i].CheckValue != null)
                        { builder.Append(iqcbilldetail.ValueList[i].CheckValue.ToString() + ";"); }
                        else
                            builder.Append(iqcbilldetail.ValueList[i].CheckValue);
                        
                    }
                    // The gathered tail is written once, on the last pass. For example, seven
                    // values fill Value1 to Value5 and put the sixth and seventh, each followed by
                    // a semicolon, in Valuen.
                    if (i == iqcbilldetail.ValueList.Count - 1) result.Append(builder);
                }
            }
            return result.ToString();
        }
    }
}

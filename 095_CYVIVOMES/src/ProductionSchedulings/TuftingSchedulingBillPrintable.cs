/*
 * Builds label print data for scheduling records: GetPropertys adds 17 extra field names for
 * SchedulingBase, and ConverterData appends 17 values, each followed by Separator, to the row the
 * base class produces. The values come from the record's item code, its ContractNo split on '-',
 * its SampleLabel split on '#', and its Qty. A further value is the lot of the first ASN detail
 * found for the contract number through AsnService. GetSimpleDatas supplies one blank
 * SchedulingBase when there is no data.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CYVIVO.Common.Prints;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt;
using CYVIVO.Core.Items;
using System.Linq;

namespace CYVIVO.MES.ProductionSchedulings {
    [Serializable]
    [DisplayName("簇绒排产样品条码打印")]
    public class TuftingSchedulingBillPrintable : LabelPrintable<SchedulingBase> {

        /// <summary>
        /// 重载分隔符 避免联动问题
        /// </summary>
        public override char Separator
        {
            // ConverterData ends every value with this character, so a value that contains it
            // would shift every later field.
            get { return '▒'; }
        }

        

        public override IEnumerable<string> GetPropertys(Type type = null) {
            var fields = base.GetPropertys(type).ToList();
            // Exact type check: the names are added only when SchedulingBase itself is requested,
            // not a subclass type.
            if (type == typeof(SchedulingBase)) {
                // Names pair with ConverterData values by position, so adding, removing or
                // reordering a name here needs the same change there.
                fields.Add("物料编码");
                fields.Add("打样单号");
                fields.Add("打样单序号");
                fields.Add("业务员");
                fields.Add("样品长宽");
                fields.Add("样品面积");
                fields.Add("库存批次");              
                fields.Add("产品编码");
                fields.Add("型号");
                fields.Add("行距");
                fields.Add("材质");
                fields.Add("针数");
                fields.Add("草高");
                fields.Add("颜色");
                fields.Add("总面积");
                fields.Add("片数");
                fields.Add("打样单号无X");
            }
            return fields;
        }


        public override string ConverterData(object data) {
            var row = base.ConverterData(data);
            if (data is SchedulingBase) {
                var ba = data as SchedulingBase;

                if(ba != null)
                {

                    var Batch = ""; //批次
                    // Looks up the ASN for the contract number; Batch stays empty when none is
                    // found, and if the ASN has no details the ?. leaves Batch null, which string
                    // concatenation later writes as empty text.
                    var sp = AppRuntime.Service.Resolve<AsnService>().GetAsnByProject(ba.ContractNo, new EagerLoadOptions().LoadWithViewProperty());
                    if(sp != null)
                    {
                        Batch = AppRuntime.Service.Resolve<AsnService>().GetAsnDetails(sp.Id, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault()?.Lot;
                    }

                    var SizeSize = ba.SampleModel;  //样片宽度
                    var Size = "";  //样片尺寸
                    var SampleArea = "";      //  样片 长 * 宽    = 面积

                    //解析特殊样品条码
                    var SampleLabel = ba.SampleLabel ?? "";
                    // A null or empty SampleLabel splits into a single element, so it never
                    // reaches the nine-part branch.
                    var SampleLabelData = SampleLabel.Split('#');
                    var SampleLabel1 = "";
                    var SampleLabel2 = "";
                    var SampleLabel3 = "";
                    var SampleLabel4 = "";
                    var SampleLabel5 = "";
                    var SampleLabel6 = "";
                    var SampleLabel7 = "";
                    var SampleLabel8 = "";
                    var SampleLabel9 = "";

                    // Only a label with exactly nine '#'-separated parts is used; any other count
                    // leaves all nine parts empty, and Size becomes just " * ".
                    if (SampleLabelData.Length == 9) {
                        SampleLabel1 = SampleLabelData[0];
                        SampleLabel2 = SampleLabelData[1];
                        SampleLabel3 = SampleLabelData[2];
                        SampleLabel4 = SampleLabelData[3];
                        SampleLabel5 = SampleLabelData[4];
                        SampleLabel6 = SampleLabelData[5];
                        SampleLabel7 = SampleLabelData[6];
                        SampleLabel8 = SampleLabelData[7];
                        SampleLabel9 = SampleLabelData[8];
                    }
                    Size = SampleLabel8 + " * "+ SampleLabel9;

                    decimal sampleLength, sampleWidth;
                    // Area is "0" when either dimension is missing or unparsable; for example,
                    // parts "0.5" and "0.4" give 0.20, rounded to three decimals.
                    if (StringExtension.IsNullOrEmpty(SampleLabel8) || StringExtension.IsNullOrEmpty(SampleLabel9)
                        || !decimal.TryParse(SampleLabel8, out sampleLength) || !decimal.TryParse(SampleLabel9, out sampleWidth))
                        SampleArea = "0";
                    else
                        SampleArea = Math.Round(sampleLength * sampleWidth, 3).ToString();

                    // Formatted to at most three decimals; this string is parsed again below to
                    // compute Slices.
                    var SumArea = ba.Qty.ToString("0.###"); //总面积
                    string Slices = ""; // 片数

                    decimal resultValue;
                    // Slices stays empty when the area is zero, which avoids dividing by zero; for
                    // example, Qty 10 and area 0.20 give 50.
                    if (decimal.TryParse(SampleArea, out resultValue)) {

                        if (resultValue != 0) {
                            Slices = Math.Round(decimal.Parse(SumArea) / resultValue, 3).ToString();
                        }
                    }

                    var HaveX_ContractNo = ""; //带X 的打样单号
                    var OrderNumber = "";   // 单号
                    var OnlyOrderNumber = ""; //打样单
                    var OrderSerialNumber = ""; //打样单序号
                    var NoHaveX_ContractNo = ""; //去掉X 的打样单号

                    // Split always returns at least one element, so the first part is always set;
                    // for example, "X12-34-5" yields "X12", "12" without the X, order number "34"
                    // and serial "5".
                    var ContractNos = (ba.ContractNo ?? "").Split('-');
                    if (ContractNos.Length > 0) {
                        HaveX_ContractNo = ContractNos[0];
                        NoHaveX_ContractNo = ContractNos[0];
                        // Only one leading uppercase X is removed.
                        if (NoHaveX_ContractNo.StartsWith("X"))
                            NoHaveX_ContractNo = NoHaveX_ContractNo.Substring(1);
                    }

                    if (ContractNos.Length > 1) {
                        OrderNumber = ContractNos[1];
                    }

                    if (ContractNos.Length > 2) {
                        OrderSerialNumber = ContractNos[2];
                    }

                    // Appends the 17 values in a fixed order; null values such as a missing Item
                    // code concatenate as empty text but still keep their Separator.
                    row = row + ba.Item?.Code + this.Separator;
                    row = row + HaveX_ContractNo + this.Separator;
                    row = row + OrderNumber + this.Separator;
                    row = row + OrderSerialNumber + this.Separator;
                    row = row + Size + this.Separator;  //样品长宽
                    row = row + SampleArea + this.Separator; // 样品面积
                    row = row + Batch + this.Separator; // 库存批次
                    row = row + SampleLabel1 + this.Separator; // 产品编码
                    row = row + SampleLabel2 + this.Separator; // 型号
                    row = row + SampleLabel3 + this.Separator; // 行距
                    row = row + SampleLabel4 + this.Separator; // 材质
                    row = row + SampleLabel5 + this.Separator; // 针数
                    row = row + SampleLabel6 + this.Separator; // 草高
                    row = row + SampleLabel7 + this.Separator; // 颜色
                    row = row + SumArea + this.Separator;   // 总面积
                    row = row + Slices + this.Separator;    // 片数
                    row = row + NoHaveX_ContractNo + this.Separator;    // 去掉X 的打样单号
                }
                

            }

            return row;

        }

        public override IEnumerable<object> GetSimpleDatas() {
            var datas = base.GetSimpleDatas();
            // Falls back to one default SchedulingBase so that a sample row can still be produced
            // when the base returns null or nothing; Count() enumerates the sequence here.
            if (datas == null || datas.Count() == 0)
                datas = new EntityList<SchedulingBase>() { new SchedulingBase() };
            return datas;
        }

    }
}

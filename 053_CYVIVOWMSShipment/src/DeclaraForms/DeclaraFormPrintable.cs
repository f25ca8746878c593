/*
 * Produces print data for declaration drafts on top of BillPrintable. When the header info type is
 * requested, GetPropertys adds fifteen column names, and ConverterData appends the matching values
 * after the base row text, taken from every header info row of the same form. Both methods must
 * list the field names in the same order, or printed values land under the wrong column.
 */
using System;
using System.Text;
using System.Linq;
using System.ComponentModel;
using CYVIVO.Services;
using CYVIVO.Common.Prints;
using System.Collections.Generic;
using CYVIVO.Warehouses;
using CYVIVO.PO;


namespace CYVIVO.WMS.Shipment.DeclaraForms
{
    [DisplayName("报关草单打印")]
    public class DeclaraFormPrintable : BillPrintable<DeclaraForm>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();
            // Only DeclaraFormInfo gets the extra columns; a null type or any other type returns
            // the base list unchanged.
            if(type == typeof(DeclaraFormInfo))
            {         
                list.Add("生产销售单位");
                list.Add("监管方式");
                list.Add("境内发货人");
                list.Add("境外收货人");
                list.Add("征免性质");
                list.Add("合同协议号");
                list.Add("运抵国(地区)");              
                list.Add("贸易国(地区)");
                list.Add("包装种类");
                list.Add("成交方式");
                list.Add("净重（千克）");
                list.Add("毛重（千克）");
                list.Add("件数");
                list.Add("备注");
                list.Add("标记唛码及备注");
            }
            return list;
        }

        public override string ConverterData(object data)
        {
            var headerdata = base.ConverterData(data);
            StringBuilder sb1 = new StringBuilder(headerdata);
            var item1 = data as DeclaraFormInfo;
            if (item1 != null)
            {
                // Each call resolves DeclaraFormController from the runtime service and reloads
                // all header rows of the parent form by DeclaraFormId, so converting one info row
                // pulls in the values of the other rows of that form.
                var infos = ((IServiceResolver)AppRuntime.Service).Resolve<DeclaraFormController>().GetDeclaraFormInfos(item1.DeclaraFormId);

                // A missing field gives null through FirstOrDefault and ?.Value, and null +
                // Separator yields only the separator, so that column stays empty and later
                // columns keep their places. When two rows share a name, the first one wins.
                var cmpname = infos.FirstOrDefault(p => p.FieldName == "生产销售单位")?.Value;
                sb1.Append(cmpname + Separator);
                var sgfs = infos.FirstOrDefault(p => p.FieldName == "监管方式")?.Value;
                sb1.Append(sgfs + Separator);
                var insend = infos.FirstOrDefault(p => p.FieldName == "境内发货人")?.Value;
                sb1.Append(insend + Separator);
                var infrec = infos.FirstOrDefault(p => p.FieldName == "境外收货人")?.Value;
                sb1.Append(infrec + Separator);
                var zzmsxz = infos.FirstOrDefault(p => p.FieldName == "征免性质")?.Value;
                sb1.Append(zzmsxz + Separator);
                var htxyh = infos.FirstOrDefault(p => p.FieldName == "合同协议号")?.Value;
                sb1.Append(htxyh + Separator);
                var yddgj = infos.FirstOrDefault(p => p.FieldName == "运抵国(地区)")?.Value;
                sb1.Append(yddgj + Separator);
                var mygj = infos.FirstOrDefault(p => p.FieldName == "贸易国(地区)")?.Value;
                sb1.Append(mygj + Separator);
                var bzzl = infos.FirstOrDefault(p => p.FieldName == "包装种类")?.Value;
                sb1.Append(bzzl + Separator);
                var cjfs = infos.FirstOrDefault(p => p.FieldName == "成交方式")?.Value;
                sb1.Append(cjfs + Separator);
                var jz = infos.FirstOrDefault(p => p.FieldName == "净重（千克）")?.Value;
                sb1.Append(jz + Separator);
                var mz = infos.FirstOrDefault(p => p.FieldName == "毛重（千克）")?.Value;
                sb1.Append(mz + Separator);
                var js = infos.FirstOrDefault(p => p.FieldName == "件数")?.Value;
                sb1.Append(js + Separator);
                var bknote = infos.FirstOrDefault(p => p.FieldName == "备注")?.Value;
                sb1.Append(bknote + Separator);
                var markandnote = infos.FirstOrDefault(p => p.FieldName == "标记唛码及备注")?.Value;
                // The last value gets no trailing separator, so the fifteen values are joined by
                // fourteen separators after the base text.
                sb1.Append(markandnote);
            }
            return sb1.ToString();
        }
    }


}

/*
 * Adds seven inspection fields to label printing of glue patrol inspection details. GetPropertys
 * appends seven captions after the base list when it is asked for exactly the GluePatrolInspDetail
 * type. ConverterData appends the seven matching values after the base text, each followed by the
 * separator. Captions and values are paired by position, so adding, removing or reordering one
 * side without the other shifts every later field.
 */
using CYVIVO.Common.Prints;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    [DisplayName("背胶巡检单")]
    public class GluePatrolInspDetailPrintable: LabelPrintable<GluePatrolInspDetail>
    {
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            List<string> stringList = base.GetPropertys(type).ToList<string>();
            // An exact type match: a null type or a subclass gets only the base captions.
            if (type == typeof(GluePatrolInspDetail))
            {
                stringList.Add("日期");
                stringList.Add("班次");
                stringList.Add("机台");
                stringList.Add("合同号");
                stringList.Add("客户名称");
                // This caption is paired in ConverterData with the item's Name, not with a model
                // property of the detail.
                stringList.Add("型号");
                stringList.Add("卷号");
            }
            return stringList;
        }

        public override string ConverterData(object data)
        {
            var strDatas = base.ConverterData(data);
            StringBuilder stringBuilder = new StringBuilder(strDatas);

            // Any other object gets the base text back unchanged, with none of the seven trailing
            // fields.
            if (data is GluePatrolInspDetail)
            {
                GluePatrolInspDetail gluePatrolInspDetail = data as GluePatrolInspDetail;
                if (gluePatrolInspDetail != null)
                {
                    // A null inspect date, shift or item prints as an empty field. GluePatrolInsp
                    // is not null-checked, so a detail without it throws here.
                    stringBuilder.Append(
                        $"{gluePatrolInspDetail.InspectDate?.ToString("yyyy-MM-dd HH:mm:ss")}" +
                        $"{this.Separator}" +
                        $"{gluePatrolInspDetail.Shift?.ToLabel()}" +
                        $"{this.Separator}" +
                        $"{gluePatrolInspDetail.TuftingMachine}" +
                        $"{this.Separator}" +
                        $"{gluePatrolInspDetail.GluePatrolInsp.ContractNo}" +
                        $"{this.Separator}" +
                        $"{gluePatrolInspDetail.GluePatrolInsp.CustomerName}" +
                        $"{this.Separator}" +
                        $"{gluePatrolInspDetail.Item?.Name}" +
                        $"{this.Separator}" +
                        $"{gluePatrolInspDetail.VolumeNoSortie}" +
                        $"{this.Separator}"
                        );
                }
            }
            

            return stringBuilder.ToString();
        }


    }
}

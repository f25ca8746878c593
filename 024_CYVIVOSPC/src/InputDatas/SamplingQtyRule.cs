/*
 * For the np and C chart types only, requires every kept sampling time in one input data to share
 * the same sample count. Deleted times are dropped, and each time is represented by the SamplQty
 * of the first sample in its list.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.Configs;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.SPC.InputDatas
{
    [DisplayName("同一笔手工录入数据，NP、C图的样本数必须一致")]
    [Description("同一笔手工录入数据，NP、C图的样本数必须一致")]
    public class SamplingQtyRule : EntityRule<ManuallyInputData>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ManuallyInputData input = entity as ManuallyInputData;

            if (input.ControlChartRule.Type != "np" && input.ControlChartRule.Type != "C")
                return;

            var uniqe = new EntityList<ManuallyInputTime>();

            var list = input.InputTimeList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).ToList();
            var t1 = list.FirstOrDefault();
            // Used only in the message; it is null when there are no times or when the first time
            // has no samples.
            int? qty = t1?.SampleValueList?.FirstOrDefault()?.SamplQty;

            foreach (var item in list)
            {
                // A time with an empty list yields null, which differs from any number. For
                // example, first counts of 50, 50 and 40 break on the third time, and the message
                // still reports 50.
                bool isExist = uniqe.Any(p => p.SampleValueList.Select(a => a.SamplQty).FirstOrDefault() != item.SampleValueList.Select(b => b.SamplQty).FirstOrDefault());

                if (uniqe.Contains(item) == false && isExist == false)
                    uniqe.Add(item);
                else
                    e.BrokenDescription = "同一笔手工录入数据，{0}图的样本数必须一致, 此笔手工录入数据的样本数为{1}".L10nFormat(input.ControlChartRule.Type, qty);
            }
        }
    }
}

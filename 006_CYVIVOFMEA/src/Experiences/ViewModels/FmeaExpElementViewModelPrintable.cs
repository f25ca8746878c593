/*
 * Customizes the bill-print export of FmeaExpElementViewModel. It adds a SecurityLevelDisplay
 * property name and appends the security level's label to the base conversion text.
 */
using CYVIVO.Common.Prints;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CYVIVO.FMEA.Experiences.ViewModels
{
    [DisplayName("FMEA报告导出")]
    class FmeaExpElementViewModelPrintable : BillPrintable<FmeaExpElementViewModel>
    {

        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            var list = base.GetPropertys(type).ToList();

            // The extra column is added only for this exact view model type. Other types keep the
            // base list.
            if (type == typeof(FmeaExpElementViewModel))
            {
                list.Add("SecurityLevelDisplay");//保密级别
            }

            return list;
        }
        public override string ConverterData(object data)
        {
            var result = base.ConverterData(data);
            StringBuilder sb = new StringBuilder(result);
            if (data is FmeaExpElementViewModel)
            {

                var viewModel = data as FmeaExpElementViewModel;
                // The label is appended directly after the base text, with no separator.
                sb.Append(viewModel.SecurityLevel.ToLabel());
            }
            return sb.ToString();
        }
    }
}

/*
 * Rejects two process steps that share both an element id and a process code. The same code under
 * different elements passes.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;

namespace CYVIVO.FMEA.ProcessFmea
{
    [DisplayName("同一个聚焦元素下的过程编码不能重复")]
    [Description("同一个聚焦元素下的过程编码不能重复")]
    internal class ProcessFmeaDetailRule : NotDuplicateRule<ProcessFmeaDetail>
    {
        public ProcessFmeaDetailRule()
        {
            this.Properties.Add(ProcessFmeaDetail.ProcessFmeaElementIdProperty);
            this.Properties.Add(ProcessFmeaDetail.ProcessCodeProperty);
            this.MessageBuilder = e => "过程编码不可重复。".L10N();
        }
    }
}

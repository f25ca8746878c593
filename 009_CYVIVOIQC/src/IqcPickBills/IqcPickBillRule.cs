/*
 * Rejects any IqcPickBill whose SourceIqcBillNo repeats another bill's. It registers that property
 * with the base no-duplicate rule and gives a fixed localized message.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System.ComponentModel;
using CYVIVO.Data;

namespace CYVIVO.IQC.IqcPickBills
{
    /// <summary>
    /// 原检验单号非重复验证
    /// </summary>
    [DisplayName("原检验单号非重复验证")]
    [Description("原检验单号非重复验证")]
    public class IqcPickBillRule : NotDuplicateRule<IqcPickBill>
    {
        public IqcPickBillRule()
        {
            Properties.Add(IqcPickBill.SourceIqcBillNoProperty);
            MessageBuilder = e => "原检验单号非重复验证".L10N();
        }
    }
}

/*
 * Validation rule that fails when two ProcessTechOrderSam rows share both ProcessTechOrderId and
 * WipResourceId. The same resource under different orders is allowed. The message names the
 * clashing resource's code, or passes null when WipResource is not set.
 */
using CYVIVO;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;


namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 制程工艺单工艺定额验证规则
    /// </summary>
    [DisplayName("制程工艺单工艺定额验证规则")]
    [Description("制程工艺单工艺定额不能重复")]
    public class ProcessTechOrderSamNotDuplicate : NotDuplicateRule<ProcessTechOrderSam>
    {
        public ProcessTechOrderSamNotDuplicate()
        {
            Properties.Add(ProcessTechOrderSam.ProcessTechOrderIdProperty);
            Properties.Add(ProcessTechOrderSam.WipResourceIdProperty);
            MessageBuilder = p =>
            {
                var item = p as ProcessTechOrderSam;
                return "当前制程工艺单工艺定额已存在资源编号【{0}】！".L10nFormat(item.WipResource?.Code);
            };
        }
    }
}

/*
 * Registers a duplicate check on FittingManage.FittingNo whose message inserts the repeated serial
 * number, or null when the entity is not a FittingManage.
 */
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.EMS.Fittings.Manages
{
    [DisplayName("序列号非重验证规则")]
    [Description("配件清单管理序列号不能重复")]
    public class FittingManageNotDuplicateRule : NotDuplicateRule<FittingManage>
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public FittingManageNotDuplicateRule()
        {
            this.Property = FittingManage.FittingNoProperty;
            this.MessageBuilder = e => "已存在序列号[{0}]的配件清单".L10nFormat((e as FittingManage)?.FittingNo);
        }
    }
}

/*
 * Checks the format of the driver phone on an outsourced-return ASN appointment. An empty phone is
 * accepted. A non-empty phone must match either a landline pattern or an 11-digit mobile pattern.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 司机电话格式校验
    /// </summary>
    [DisplayName("司机电话格式校验")]
    [Description("司机电话格式校验")]
    public class OutRetAsnScheduleTelNumRule : EntityRule<OutRetAsnSchedule>
    {
        /// <summary>
        /// Applies the check under every linkage DML scope.
        /// </summary>
        public OutRetAsnScheduleTelNumRule()
        {
            //所有状态都要检测
            this.Scope = EntityStatusScopes.AllLinkageDmlScopes;
        }

        /// <summary>
        /// Reports a failure only by setting e.BrokenDescription.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // Assumes the entity is an OutRetAsnSchedule.
            OutRetAsnSchedule info = entity as OutRetAsnSchedule;

            // A null or empty phone passes, so the field is optional.
            if (!info.Phone.IsNullOrEmpty())
            {
                // Landline: 0 plus 2 or 3 digits, a hyphen, then 7 or 8 digits, for example
                // 010-1234567. Mobile: 1, then one of 3, 5, 8, 4 or 7, then 9 digits, for example
                // 13812345678. Any other text fails.
                Regex reg = new Regex(@"^((0\d{2,3}-\d{7,8})|(1[35847]\d{9}))$");
                // IsMatch is tested against the whole value, because the pattern is anchored with
                // ^ and $.
                if (!reg.IsMatch(info.Phone))
                    e.BrokenDescription = "司机电话格式不正确".L10N();
            }
        }
    }
}

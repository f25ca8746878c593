/*
 * Rejects a WaveRuleRunSetting on add or update when its first running time is later than its
 * second.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment
{
    ///<summary>
    /// 运行时段时间校验
    ///</summary>
    [DisplayName("运行时段时间校验")]
    [Description("运行时段时间校验")]
    public class WaveRuleRunSettingRunningTimeRule : EntityRule<WaveRuleRunSetting>
    {
        ///<summary>
        /// 运行时段时间校验
        ///</summary>
        public WaveRuleRunSettingRunningTimeRule()
        {
            // The two flags are combined, so the rule runs for new entities and changed entities
            // and for no other status.
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            // For any other entity type, as yields null and no error is reported.
            WaveRuleRunSetting item = entity as WaveRuleRunSetting;
            if (item != null)
            {
                // Equal times pass. The full DateTime values are compared, so the date parts count
                // as well as the clock time.
                if ((item.RunningTime1>item.RunningTime2))
                    e.BrokenDescription = "起始时间不能大于结束时间".L10N();
            }
        }
    }
}

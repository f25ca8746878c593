/*
 * Validates a WaveRuleLimit by checking two minimum order counts and that each upper limit is not
 * below its lower limit. Every failed check appends its own localized line ending in a line break.
 * All problems therefore reach the user together in one message rather than only the first. Input
 * that is not a WaveRuleLimit is skipped.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.WMS.Shipment
{
	[DisplayName("波次限制验证规则")]
	[Description("波次限制验证规则")]
	public class WaveRuleLimitRule : EntityRule<WaveRuleLimit>
	{
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var limit = entity as WaveRuleLimit;
			if (limit != null)
			{
				string message = string.Empty;
                //标准订单数
                if (limit.WaveStandardOrderNum < 1)
                    message += "波次标准订单数必须大于等于1\r\n".L10N();
                //订单数
                if (limit.ShippOrderQtyLowLimt < 1)
                    message += "订单数下限必须大于等于1\r\n".L10N();
                // This is checked even when the checks above fail. For example, standard 5 with
                // lower limit 8 adds only this line, while 0 and 0 adds the first two lines but
                // not this one, since 0 < 0 is false.
                if (limit.WaveStandardOrderNum < limit.ShippOrderQtyLowLimt)
                    message += "波次标准订单数必须大于等于订单数下限\r\n".L10N();
                //订单行
                if (limit.LineLowLimit != null && limit.LineUpLimit != null 
                    && limit.LineUpLimit < limit.LineLowLimit)
                    message += "订单行上限必须大于等于订单行下限\r\n".L10N();
                //订购数
                if (limit.QtyLowLimit != null && limit.QtyUpLimit != null
                    && limit.QtyUpLimit < limit.QtyLowLimit)
                    message += "订货数上限必须大于等于订货数下限\r\n".L10N();
                //重量
                if (limit.WeightLowLimit != null && limit.WeightUpLimit != null
                    && limit.WeightUpLimit < limit.WeightLowLimit)
                    message += "重量上限(KG)必须大于等于重量下限(KG)\r\n".L10N();
                //体积
                if (limit.VolumeLowLimit != null && limit.VolumeUpLimit != null
                    && limit.VolumeUpLimit < limit.VolumeLowLimit)
                    message += "体积上限(M³)必须大于等于体积下限(M³)\r\n".L10N();

                // The rule is marked broken only when at least one line was added. A range pair
                // with either bound null is never compared, so leaving a bound empty cannot break
                // the rule.
                if (message != string.Empty)
                    e.BrokenDescription = message;
			}
		}
	}
}

/*
 * Checks that a number-rule detail's Length equals the length of the text its segment produces,
 * for two segments chosen by their Name. For the fixed-code segment it parses Config into
 * FixedSegmentConfig and compares Length with the length of ContString. For the date segment it
 * parses Config into DateConfig and compares Length with the length of the DateFormat text.
 * Details without a segment, and all other segments, pass.
 */
using System;
using System.ComponentModel;

using CYVIVO.Common.Algorithm;

using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    [DisplayName("编码规则明细长度验证规则")]
    [Description("编码规则明细长度验证规则")]
    public class NumberRuleDetailLengthRule : CYVIVO.Domain.Validation.EntityRule<NumberRuleDetail>
    {
        public NumberRuleDetailLengthRule()
        {
            this.Scope = EntityStatusScopes.Save | EntityStatusScopes.Create;
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            NumberRuleDetail detail = entity as NumberRuleDetail;

            if (detail.Segment != null)
            {
                if (detail.Segment.Name == "固定编码算法")
                {
                    FixedSegmentConfig config = new FixedSegmentConfig();

                    config.Initialize(detail.Config);

                    // Example: a ContString of two characters with Length 3 breaks the rule, and
                    // the message reports 3 and 2.
                    if (detail.Length != config.ContString.Length)
                    {
                        e.BrokenDescription = "固定编码算法的长度：{0} 与固定编码：{1} 的长度：{2} 不一致".L10nFormat(detail.Length, config.ContString, config.ContString.Length);
                    }
                }
                else if (detail.Segment.Name == "时间编码算法")
                {
                    DateConfig config = new DateConfig();

                    try
                    {
                        config.Initialize(detail.Config);

                        // Only the length of DateFormat.ToString() is compared, so a format whose
                        // text is eight characters long needs Length 8.
                        if (detail.Length != config.DateFormat.ToString().Length)
                        {
                            e.BrokenDescription = "时间编码算法的长度：{0} 编码段日期格式：{1} 的长度：{2} 不一致".L10nFormat(detail.Length, config.DateFormat.ToString(), config.DateFormat.ToString().Length);
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception while parsing Config or reading DateFormat is reported as
                        // a malformed configuration instead of propagating. The fixed-code branch
                        // has no such catch.
                        e.BrokenDescription = "配置:【{0}】 格式不正确!".L10nFormat(detail.Config);
                    }
                }
            }


        }
    }
}

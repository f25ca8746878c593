/*
 * For Stability and Deviation plans, checks that the reference value text is not empty, that it
 * parses as a number, and that unless it is written as a plain integer it has at most four decimal
 * places.
 */
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 参考值业务规则
    /// </summary>
    [DisplayName("参考值不能为空")]
    [Description("参考值不能为空")]
    public class ReferenceValueRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var msa = entity as MsaPlan;
            if (msa.AnalysisDimension == AnalysisDimension.Stability || msa.AnalysisDimension == AnalysisDimension.Deviation)
            {
                // Only the empty string is caught here. A null value goes on to Regex.IsMatch,
                // which throws, so it receives the format message instead.
                if (msa.ReferenceValue == "")
                {
                    e.BrokenDescription = "参考值不能为空。".L10nFormat();
                }
                else
                {
                    try
                    {
                        //字符串转小数
                        double result = Convert.ToDouble(msa.ReferenceValue);
                        // Text with an optional minus sign and a nonzero leading digit, such as
                        // "-12", skips the decimal check. "0", "12.5" or "007" go on to it.
                        if (!Regex.IsMatch(msa.ReferenceValue, "^-?[1-9]\\d*$"))
                        {
                            result = Math.Abs(result);
                            // The absolute value is printed in invariant culture and must match
                            // digits with up to four decimals, so 3.1416 passes and 3.14159 fails.
                            // Values printed in exponent form, such as 1E+20, also fail.
                            if (!Regex.IsMatch(result.ToString(CultureInfo.InvariantCulture), "^\\d+(\\.\\d{1,4})?$"))
                            {
                                e.BrokenDescription = "规格格式不符合条件(保留4位小数)。".L10nFormat();
                            }
                        }
                    }
                    catch(Exception)
                    {
                        e.BrokenDescription = "参考值格式不符合条件。".L10nFormat();
                    }
                    
                }
            }
        }
    }
}

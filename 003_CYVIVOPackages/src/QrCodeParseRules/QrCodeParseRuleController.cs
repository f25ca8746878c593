/*
 * Parses a QR code into field values using the first enabled rule, taken in code order, whose
 * separator and details fit the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Packages.QrCodeParseRules
{
    /// <summary>
    /// 二维码解析规则控制器
    /// </summary>
    public class QrCodeParseRuleController : DomainController
    {
        /// <summary>
        /// 按解析规则解析二维码：规则编码为空时依次尝试启用的规则，取第一个分段数足够的规则的结果；
        /// 没有能解析的规则时返回空列表
        /// </summary>
        /// <param name="code">二维码内容</param>
        /// <param name="ruleCode">解析规则编码（可空）</param>
        public virtual List<QrCodeParseData> GetQrCodeParseData(string code, string ruleCode)
        {
            var result = new List<QrCodeParseData>();
            if (string.IsNullOrEmpty(code)) return result;
            var query = Query<QrCodeParseRule>().Where(p => p.IsEnabled);
            if (!string.IsNullOrEmpty(ruleCode)) query.Where(p => p.Code == ruleCode);
            var rules = query.OrderBy(p => p.Code).ToList(null, new EagerLoadOptions().LoadWith(QrCodeParseRule.QrCodeParseRuleDetailListProperty));
            foreach (var rule in rules)
            {
                // FieldIndex counts segments from 1; details with 0 or less are ignored.
                var details = rule.QrCodeParseRuleDetailList.Where(p => p.FieldIndex > 0).ToList();
                if (string.IsNullOrEmpty(rule.Separator) || details.Count == 0) continue;
                // StringSplitOptions.None keeps empty segments, so 'A|B||D' split on '|' gives
                // four segments, and FieldIndex 3 yields an empty value.
                var segments = code.Split(new[] { rule.Separator }, StringSplitOptions.None);
                // One out-of-range index skips the whole rule: index 5 against those four segments
                // moves on to the next rule.
                if (details.Any(p => p.FieldIndex > segments.Length)) continue;
                foreach (var detail in details)
                {
                    result.Add(new QrCodeParseData { ParseField = detail.ParseField, QrCodeValue = segments[detail.FieldIndex - 1].Trim() });
                }
                // Returns after the first rule that fits, so later rules are never tried.
                return result;
            }
            return result;
        }
    }
}

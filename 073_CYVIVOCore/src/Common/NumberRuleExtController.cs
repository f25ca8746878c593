/*
 * Creates document number rules, either from a name with a fixed prefix, optional date and
 * sequence, or in bulk from InitNumberData. Neither path creates a duplicate:
 * CreateFormNoNumberRule returns an existing rule matched by name, and InitNumberRule one matched
 * by code. Every detail is bound to a NumberSegment that GetSegment finds by algorithm class name,
 * seeding the segment table once when the lookup misses. A sequence becomes SequenceByDate when
 * the rule has a date segment and NormalSequence otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Algorithm;
using CYVIVO.Common.Algorithm._NormalSequence_;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common.Models;
using CYVIVO.Domain;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 编码规则扩展：初始化单据编码规则（前缀 + 日期 + 流水号）
    /// </summary>
    public class NumberRuleExtController : DomainController
    {
        /// <summary>
        /// 取某类型的编码规则，按名称或编码模糊查询、分页
        /// </summary>
        public virtual EntityList<NumberRule> GetByType(RuleType type, PagingInfo page, string condition, EagerLoadOptions elo = null)
        {
            // WhereIf adds the name-or-code Contains filter only when condition is non-empty, so a
            // null or empty condition pages through every rule of the type.
            return Query<NumberRule>().Where(p => p.Type == type)
                .WhereIf(!condition.IsNullOrEmpty(), p => p.Name.Contains(condition) || p.Code.Contains(condition))
                .ToList(page, elo);
        }

        /// <summary>
        /// 创建单据编码规则：固定前缀 code，无日期
        /// </summary>
        public virtual NumberRule CreateFormNoNumberRule(string name, string code, int serialLen)
        {
            // Passing null for dateFormat selects the no-date branch, giving prefix plus
            // NormalSequence with the default RuleType.Form.
            return CreateFormNoNumberRule(name, code, null, serialLen);
        }

        /// <summary>
        /// 创建单据编码规则：固定前缀 code、日期段（dateFormat 为空时不加）、流水号 serialLen 位。
        /// 同名规则已存在时直接返回它。
        /// </summary>
        public virtual NumberRule CreateFormNoNumberRule(string name, string code, DateFormat? dateFormat, int serialLen = 4, RuleType ruleType = RuleType.Form)
        {
            // Existence is checked by name alone, so a same-named rule is returned as is, even if
            // its code, type or layout differ from the arguments.
            var exists = Query<NumberRule>().Where(p => p.Name == name).FirstOrDefault();
            if (exists != null) return exists;

            var rule = new NumberRule
            {
                Code = code,
                Name = name,
                Type = ruleType
            };
            // A null or empty code adds no prefix segment, leaving only the date and sequence
            // segments.
            if (!string.IsNullOrEmpty(code))
            {
                rule.DetailList.Add(new NumberRuleDetail
                {
                    Segment = GetSegment(typeof(global::CYVIVO.Common.Algorithm.FixedChar)),
                    Length = code.Length,
                    Config = new FixedSegmentConfig { ContString = code }.ToString()
                });
            }
            if (dateFormat.HasValue)
            {
                // Length is the character count of the enum member's name; for example, yyyyMMdd
                // gives 8.
                rule.DetailList.Add(new NumberRuleDetail
                {
                    Segment = GetSegment(typeof(global::CYVIVO.Common.Algorithm.Date)),
                    Length = dateFormat.Value.ToString().Length,
                    Config = new global::CYVIVO.Common.Algorithm.DateConfig { DateFormat = dateFormat.Value }.ToString()
                });
                // 按日期区分的流水号
                rule.DetailList.Add(new NumberRuleDetail
                {
                    Segment = GetSegment(typeof(SequenceByDate)),
                    Length = serialLen,
                    Config = new SequenceConfig { StartValue = 1, Step = 1 }.ToString()
                });
            }
            else
            {
                // Without a date, the sequence is a NormalSequence that starts at 1 with step 1,
                // padded to serialLen digits as stored in Length.
                rule.DetailList.Add(new NumberRuleDetail
                {
                    Segment = GetSegment(typeof(NormalSequence)),
                    Length = serialLen,
                    Config = new NormalSequenceConfig { StartValue = 1, Step = 1 }.ToString()
                });
            }
            // The rule is saved before it is returned, so callers receive a persisted rule.
            RF.Save(rule);
            return rule;
        }

        /// <summary>
        /// 按初始化数据批量创建单号规则（规则编码、名称均为 data.Code，明细按顺序组成单号）。
        /// 同编码规则已存在时直接返回它。
        /// </summary>
        public virtual EntityList<NumberRule> InitNumberRule(List<InitNumberData> datas)
        {
            var result = new EntityList<NumberRule>();
            // Null input returns an empty list and touches nothing.
            if (datas == null) return result;
            foreach (var data in datas)
            {
                // The lookup is by Code here, not by Name as in CreateFormNoNumberRule, and an
                // existing rule is added to the result unchanged even if its details differ from
                // data.
                var rule = Query<NumberRule>().Where(p => p.Code == data.Code).FirstOrDefault();
                if (rule == null)
                {
                    rule = new NumberRule
                    {
                        Code = data.Code,
                        Name = data.Code,
                        Type = RuleType.Form
                    };
                    // hasDate is computed once for the whole rule, so a sequence detail listed
                    // before the date detail still becomes date-based.
                    var hasDate = data.Details.Any(d => d.DetailType == DetailType.Date);
                    foreach (var d in data.Details)
                    {
                        rule.DetailList.Add(CreateDetail(d, hasDate));
                    }
                    RF.Save(rule);
                }
                result.Add(rule);
            }
            return result;
        }

        /// <summary>
        /// 由初始化明细生成编码规则明细
        /// </summary>
        protected virtual NumberRuleDetail CreateDetail(InitNumberDetailData data, bool hasDate)
        {
            switch (data.DetailType)
            {
                case DetailType.Fixed:
                case DetailType.Hyphen:
                    // Hyphen with no FixedValue defaults to "-", while Fixed with a null value
                    // becomes an empty string and yields a zero-length fixed segment.
                    var text = data.DetailType == DetailType.Hyphen && string.IsNullOrEmpty(data.FixedValue) ? "-" : data.FixedValue ?? string.Empty;
                    return new NumberRuleDetail
                    {
                        Segment = GetSegment(typeof(global::CYVIVO.Common.Algorithm.FixedChar)),
                        Length = text.Length,
                        Config = new FixedSegmentConfig { ContString = text }.ToString()
                    };
                case DetailType.Org:
                    // Length falls back to 1 when data.Length is zero or negative.
                    return new NumberRuleDetail
                    {
                        // 公司代码段取公司代码本身，长度不截取；算法的配置类型为 SequenceConfig
                        Segment = GetSegment(typeof(global::CYVIVO.Core.Algorithms.CompanyCodeSegmentAlgorithm)),
                        Length = data.Length > 0 ? data.Length : 1,
                        Config = new SequenceConfig().ToString()
                    };
                case DetailType.Date:
                    // A missing DateFormat defaults to yyyyMMdd, giving a Length of 8.
                    var format = data.DateFormat ?? DateFormat.yyyyMMdd;
                    return new NumberRuleDetail
                    {
                        Segment = GetSegment(typeof(global::CYVIVO.Common.Algorithm.Date)),
                        Length = format.ToString().Length,
                        Config = new global::CYVIVO.Common.Algorithm.DateConfig { DateFormat = format }.ToString()
                    };
                // This guard applies only when hasDate is true; SequenceNumber without a date,
                // SerialNumber and any other value fall through to default.
                case DetailType.SequenceNumber when hasDate:
                    // 有日期段时按日期区分流水号
                    return new NumberRuleDetail
                    {
                        Segment = GetSegment(typeof(SequenceByDate)),
                        Length = data.Length,
                        Config = new SequenceConfig { StartValue = 1, Step = 1 }.ToString()
                    };
                // Length is used exactly as given here, with no fallback as in the Org case, and
                // the sequence starts at 1 with step 1.
                default:
                    return new NumberRuleDetail
                    {
                        Segment = GetSegment(typeof(NormalSequence)),
                        Length = data.Length,
                        Config = new NormalSequenceConfig { StartValue = 1, Step = 1 }.ToString()
                    };
            }
        }

        /// <summary>
        /// 按算法类取编码段；库中没有时先初始化编码算法
        /// </summary>
        protected virtual NumberSegment GetSegment(Type algorithmType)
        {
            // Segments are matched on the algorithm type's full name as stored in AlgorithmClass.
            var segment = Query<NumberSegment>().Where(p => p.AlgorithmClass == algorithmType.FullName).FirstOrDefault();
            if (segment == null)
            {
                // On a miss, InitNumberSegment runs once and the query is retried; if the retry
                // also finds nothing, the exception names the algorithm type.
                Resolve<NumberRuleController>().InitNumberSegment();
                segment = Query<NumberSegment>().Where(p => p.AlgorithmClass == algorithmType.FullName).FirstOrDefault();
            }
            if (segment == null)
            {
                throw new InvalidOperationException("未找到编码算法：" + algorithmType.FullName);
            }
            return segment;
        }
    }
}

/*
 * Serializable input for seeding number rules. Each InitNumberData carries a rule code and an
 * ordered list of detail rows, and DetailType names the kind of segment each row produces.
 * NumberRuleExtController.InitNumberRule maps each row to a number segment.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common.Algorithm;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Common.Models
{
    /// <summary>
    /// 初始化单号规则的数据
    /// </summary>
    [Serializable]
    public class InitNumberData
    {
        /// <summary>
        /// 规则编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 规则明细（按顺序组成单号）
        /// </summary>
        public List<InitNumberDetailData> Details { get; set; } = new List<InitNumberDetailData>();
    }

    /// <summary>
    /// 初始化单号规则的明细
    /// </summary>
    [Serializable]
    public class InitNumberDetailData
    {
        /// <summary>
        /// 明细类型
        /// </summary>
        public DetailType DetailType { get; set; }

        /// <summary>
        /// 固定值
        /// </summary>
        public string FixedValue { get; set; }

        /// <summary>
        /// 日期格式
        /// </summary>
        public DateFormat? DateFormat { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }
    }

    /// <summary>
    /// 单号规则明细类型
    /// </summary>
    public enum DetailType
    {
        [Label("固定值")]
        Fixed = 0,
        /// <summary>
        /// These aliases all equal Fixed (0), so they cannot be told apart at runtime and a switch
        /// case for Fixed matches every one of them.
        /// </summary>
        FixedString = Fixed, FixedValue = Fixed, 单号 = Fixed,
        [Label("组织")]
        Org = 1,
        /// <summary>
        /// SegmentNumber equals Org (1), so it produces the company-code segment, not a sequence.
        /// </summary>
        SegmentNumber = Org,
        [Label("分隔符")]
        Hyphen = 2,
        分隔符 = Hyphen,
        [Label("日期")]
        Date = 3,
        DateValue = Date, 日期 = Date,
        [Label("流水号")]
        SequenceNumber = 4,
        /// <summary>
        /// Every one of these names equals SequenceNumber (4), so the SequenceNumber cases in
        /// CreateDetail handle each of them.
        /// </summary>
        Squence = SequenceNumber, DataSquence = SequenceNumber, Number = SequenceNumber, 数字 = SequenceNumber, 流水号 = SequenceNumber,
        [Label("序列号")]
        SerialNumber = 5,
    }
}

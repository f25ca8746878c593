/*
 * Produces a code segment that is the constant string configured in a FixedSegmentConfig. The
 * start segment, the end segment and every generated segment are that same string, read through
 * GetConfig from Context.Config. GetConfig throws a ValidationException when the config is missing
 * or of another type. FixedSegmentConfig requires a non-empty value and is stored as a JSON text
 * written by ToString and read back by Initialize.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm
{
    /// <summary>
    /// 固定字符编码生成算法
    /// </summary>
    [Algorithm("固定编码算法", typeof(FixedSegmentConfig), AlgorithmType.Common)]
    [RootEntity]
    [Serializable]
    public class FixedChar : ICodeAlgorithm
    {
        public FixedChar()
        {
            Context = new CommonContext();
        }

        private FixedSegmentConfig GetConfig()
        {
            // The as-cast makes a config of the wrong type behave like a missing one.
            var config = Context.Config as FixedSegmentConfig;
            if (config == null)
            {
                throw new ValidationException("算法配置类为 Null".L10N());
            }
            return config;
        }

        public IContext Context { get; }
        public string GetStartSegment()
        {
            return GetConfig().ContString;
        }

        public string GetEndSegment(int qty)
        {
            if (qty < 1)
            {
                throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));
            }
            // qty is only range-checked; the end value is the same constant as the start.
            return GetConfig().ContString;
        }

        public IEnumerable<string> GenerateSegment(int qty)
        {
            if (qty < 1)
            {
                throw new ValidationException("生成序列的数量：{0} 小于 1".L10nFormat(qty));
            }
            // The config is read once, so all qty entries hold the same string; e.g. a value "AB"
            // with qty 3 gives "AB","AB","AB".
            string seg = GetConfig().ContString;
            List<string> result = new List<string>();
            for (int i = 0; i < qty; i++)
            {
                result.Add(seg);
            }
            return result;
        }
    }
    /// <summary>
    /// 固定值配置类
    /// </summary>
    [RootEntity]
    [DisplayMember("ContString")]
    [Serializable]
    public class FixedSegmentConfig : AlgorithmConfig
    {
        /// <summary>
        /// 编码字符
        /// </summary>
        [Required]
        [MinLength(1)]
        [Label("固定值")]
        public static readonly Property<string> ContStringProperty = P<FixedSegmentConfig>.Register(
            e => e.ContString);

        public string ContString
        {
            get { return GetProperty(ContStringProperty); }
            set { SetProperty(ContStringProperty, value); }
        }

        public override void Initialize(string value)
        {
            // Blank input leaves ContString as it was.
            if (string.IsNullOrWhiteSpace(value)) return;
            dynamic config = new JDynamics.JDynamic(value);
            // The value is read from the JSON member named ContString, matching the key that
            // ToString writes.
            ContString = config.ContString;
        }

        public override string ToString()
        {
            // Writes the value as a quoted JSON string, e.g. {"ContString":"AB"}.
            return "{{\"ContString\":\"{0}\"}}".FormatArgs(ContString);
        }
    }
}

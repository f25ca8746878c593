/*
 * Holds a sequence's StartValue (minimum 0) and Step (minimum 1, default 1). Initialize reads them
 * from JSON-style text, and ToString writes them back as {"StartValue":n,"Step":n}. Blank text
 * keeps the current values. A parse failure is logged as a warning rather than thrown, and any
 * value already assigned is kept.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.JDynamics;
using CYVIVO.Logging;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using System.Text.Json;

namespace CYVIVO.Common.Algorithm
{
    [Serializable, RootEntity, DisplayMember("StartValue")]
    public class SequenceConfig : AlgorithmConfig
    {
        public SequenceConfig()
        {
            this.Step = 1;
        }

        [Label("开始值"), MinValue(0)]
        public static readonly Property<int> StartValueProperty = P<SequenceConfig>.Register(e => e.StartValue, new PropertyMetadata<int>());
        public int StartValue
        {
            get { return (int)GetProperty(StartValueProperty); }
            set { SetProperty(StartValueProperty, value); }
        }

        [Label("步进"), MinValue(1)]
        public static readonly Property<int> StepProperty = P<SequenceConfig>.Register(e => e.Step, new PropertyMetadata<int>());
        public int Step
        {
            get { return (int)GetProperty(StepProperty); }
            set { SetProperty(StepProperty, value); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="value"></param>
        public override void Initialize(string value)
        {
            if (value.IsNullOrWhiteSpace())
            {
                return;
            }

            try
            {
                dynamic dyObj = new JDynamics.JDynamic(value);
                // If StartValue is assigned but reading Step then fails, StartValue keeps the new
                // value and Step stays as before.
                this.StartValue = dyObj.StartValue;
                this.Step = dyObj.Step;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Warn("编码规则编码段配置初始化警告。", ex);
            }
            finally
            {
                // Warns when StartValue is 0 even though the text has no '0' character, so the
                // value was probably not read. For example, {"StartValue":1,"Step":1} that ends
                // with StartValue 0 logs this warning.
                if (!value.Contains("0") && StartValue == 0)
                {
                    LogManager.Logger.Warn($"编码规则编码段配置初始化警告。value:{value} StartValue:{StartValue} Step:{Step} ");
                }
            }
        }

        /// <summary>
        /// Produces the text form that Initialize reads back.
        /// </summary>
        public override string ToString()
        {
            return "{{\"StartValue\":{0},\"Step\":{1}}}".FormatArgs(StartValue, Step);
        }
    }
}

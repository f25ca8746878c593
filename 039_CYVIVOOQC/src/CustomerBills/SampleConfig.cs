/*
 * Defines a module configuration whose value is an optional sample count. SampleConfig supplies a
 * default with the count unset, and SampleConfigValue stores the count through a registered
 * property and displays it as text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.OQC.CustomerBills
{
    [DisplayName("样本数配置")]
    [Description("样本数配置")]
    public class SampleConfig : ModuleConfig<SampleConfigValue>
    {
        /// <summary>
        /// One default instance is created per SampleConfig object and returned on every
        /// DefaultValue read.
        /// </summary>
        private SampleConfigValue defaultValue = new SampleConfigValue { Sample = null, };

        public override SampleConfigValue DefaultValue => defaultValue;
    }

    [Serializable, RootEntity]
    [Label("样本数")]
    public class SampleConfigValue : ConfigValue
    {
        /// <summary>
        /// This field, as named, backs Sample; both accessors go through it.
        /// </summary>
        [Label("样本数")]
        public static readonly Property<int?> CkeckValCountProperty = P<SampleConfigValue>.Register(e => e.Sample);
        public int? Sample
        {
            get { return GetProperty(CkeckValCountProperty); }
            set { SetProperty(CkeckValCountProperty, value); }
        }

        public override string Display()
        {
            return this.Sample.ToString();
        }
    }
}

/*
 * Holds the version settings for the config: a starting version and a version step, both doubles.
 * Each one is stored through a registered Property<double> marked Required, and VersonConfig
 * supplies a new instance of this type as its default.
 */
using CYVIVO.Common.Configs;
using System;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Common.Configs
{
    /// <summary>
    /// 控制计划版本值
    /// </summary>
    [RootEntity]
    [Serializable]
    [LabelOfClass("控制计划版本值")]
    public class VersonConfigValue: ConfigValue
    {
        /// <summary>
        /// 初始版本
        /// </summary>
        [LabelOfProperty("初始版本"), Required]
        public static readonly Property<double> StartVersonProperty =
            P<VersonConfigValue>.Register(e => e.StartVerson);
        /// <summary>
        /// 初始版本
        /// </summary>

        public double StartVerson
        {
            // The value lives in the framework's property store under StartVersonProperty rather
            // than in a backing field; VersonStep below works the same way.
            get { return GetProperty(StartVersonProperty); }
            set { SetProperty(StartVersonProperty, value); }
        }

        /// <summary>
        /// 版本步进
        /// </summary>
        [LabelOfProperty("版本步进"), Required]
        public static readonly Property<double> VersonStepProperty =
            P<VersonConfigValue>.Register(e => e.VersonStep);
        /// <summary>
        /// 版本步进
        /// </summary>
  
        public double VersonStep
        {
            get { return GetProperty(VersonStepProperty); }
            set { SetProperty(VersonStepProperty, value); }
        }

    }

}

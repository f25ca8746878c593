/*
 * Defines a module configuration whose value holds two strings, program file encoding features and
 * line names, each stored through a registered managed property. The DefaultValue property always
 * returns the same empty value object, created once in a readonly field. Display joins the two
 * strings with a semicolon for presentation.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Context;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
    /// <summary>
    /// 程序文件编码特征配置
    /// </summary>
    [Description("用于程序文件编码特征配置")]
    [DisplayName("程序文件编码特征配置")]
    public class ProgramfileEncodConfig : ModuleConfig<ProgramfileEncodConfigValue>
    {
        /// <summary>
        /// 默认配置值
        /// </summary>
        public override ProgramfileEncodConfigValue DefaultValue { get { return defaultValue; } }

        /// <summary>
        /// 默认配置值
        /// </summary>
        readonly ProgramfileEncodConfigValue defaultValue = new ProgramfileEncodConfigValue();
    }

    /// <summary>
    /// 程序文件编码特征配置值
    /// </summary>
    [LabelAttribute("程序文件编码特征配置值")]
    [RootEntityAttribute]
    [Serializable]
    public class ProgramfileEncodConfigValue : ConfigValue
    {

        /// <summary>
        /// 程序文件编码特征
        /// </summary>
        [LabelAttribute("程序文件编码特征")]
        public static readonly Property<string> EncodingFeaturesProperty = P<ProgramfileEncodConfigValue>.Register(e => e.EncodingFeatures);

        /// <summary>
        /// 程序文件编码特征
        /// </summary>
        public string EncodingFeatures
        {
            // The value is read and written through the registered managed property rather than a
            // backing field.
            get { return this.GetProperty(EncodingFeaturesProperty); }
            set { this.SetProperty(EncodingFeaturesProperty, value); }
        }

        /// <summary>
        /// 产线
        /// </summary>
        [LabelAttribute("产线")]
        public static readonly Property<string> ResourceNamesProperty = P<ProgramfileEncodConfigValue>.Register(e => e.ResourceNames);

        /// <summary>
        /// 产线
        /// </summary>
        public string ResourceNames
        {
            // Stored the same way as EncodingFeatures, through its own registered property.
            get { return this.GetProperty(ResourceNamesProperty); }
            set { this.SetProperty(ResourceNamesProperty, value); }
        }

        /// <summary>
        /// 值展示
        /// </summary>
        public override string Display()
        {
            
            // Concatenating with a char turns null strings into empty text. For example, "A" and
            // "B" display as "A;B", and two unset values display as ";".
            return (this.EncodingFeatures + ';' + this.ResourceNames);
        }
    }
}

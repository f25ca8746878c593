/*
 * Supplies a module configuration whose value holds three text encoding features, for base, colour
 * box and certificate labels. ManuscriptfileEncodConfig exposes a default value object.
 * ManuscriptfileEncodConfigValue stores the three strings through registered Property descriptors
 * and, in Display, builds a one-line summary of the ones that are set.
 */
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.MES.Manuscriptfiles.Configs
{
    /// <summary>
    /// 稿件文件编码特征配置项
    /// </summary>
    [DisplayName("稿件文件编码特征配置")]
    [Description("用于稿件文件编码特征配置")]
    public class ManuscriptfileEncodConfig : ModuleConfig<ManuscriptfileEncodConfigValue>
    {
        /// <summary>
        /// Returns the one instance held in defaultValue on every read, so changes made to the
        /// returned object persist in this config instance's default.
        /// </summary>
        public override ManuscriptfileEncodConfigValue DefaultValue =>defaultValue;
        private readonly ManuscriptfileEncodConfigValue defaultValue = new ManuscriptfileEncodConfigValue();
    }

    /// <summary>
    /// 稿件文件编码特征配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("稿件文件编码特征配置值")]
    public class ManuscriptfileEncodConfigValue : ConfigValue
    {
        /// <summary>
        /// 底座包装编码特征
        /// </summary>
        [Label("底座标签编码特征")]
        public static readonly Property<string> BaseEncodingFeaturesProperty = P<ManuscriptfileEncodConfigValue>.Register(e => e.BaseEncodingFeatures);

        public string BaseEncodingFeatures
        {
            get => GetProperty(BaseEncodingFeaturesProperty);
            set => this.SetProperty(BaseEncodingFeaturesProperty, value);
        }

        /// <summary>
        /// 彩盒包装编码特征
        /// </summary>
        [Label("彩盒标签编码特征")]
        public static readonly Property<string> BoxEncodingFeaturesProperty = P<ManuscriptfileEncodConfigValue>.Register(e => e.BoxEncodingFeatures);

        public string BoxEncodingFeatures
        {
            get => GetProperty(BoxEncodingFeaturesProperty);
            set => this.SetProperty(BoxEncodingFeaturesProperty, value);
        }

        /// <summary>
        /// 合格证包装编码特征
        /// </summary>
        [Label("合格证编码特征")]
        public static readonly Property<string> CertificateEncodingFeaturesProperty = P<ManuscriptfileEncodConfigValue>.Register(e => e.CertificateEncodingFeatures);

        public string CertificateEncodingFeatures
        {
            get => GetProperty(CertificateEncodingFeaturesProperty);
            set => this.SetProperty(CertificateEncodingFeaturesProperty, value);
        }

        /// <summary>
        /// Adds each non-null, non-empty feature with its prefix in the fixed order base, box,
        /// certificate, and joins them with "; ". For example, base "A1", an empty box and
        /// certificate "C9" give "底座:A1; 合格证:C9", and three empty values give "未配置". A value made
        /// only of whitespace counts as set.
        /// </summary>
        public override string Display()
        {
            List<string> lstDisplay = new List<string>();
            if (!string.IsNullOrEmpty(this.BaseEncodingFeatures)) lstDisplay.Add("底座:" + this.BaseEncodingFeatures);
            if (!string.IsNullOrEmpty(this.BoxEncodingFeatures)) lstDisplay.Add("彩盒:" + this.BoxEncodingFeatures);
            if (!string.IsNullOrEmpty(this.CertificateEncodingFeatures)) lstDisplay.Add("合格证:" + this.CertificateEncodingFeatures);

            return lstDisplay.Count > 0 ? string.Join("; ", lstDisplay) : "未配置";
        }
    }
}

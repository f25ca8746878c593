/*
 * Module configuration holding a default byte array image for "Made in China" reports.
 * ReportPhotoConfig supplies the default value, and ReportPhotoConfigValue stores the image bytes.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.WOSecuritys.Configs
{
    [DisplayName("Made in China默认图片配置")]
    [Description("Made in China默认图片配置")]
    public class ReportPhotoConfig : ModuleConfig<ReportPhotoConfigValue>
    {
        /// <summary>
        /// Created once per config instance, so each read of DefaultValue returns this same object
        /// rather than a fresh one.
        /// </summary>
        private readonly ReportPhotoConfigValue defaultValue = new ReportPhotoConfigValue();
        public override ReportPhotoConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }
    }

    /// <summary>Made in China默认图片配置值集合
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("Made in China默认图片配置")]
    public class ReportPhotoConfigValue : ConfigValue
    {
        /// <summary>Made in China默认图片
        /// </summary>
        [Label("Made in China默认图片")]
        public static readonly Property<byte[]> PhotoProperty = P<ReportPhotoConfigValue>.Register(e => e.Photo);
        /// <summary>
        /// Holds the raw image bytes exactly as they were set.
        /// </summary>
        public byte[] Photo
        {
            get { return this.GetProperty(PhotoProperty); }
            set
            {
                this.SetProperty(PhotoProperty, value);
            }
        }

        /// <summary>文本化显示
        /// </summary>
        public override string Display()
        {
            // Image bytes have no text form, so the textual display is an empty string.
            return "";
        }
    }
}

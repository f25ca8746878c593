/*
 * Stores a default picture as a root entity: the raw image bytes in SingPhoto together with a
 * picture name and a file suffix, all three marked required. The config class maps it to the
 * RET_DEFAULT_PHOTO table and enables phantoms on its metadata.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
    /// <summary>
    /// 留样默认图片
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("留样默认图片")]
    public class RetentionDefaultPhoto : DataEntity
    {
        /// <summary>
        /// 签名图片
        /// </summary>
        [Required]
        [Label("签名图片")]
        public static readonly Property<byte[]> SingPhotoProperty = P<RetentionDefaultPhoto>.Register(e => e.SingPhoto);

        /// <summary>
        /// Raw image content with no format information of its own; the format is recorded only in
        /// FileSuffix.
        /// </summary>
        public byte[] SingPhoto
        {
            get { return GetProperty(SingPhotoProperty); }
            set { SetProperty(SingPhotoProperty, value); }
        }

        /// <summary>
        /// 图片名称
        /// </summary>
        [Required]
        [Label("图片名称")]
        public static readonly Property<string> PhotoNameyProperty = P<RetentionDefaultPhoto>.Register(e => e.PhotoName);
        /// <summary>
        /// Backed by PhotoNameyProperty, so code that refers to the static field must use that
        /// spelling, while instance callers use PhotoName.
        /// </summary>
        public string PhotoName
        {
            get { return GetProperty(PhotoNameyProperty); }
            set { SetProperty(PhotoNameyProperty, value); }
        }

        /// <summary>
        /// 文件后缀名
        /// </summary>

        [Required]
        [Label("文件后缀名")]
        public static readonly Property<string> FileSuffixProperty = P<RetentionDefaultPhoto>.Register(e => e.FileSuffix);
        /// <summary>
        /// Required like the other two fields, so a photo record fails validation without its
        /// suffix.
        /// </summary>
        public string FileSuffix
        {
            get { return GetProperty(FileSuffixProperty); }
            set { SetProperty(FileSuffixProperty, value); }
        }
    }

    class RetentionDefaultPhotoConfig : EntityConfig<RetentionDefaultPhoto>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties places the byte array, name and suffix in columns of
            // RET_DEFAULT_PHOTO.
            Meta.MapTable("RET_DEFAULT_PHOTO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

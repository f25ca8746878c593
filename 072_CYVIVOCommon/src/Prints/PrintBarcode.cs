/*
 * Declares a root data entity for a stored barcode print template: a version number, a file name,
 * a template identifier and the file's raw bytes. Each value lives in a managed property
 * registered once as a static field and read or written through GetProperty and SetProperty, so
 * the class keeps no backing fields of its own. PrintBarcodeConfig supplies the table mapping and
 * the phantom and sync settings.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Prints
{
    [Serializable]
    [RootEntity]
    [Label("Bartender条码打印")]
    public class PrintBarcode : DataEntity
    {
        #region Version
        /// <summary>
        /// 版本
        /// </summary>
		[Label("版本")]
        public static readonly Property<int> VersionProperty = P<PrintBarcode>.Register(e => e.Version);

        /// <summary>
        /// 版本
        /// </summary>
        public int Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }
        #endregion

        #region FileName
        /// <summary>
        /// 文件名称
        /// </summary>
		[Label("文件名称")]
        public static readonly Property<string> FileNameProperty = P<PrintBarcode>.Register(e => e.FileName);

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }
        #endregion

        #region TemplateId
        /// <summary>
        /// 模板
        /// </summary>
        [Label("模板")]
        public static readonly Property<double> TemplateIdProperty = P<PrintBarcode>.Register(e => e.TemplateId);

        /// <summary>
        /// 模板
        /// </summary>
        public double TemplateId
        {
            get { return GetProperty(TemplateIdProperty); }
            set { SetProperty(TemplateIdProperty, value); }
        }
        #endregion

        #region Content
        /// <summary>
        /// 内容
        /// </summary>
        [Label("内容")]
        public static readonly Property<byte[]> ContentProperty = P<PrintBarcode>.Register(e => e.Content);

        /// <summary>
        /// 内容
        /// </summary>
        public byte[] Content
        {
            // Content carries the file body itself while FileName only names it; the two are set
            // independently, so nothing in this class keeps them consistent.
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }
        #endregion
    }
}

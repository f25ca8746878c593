/*
 * Stores one logged operation on an ASN document, recording what was done and which document, ASN
 * and delivery detail it concerned. The controller's preview and download checks create one record
 * for each call that passes the check, copying the document's ids into it. AsnDocumentId is a
 * reference read as a non-nullable id, while AsnId and AsnDeliveryDetailId are plain numbers.
 * FileName is not stored on the record; it is read through the referenced document.
 */
namespace CYVIVO.WMS.Common
{
	using System;
	using System.Data.Common;
	using System.Linq.Expressions;
	using CYVIVO;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;
	using CYVIVO.ObjectModel;
	using CYVIVO.Services;
using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;

    /// <summary>
    /// ASN文档集操作记录。（ASN文档集操作记录）
    /// </summary>
	[RootEntity]
	[Label("ASN文档集操作记录")]
    [Serializable]
    public class AsnDocumentRecord : DataEntity
    {
        /// <summary>
        /// Holds which DocumentOperationType the row logs; the controller writes Preview or
        /// Download.
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<DocumentOperationType> DocumentOperationTypeProperty = P<AsnDocumentRecord>.Register(e => e.DocumentOperationType);

        /// <summary>
        /// 操作类型
        /// <see cref="AsnDocumentRecord.DocumentOperationType" /> / <see cref="P:AsnDocumentRecord.DocumentOperationTypeProperty" />。
        /// </summary>
        public DocumentOperationType DocumentOperationType
        {
            get { return GetProperty(DocumentOperationTypeProperty); }
            set { SetProperty(DocumentOperationTypeProperty, value); }
        }

        #region 文档集

        [Label("文档集")]
		public static readonly IRefIdProperty AsnDocumentIdProperty = P<AsnDocumentRecord>.RegisterRefId(e => e.AsnDocumentId);

		public static readonly RefEntityProperty<AsnDocument> AsnDocumentProperty = P<AsnDocumentRecord>.RegisterRef(e => e.AsnDocument, AsnDocumentIdProperty);
        /// <summary>
		/// 文档集。
		/// </summary>
        public AsnDocument AsnDocument
        {
		    get { return GetRefEntity(AsnDocumentProperty); }
		    set { SetRefEntity(AsnDocumentProperty, value); }
        }

        /// <summary>
		/// 文档集Id  <see cref="P:AsnDocumentRecord.AsnDocumentProperty" />。
		/// </summary>
		public double AsnDocumentId
		{
		    // Read through GetRefId and cast to a plain double, unlike the nullable ids in the
		    // criteria class.
		    get { return (double)GetRefId(AsnDocumentIdProperty); }
		    set { SetRefId(AsnDocumentIdProperty, value); }
        }
		#endregion 文档集

        /// <summary>
        /// Asn单 <see cref="P:AsnDocumentRecord.AsnIdProperty" />。
        /// </summary>
        [Label("Asn单")]
        public static readonly Property<double> AsnIdProperty = P<AsnDocumentRecord>.Register(e => e.AsnId);

        /// <summary>
        /// Asn单。
        /// </summary>
        public double AsnId
        {
            // A plain value property rather than a reference, so no Asn entity is reached through
            // it here.
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }

           /// <summary>
        /// 送货明细 <see cref="P:AsnDocumentRecord.AsnDeliveryDetailIdProperty" />。
        /// </summary>
        [Label("送货明细")]
        public static readonly Property<double> AsnDeliveryDetailIdProperty = P<AsnDocumentRecord>.Register(e => e.AsnDeliveryDetailId);

        /// <summary>
        /// 送货明细。
        /// </summary>
        public double AsnDeliveryDetailId
        {
            get { return GetProperty(AsnDeliveryDetailIdProperty); }
            set { SetProperty(AsnDeliveryDetailIdProperty, value); }
        }

        /// <summary>
        /// 文件名称 <see cref="P:AsnDocumentRecord.FileNameProperty" />。
        /// </summary>
        [Label("文件名称")]
        public static readonly Property<string> FileNameProperty = P<AsnDocumentRecord>.RegisterView(e => e.FileName, p=>p.AsnDocument.FileName);

        /// <summary>
        /// 文件名称。
        /// </summary>
        public string FileName
        {
            // View property with no setter; its value comes from the FileName of the referenced
            // AsnDocument.
            get { return GetProperty(FileNameProperty); }
        }
    }
}

/*
 * Extends the receipt header entity with extra display fields (uploader, supplier name and code,
 * line state, inspection result and quantities) and maps the result onto the ASN_DOCUMENT table.
 * Each field is a static Property registered through P<AsnDocumentViewModel>.Register, and its CLR
 * property reads and writes through GetProperty and SetProperty rather than a backing field.
 * Condition queries for this entity use AsnDocumentCriteria.
 */
using System;
using System.Security.Cryptography;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt.Receipt
{
    /// <summary>
    /// 收货表头视图模型
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(AsnDocumentCriteria))]
    public class AsnDocumentViewModel : AsnDocument
    {
        /// <summary>
        /// The registration lambda ties the static Property to the CLR property of the same name,
        /// and the Label attribute supplies its display caption.
        /// </summary>
        [Label("上传人")]
        public static readonly Property<string> UploadUsernameProperty = P<AsnDocumentViewModel>.Register(e => e.UploadUsername);
        public string UploadUsername
        {
            get { return GetProperty(UploadUsernameProperty); }
            set { this.SetProperty(UploadUsernameProperty, value); }
        }

        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<AsnDocumentViewModel>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
            set { this.SetProperty(SupplierNameProperty, value); }
        }

        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<AsnDocumentViewModel>.Register(e => e.SupplierCode);
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { this.SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// These state, result and quantity fields are nullable, so code reading them must handle
        /// null as well as a value.
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AsnState?> LineStateProperty = P<AsnDocumentViewModel>.Register(e => e.LineState);
        public AsnState? LineState
        {
            get { return GetProperty(LineStateProperty); }
            set { this.SetProperty(LineStateProperty, value); }
        }

        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<AsnDocumentViewModel>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        [Label("合格数量")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<AsnDocumentViewModel>.Register(e => e.QualifiedQty);
        public decimal? QualifiedQty
        {
            get { return GetProperty(QualifiedQtyProperty); }
            set { this.SetProperty(QualifiedQtyProperty, value); }
        }

        [Label("不合格数量")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<AsnDocumentViewModel>.Register(e => e.UnQualifiedQty);
        public decimal? UnQualifiedQty
        {
            get { return GetProperty(UnQualifiedQtyProperty); }
            set { this.SetProperty(UnQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// Name holds a nullable decimal and carries the received-quantity label; its property name
        /// and registration lambda must stay in step.
        /// </summary>
        [Label("实收数量")]
        public static readonly Property<decimal?> NameProperty = P<AsnDocumentViewModel>.Register(e => e.Name);
        public decimal? Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
    }

    /// <summary>
    /// Mapping config for the view model: table name, all properties, two widened columns and
    /// phantoms.
    /// </summary>
    class AsnDocumentViewModelConfig : EntityConfig<AsnDocumentViewModel>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DOCUMENT").MapAllProperties();
            // The file path and file name columns, declared on AsnDocument, are given a length of
            // 2000 so long paths fit.
            Meta.Property(AsnDocument.FilePathProperty).ColumnMeta.HasLength(2000);
            Meta.Property(AsnDocument.FileNameProperty).ColumnMeta.HasLength(2000);

            Meta.EnablePhantoms();
        }
    }
}

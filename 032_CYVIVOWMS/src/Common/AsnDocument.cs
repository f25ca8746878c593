/*
 * Describes one file attached to an ASN as a root entity with managed properties. It holds the
 * file's type, name, path, size and address, the ASN number, purchase order and line it belongs
 * to, and references to a supplier, an item and an AsnDeliveryDetailEx. Each reference is a pair:
 * a stored id property, and an entity property registered against that id. The view properties in
 * the extension region are read-only and follow paths through those references, so they show what
 * the referenced Item or Supplier holds. AsnDocumentConfig maps the entity onto ASN_DOCUMENT.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Instances;
using CYVIVO.Packages;
using CYVIVO.MetaModel;
using System.Data.Common;
using System.Transactions;
using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Suppliers;


namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// CYVIVO.WMS.Common.AsnDocument
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ASN文档集")]
    [DisplayMember("FileName")]
    public class AsnDocument : DataEntity
    {
        /// <summary>
        /// 标签文档类型
        /// </summary>
        [Label("文档类型")]
        public static readonly Property<DocumentType> DocumentTypeProperty = P<AsnDocument>.Register(e => e.DocumentType);
        public DocumentType DocumentType
        {
            get { return GetProperty(DocumentTypeProperty); }
            set { SetProperty(DocumentTypeProperty, value); }
        }

        /// <summary>
        /// 被绑物料A数量
        /// </summary>
        [Label("被绑物料A数量")]
        public static readonly Property<decimal?> AQtyProperty = P<AsnDocument>.Register(e => e.AQty);
        /// <summary>
        /// Nullable, so a missing quantity stays distinct from zero.
        /// </summary>
        public decimal? AQty
        {
            get { return GetProperty(AQtyProperty); }
            set { SetProperty(AQtyProperty, value); }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        [Label("文件名称")]
        public static readonly Property<string> FileNameProperty = P<AsnDocument>.Register(e => e.FileName);
        /// <summary>
        /// FileName is the display member declared on the class, so lists and lookups show this
        /// value; AsnDocumentConfig widens its column to 2000 characters.
        /// </summary>
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }

        /// <summary>
        /// 获取或设置文件路径.
        /// </summary>
        [Label("文件路径")]
        public static readonly Property<string> FilePathProperty = P<AsnDocument>.Register(e => e.FilePath);
        /// <summary>
        /// AsnDocumentConfig widens this column to 2000 characters, as it does for FileName.
        /// </summary>
        public string FilePath
        {
            get { return GetProperty(FilePathProperty); }
            set { SetProperty(FilePathProperty, value); }
        }

        /// <summary>
        /// 文件大小.
        /// </summary>
        [Label("文件大小")]
        public static readonly Property<string> FileSizeProperty = P<AsnDocument>.Register(e => e.FileSize);
        /// <summary>
        /// Kept as text, so the size is whatever string the writer stored; nothing here computes or
        /// checks it.
        /// </summary>
        public string FileSize
        {
            get { return GetProperty(FileSizeProperty); }
            set { SetProperty(FileSizeProperty, value); }
        }

        /// <summary>
        /// 文件地址.
        /// </summary>
        [Label("文件地址")]
        public static readonly Property<string> FileAdreeProperty = P<AsnDocument>.Register(e => e.FileAdree);
        public string FileAdree
        {
            get { return GetProperty(FileAdreeProperty); }
            set { SetProperty(FileAdreeProperty, value); }
        }



        /// <summary>
        /// 供应商.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty =
            P<AsnDocument>.RegisterRefId<double>(e => e.SupplierId);
        /// <summary>
        /// The id is nullable, so a document may have no supplier. The id is what gets stored, and
        /// Supplier below is registered against it.
        /// </summary>
        public double? SupplierId
        {
            get { return this.GetRefNullableId(SupplierIdProperty); }
            set { this.SetRefNullableId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the supplier reference, registered against SupplierIdProperty so that
        /// both describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty =
           P<AsnDocument>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// Gets or sets the referenced Supplier through the framework rather than a field;
        /// SuplierName reads its Name.
        /// </summary>
        public Supplier Supplier
        {
            get { return this.GetRefEntity(SupplierProperty); }
            set { this.SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// Asn单号
        /// </summary>
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<AsnDocument>.Register(e => e.AsnNo);
        /// <summary>
        /// A text copy of the ASN number, held beside the numeric AsnId; nothing in this class
        /// keeps the two in step.
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 物料 .
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<AsnDocument>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Nullable like SupplierId. ItemCode, ItemName, ItemSpecificationModel and both person
        /// names are read through this reference.
        /// </summary>
        public double? ItemId
        {
            get { return this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty =
           P<AsnDocument>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 送货明细行号
        /// </summary>
        [Label("送货明细行号")]
        public static readonly Property<string> LineNoProperty =
            P<AsnDocument>.Register(e => e.LineNo);
        /// <summary>
        /// The delivery detail's line number, kept as text. AsnDeliveryDetailEx has its own LineNo,
        /// and nothing here copies one to the other.
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 采购订单
        /// </summary>
        [Label("采购订单")]
        public static readonly Property<string> PurchaseOrderNoProperty =
           P<AsnDocument>.Register(e => e.PurchaseOrderNo);
        /// <summary>
        /// The purchase order number is held as plain text, not as a reference.
        /// </summary>
        public string PurchaseOrderNo
        {
            get { return GetProperty(PurchaseOrderNoProperty); }
            set { SetProperty(PurchaseOrderNoProperty, value); }
        }

        /// <summary>
        /// 送货明细
        /// </summary>
        [Label("送货明细")]
        public static readonly IRefIdProperty AsnDeliveryDetailIdProperty =
            P<AsnDocument>.RegisterRefId<double>(e => e.AsnDeliveryDetailId);
        /// <summary>
        /// Unlike SupplierId and ItemId, this property is a non-nullable double, so every document
        /// is expected to point at a delivery detail. The getter casts the stored reference id to
        /// double.
        /// </summary>
        public double AsnDeliveryDetailId
        {
            get { return (double)this.GetRefId(AsnDeliveryDetailIdProperty); }
            set { this.SetRefId(AsnDeliveryDetailIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the delivery detail reference, registered against
        /// AsnDeliveryDetailIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<AsnDeliveryDetailEx> AsnDeliveryDetailProperty =
           P<AsnDocument>.RegisterRef(e => e.AsnDeliveryDetail, AsnDeliveryDetailIdProperty);
        public AsnDeliveryDetailEx AsnDeliveryDetail
        {
            get { return this.GetRefEntity(AsnDeliveryDetailProperty); }
            set { this.SetRefEntity(AsnDeliveryDetailProperty, value); }
        }

        /// <summary>
        /// ASN管理
        /// </summary>
        [Label("Asn管理")]
        public static readonly Property<double> AsnIdProperty =
            P<AsnDocument>.Register(e => e.AsnId);
        /// <summary>
        /// A plain numeric ASN id, registered as an ordinary property rather than a reference, so
        /// no ASN entity is loaded through it.
        /// </summary>
        public double AsnId
        {
            get { return GetProperty(AsnIdProperty); }
            set { SetProperty(AsnIdProperty, value); }
        }

        /// <summary>
        /// 记录号
        /// </summary>
        [Label("记录号")]
        public static readonly Property<decimal?> SerialNumberProperty = P<AsnDocument>.Register(e => e.SerialNumber);
        /// <summary>
        /// A nullable decimal record number; nothing here assigns or increments it.
        /// </summary>
        public decimal? SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
            set { SetProperty(SerialNumberProperty, value); }
        }




        #region   扩展信息
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<AsnDocument>.RegisterView(e => e.ItemCode, p => p.Item.Code);//信息只用于显示，与 ASN 相关信息。
        /// <summary>
        /// A view property with only a getter: its value comes from the path Item.Code rather than
        /// from a column of its own, so it follows whichever item is referenced.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<AsnDocument>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Same pattern as ItemCode, following Item.Name.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<AsnDocument>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SuplierNameProperty = P<AsnDocument>.RegisterView(e => e.SuplierName, p => p.Supplier.Name);
        /// <summary>
        /// Follows Supplier.Name through the supplier reference, not through the item.
        /// </summary>
        public string SuplierName
        {
            get { return GetProperty(SuplierNameProperty); }
        }

        /// <summary>
        /// 检验负责人
        /// </summary>
        [Label("检验负责人")]
        public static readonly Property<string> FEvtatroBasejyProperty = P<AsnDocument>.RegisterView(e => e.FEvtatroBasejy, p => p.Item.FEvtatroBasejy.Name);
        /// <summary>
        /// Goes two references deep, first to Item and then to its FEvtatroBasejy, and shows that
        /// reference's Name.
        /// </summary>
        public string FEvtatroBasejy
        {
            get { return GetProperty(FEvtatroBasejyProperty); }
        }


        /// <summary>
        /// 采购执行人
        /// </summary>
        [Label("采购执行人")]
        public static readonly Property<string> FEvtatroBasecgzxProperty = P<AsnDocument>.RegisterView(e => e.FEvtatroBasecgzx, p => p.Item.FEvtatroBasecgzx.Name);
        /// <summary>
        /// Uses the same two-step path as FEvtatroBasejy, through Item.FEvtatroBasecgzx to its
        /// Name.
        /// </summary>
        public string FEvtatroBasecgzx
        {
            get { return GetProperty(FEvtatroBasecgzxProperty); }
        }
        #endregion
    }
}

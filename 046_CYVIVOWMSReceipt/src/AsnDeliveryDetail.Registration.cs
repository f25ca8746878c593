/*
 * Extends the delivery detail entity with certificate and file-version fields, plus read-only
 * views of ASN state, prepare progress and number, and maps it to storage. Values are not kept in
 * instance fields: each static Property object is registered once for the type through
 * P<AsnDeliveryDetail>, and the accessors pass it to GetProperty and SetProperty. The config class
 * sets up metadata, mapping the entity to the ASN_DELIVERY_DTL table.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细
    /// </summary>
    public partial class AsnDeliveryDetail : BaseAsnDeliveryDetail
    {

        /// <summary>
        /// ASN 信息主ID 引用属性
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<AsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.ParentChild);

        /// <summary>
        /// 状态
        /// </summary>
        public AsnState AsnState
        {
            // There is no setter, so code using this entity can read the state but not assign it
            // through this accessor.
            get { return GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// 备货进度
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // The nullable type lets this getter return null when no prepare progress is held.
            get { return GetProperty(AsnPrepareStateProperty); }
        }

        /// <summary>
        /// Asn单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
        }

        /// <summary>
        /// 文件版本
        /// </summary>
        [Label("文件版本")]
        public static readonly Property<string> FileVersionProperty = P<AsnDeliveryDetail>.Register(e => e.FileVersion);
        public string FileVersion
        {
            get { return GetProperty(FileVersionProperty); }
            // Writes go through SetProperty with the registered property object instead of a
            // backing field.
            set { SetProperty(FileVersionProperty, value); }
        }

        /// <summary>
        /// 是否注册证物料
        /// </summary>
        [Label("是否注册证物料")]
        public static readonly Property<bool> IsRegisterProperty = P<AsnDeliveryDetail>.Register(e => e.IsRegister);
        public bool IsRegister
        {
            get { return GetProperty(IsRegisterProperty); }
            set { SetProperty(IsRegisterProperty, value); }
        }

        /// <summary>
        /// 注册证号
        /// </summary>
        [Label("注册证号")]
        public static readonly Property<string> FEvtatroZczh1Property = P<AsnDeliveryDetail>.Register(e => e.FEvtatroZczh1);
        public string FEvtatroZczh1
        {
            get { return GetProperty(FEvtatroZczh1Property); }
            set { SetProperty(FEvtatroZczh1Property, value); }
        }

        /// <summary>
        /// 有效期限
        /// </summary>
        [Label("有效期限")]
        public static readonly Property<string> FEvtatroYxqxProperty = P<AsnDeliveryDetail>.Register(e => e.FEvtatroYxqx);
        /// <summary>
        /// Held as a string rather than a date type, as is the certificate validity below.
        /// </summary>
        public string FEvtatroYxqx
        {
            get { return GetProperty(FEvtatroYxqxProperty); }
            set { SetProperty(FEvtatroYxqxProperty, value); }
        }

        /// <summary>
        /// 注册证有效期
        /// </summary>
        [Label("注册证有效期")]
        public static readonly Property<string> FEvtatroZczyxqxProperty = P<AsnDeliveryDetail>.Register(e => e.FEvtatroZczyxqx);
        public string FEvtatroZczyxqx
        {
            get { return GetProperty(FEvtatroZczyxqxProperty); }
            set { SetProperty(FEvtatroZczyxqxProperty, value); }
        }

    }

    internal class AsnDeliveryDetailConfig : EntityConfig<AsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is called on the table mapping to map the entity's properties.
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            // Sets the entry note column to length 2000. The property is registered on the base
            // class, so it is referenced through BaseAsnDeliveryDetail.
            Meta.Property(BaseAsnDeliveryDetail.FEntryNoteProperty).ColumnMeta.HasLength(2000);
            // Turns on the framework's phantom option for this entity.
            Meta.EnablePhantoms();
        }
    }
}

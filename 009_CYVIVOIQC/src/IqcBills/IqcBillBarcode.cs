/*
 * Stores one serial number (SN) inspected under an IqcBill. Each row holds the ids and names of
 * the unit's failed inspection items, its inspection result, and whether the inspection destroyed
 * the unit. The row links to its bill through IqcBillId, a Parent reference that the bill's
 * BarcodeList collects. IqcBillBarcodeConfig maps the entity to the IQC_SMP_BARCODE table.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验SN
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("SN")]
    [Label("来料检验SN")]
    public class IqcBillBarcode : DataEntity
    {
        #region 属性声明部分

        /// <summary>
        /// SN
        /// </summary>
        [Required]
        [Label("SN")]
        public static readonly Property<string> SNProperty = P<IqcBillBarcode>.Register(e => e.SN);
        /// <summary>
        /// SN
        /// </summary>
        public string SN
        {
            // SN is Required. Nothing in this class checks that an SN is unique within one bill.
            get { return GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }

        /// <summary>
        /// 检验项目ID集合
        /// </summary>
        [Label("检验项目ID集合")]
        public static readonly Property<string> DetailIDsProperty = P<IqcBillBarcode>.Register(e => e.DetailIDs);

        /// <summary>
        /// 检验项目ID集合
        /// </summary>
        public string DetailIDs
        {
            // Several inspection-item ids are packed into this single string. Its format is
            // decided by the code that writes it, not here.
            get { return GetProperty(DetailIDsProperty); }
            set { this.SetProperty(DetailIDsProperty, value); }
        }

        /// <summary>
        /// 不合格检验项目
        /// </summary>
        [Label("不合格检验项目")]
        public static readonly Property<string> DetailNamesProperty = P<IqcBillBarcode>.Register(e => e.DetailNames);

        /// <summary>
        /// 不合格检验项目
        /// </summary>
        public string DetailNames
        {
            // Despite the name DetailNames, its label marks it as the failed inspection items, so
            // it pairs with DetailIDs for the failed entries.
            get { return GetProperty(DetailNamesProperty); }
            set { this.SetProperty(DetailNamesProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult> InspectionResultProperty = P<IqcBillBarcode>.Register(e => e.InspectionResult);

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult InspectionResult
        {
            // Non-nullable, so every SN row carries some InspectionResult value.
            get { return GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 破坏性检验
        /// </summary>
        [Label("破坏性检验")]
        public static readonly Property<bool> IsBrokenInspProperty = P<IqcBillBarcode>.Register(e => e.IsBrokenInsp);

        /// <summary>
        /// 破坏性检验
        /// </summary>
        public bool IsBrokenInsp
        {
            // Flags a destructive inspection, meaning the unit was broken by testing.
            get { return GetProperty(IsBrokenInspProperty); }
            set { SetProperty(IsBrokenInspProperty, value); }
        }

        /// <summary>
        /// 来料检验单
        /// </summary>
        [Label("来料检验单")]
        public static readonly IRefIdProperty IqcBillIdProperty = P<IqcBillBarcode>.RegisterRefId(e => e.IqcBillId, ReferenceType.Parent);

        /// <summary>
        /// 来料检验单Id
        /// </summary>
        public double IqcBillId
        {
            // A non-nullable Parent reference, so each SN row belongs to exactly one bill id.
            get { return GetRefId(IqcBillIdProperty); }
            set { SetRefId(IqcBillIdProperty, value); }
        }

        /// <summary>
        /// 来料检验单
        /// </summary>
        public static readonly RefEntityProperty<IqcBill> IqcBillProperty = P<IqcBillBarcode>.RegisterRef(e => e.IqcBill, IqcBillIdProperty);

        /// <summary>
        /// 来料检验单
        /// </summary>
        public IqcBill IqcBill
        {
            // Resolved through IqcBillIdProperty, the same reference slot as the id above.
            get { return GetRefEntity(IqcBillProperty); }
            set { SetRefEntity(IqcBillProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// 来料检验SN配置
    /// </summary>
    class IqcBillBarcodeConfig : EntityConfig<IqcBillBarcode>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of IQC_SMP_BARCODE.
            Meta.MapTable("IQC_SMP_BARCODE").MapAllProperties(); // 映射表
            // Enables phantoms the same way IqcBillConfig does for the bill table.
            base.Meta.EnablePhantoms();
        }
    }
}

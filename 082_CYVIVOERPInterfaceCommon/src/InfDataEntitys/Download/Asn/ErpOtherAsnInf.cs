/*
 * Defines a staging record for other-inbound documents downloaded from the ERP. It carries header
 * fields such as number, type, warehouse, date and header note side by side with line fields such
 * as item, quantity, lot, serial, BOM version and dates in one flat record. Each value is a
 * managed property: a static Property<string> is registered against the class, and the CLR
 * property reads and writes through GetProperty and SetProperty with that key.
 * ErpOtherAsnInfConfig maps the record to a table of its own, unlike the Asn subtypes, which share
 * one.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    /// <summary>
    /// 其他入库下载中间表 
    /// </summary> 
    [Serializable]
    [LabelAttribute("其他入库下载中间表")]
    [CYVIVO.Domain.RootEntity]
    [CYVIVO.Domain.CriteriaQuery]
    public class ErpOtherAsnInf : DownloadBaseEntity
    {
        #region 构造函数
        /// <summary>
        /// Public and parameterless, so instances can be created without arguments; it adds no
        /// state of its own.
        /// </summary>
        public ErpOtherAsnInf()
        { }
        #endregion

        #region 属性定义

        /// <summary>
		/// 单据编号
		/// </summary>
        [LabelAttribute("单据编号")]
        public static readonly CYVIVO.Domain.Property<string> NoProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.No);
        /// <summary>
        /// No has no backing field, like every property here: get and set go through NoProperty,
        /// and the lambda in its Register call names this property, so the two must be renamed
        /// together.
        /// </summary>
        public string No
        {
            get { return GetProperty<String>(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
		/// 单据类型
		/// </summary>
        [LabelAttribute("单据类型")]
        public static readonly CYVIVO.Domain.Property<string> BillTypeProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.BillType);
        /// <summary>
        /// Document type is free text; this class does not restrict it to a set of values.
        /// </summary>
        public string BillType
        {
            get { return GetProperty<String>(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }
        /// <summary>
		/// 收货仓库
		/// </summary>
        [LabelAttribute("收货仓库")]
        public static readonly CYVIVO.Domain.Property<string> WarehouseCodeProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.WarehouseCode);
        /// <summary>
        /// Receiving warehouse is kept as a code string, not a reference to a warehouse entity, so
        /// no lookup happens when it is set.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty<String>(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }
        /// <summary>
        /// 交货日期
        /// </summary>
        [LabelAttribute("交货日期")]
        public static readonly CYVIVO.Domain.Property<string> FDateProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FDate);
        /// <summary>
        /// Delivery date is typed string, so no date parsing or format check happens in this class;
        /// any text assigned is accepted.
        /// </summary>
        public string FDate
        {
            get { return GetProperty<String>(FDateProperty); }
            set { SetProperty(FDateProperty, value); }
        }
        /// <summary>
        /// 明细内码
        /// </summary>
        [LabelAttribute("明细内码")]
        public static readonly CYVIVO.Domain.Property<string> FEntryIdProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FEntryId);
        /// <summary>
        /// Line id from the ERP, held as text; nothing in this class enforces uniqueness.
        /// </summary>
        public string FEntryId
        {
            get { return GetProperty<String>(FEntryIdProperty); }
            set { SetProperty(FEntryIdProperty, value); }
        }
        /// <summary>
		/// 序号
		/// </summary>
        [LabelAttribute("序号")]
        public static readonly CYVIVO.Domain.Property<string> SeqProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.Seq);
        /// <summary>
        /// Sequence number is a string, so sorting by it as stored compares text: "10" sorts before
        /// "9".
        /// </summary>
        public string Seq
        {
            get { return GetProperty<String>(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }
        /// <summary>
		/// 物料编码
		/// </summary>
        [LabelAttribute("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty<String>(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
		/// 实收数量
		/// </summary>
        [LabelAttribute("实收数量")]
        public static readonly CYVIVO.Domain.Property<string> QtyProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.Qty);
        /// <summary>
        /// Quantity is a string too, so callers that do arithmetic must parse it themselves; an
        /// empty or non-numeric value is not rejected here.
        /// </summary>
        public string Qty
        {
            get { return GetProperty<String>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
		/// 批号
		/// </summary>
        [LabelAttribute("批号")]
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty<String>(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }
        /// <summary>
		/// 部门编码
		/// </summary>
        [LabelAttribute("部门编码")]
        public static readonly CYVIVO.Domain.Property<string> EnterpriseCodeProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.EnterpriseCode);
        public string EnterpriseCode
        {
            get { return GetProperty<String>(EnterpriseCodeProperty); }
            set { SetProperty(EnterpriseCodeProperty, value); }
        }
        /// <summary>
		/// 序列号内码
		/// </summary>
        [LabelAttribute("序列号内码")]
        public static readonly CYVIVO.Domain.Property<string> FSerialIdProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FSerialId);
        /// <summary>
        /// Serial id and serial number are plain text; no check in this class ties them to ItemCode
        /// or Qty.
        /// </summary>
        public string FSerialId
        {
            get { return GetProperty<String>(FSerialIdProperty); }
            set { SetProperty(FSerialIdProperty, value); }
        }
        /// <summary>
		/// 序列号
		/// </summary>
        [LabelAttribute("序列号")]
        public static readonly CYVIVO.Domain.Property<string> FSerialNoProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FSerialNo);
        public string FSerialNo
        {
            get { return GetProperty<String>(FSerialNoProperty); }
            set { SetProperty(FSerialNoProperty, value); }
        }
        /// <summary>
		/// 表头备注
		/// </summary>
        [LabelAttribute("表头备注")]
        public static readonly CYVIVO.Domain.Property<string> FNoteProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FNote);
        /// <summary>
        /// The config widens this column to 2000 characters; this class does not check the length.
        /// </summary>
        public string FNote
        {
            get { return GetProperty<String>(FNoteProperty); }
            set { SetProperty(FNoteProperty, value); }
        }
        /// <summary>
		/// 明细备注
		/// </summary>
        [LabelAttribute("明细备注")]
        public static readonly CYVIVO.Domain.Property<string> FEntryNoteProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FEntryNote);
        /// <summary>
        /// Also widened to 2000 characters by the config.
        /// </summary>
        public string FEntryNote
        {
            get { return GetProperty<String>(FEntryNoteProperty); }
            set { SetProperty(FEntryNoteProperty, value); }
        }
        /// <summary>
		/// BOM版本
		/// </summary>
        [LabelAttribute("BOM版本")]
        public static readonly CYVIVO.Domain.Property<string> FBomIdFNumberProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FBomIdFNumber);
        public string FBomIdFNumber
        {
            get { return GetProperty<String>(FBomIdFNumberProperty); }
            set { SetProperty(FBomIdFNumberProperty, value); }
        }
        /// <summary>
        /// 生产日期
        /// </summary>
        [LabelAttribute("生产日期")]
        public static readonly CYVIVO.Domain.Property<string> FProduceDateProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FProduceDate);
        /// <summary>
        /// Production date text, parsed nowhere in this class.
        /// </summary>
        public string FProduceDate
        {
            get { return GetProperty<String>(FProduceDateProperty); }
            set { SetProperty(FProduceDateProperty, value); }
        }
        /// <summary>
		/// 有效日期
		/// </summary>
        [LabelAttribute("有效期至")]
        public static readonly CYVIVO.Domain.Property<string> FExpiryDateProperty = CYVIVO.Domain.P<ErpOtherAsnInf>.Register<string>(e => e.FExpiryDate);
        /// <summary>
        /// Both dates are strings, so nothing here keeps FProduceDate earlier than FExpiryDate.
        /// </summary>
        public string FExpiryDate
        {
            get { return GetProperty<String>(FExpiryDateProperty); }
            set { SetProperty(FExpiryDateProperty, value); }
        }
        #endregion
    }
}

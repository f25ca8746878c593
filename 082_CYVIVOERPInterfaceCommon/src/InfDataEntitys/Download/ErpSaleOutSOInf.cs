/*
 * Holds one downloaded sales delivery notice line as a single flat record of the
 * INF_ERP_SALEOUT_SO interface table. Header values such as bill number, customer and addresses
 * sit on the same row as line values such as entry id, row number, item and quantities. Every
 * field is a string, so dates, quantities and flags are kept and saved as text, and nothing here
 * parses them. Each CLR property reads and writes through its static Property<string> key.
 * ErpSaleOutSOInfConfig maps every registered key to a column and sets the length of four of them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 发货通知单下载中间表 领域类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("发货通知单下载中间表")]
    public class ErpSaleOutSOInf: DownloadBaseEntity
    { 
        #region 属性定义
        /// <summary>
        /// 获取或设置 单据编号
        /// </summary>
        public string No
        {
            // Neither accessor touches a backing field. Both pass NoProperty to the inherited
            // GetProperty and SetProperty, so the value lives wherever those calls keep it, under
            // that static key, and any validation or notification happens inside them.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// The key is built once in the static initializer from the lambda e =&gt; e.No, which ties
        /// it to the No property. Every property pair below repeats this shape, with the Label
        /// attribute placed on the static field rather than on the CLR property.
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> NoProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.No);
    
        /// <summary>
        /// 获取或设置 单据类型
        /// </summary>
        public string BillType
        {
            // Nothing in this class limits which bill type codes are accepted, so any text the
            // source sends is stored as it is.
            get { return GetProperty(BillTypeProperty); }
            set { SetProperty(BillTypeProperty, value); }
        }
        [Label("单据类型")]
        public static readonly Property<string> BillTypeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.BillType);
    
        /// <summary>
        /// 获取或设置 客户
        /// </summary>
        public string CustomerCode
        {
            // Only the customer code string is kept; neither this class nor its config declares a
            // reference or navigation to a customer record.
            get { return GetProperty(CustomerCodeProperty); }
            set { SetProperty(CustomerCodeProperty, value); }
        }
        [Label("客户")]
        public static readonly Property<string> CustomerCodeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.CustomerCode);
    
        /// <summary>
        /// 获取或设置 交货日期
        /// </summary>
        public string FDate
        {
            // Although it carries a date, FDate is a string, so text comparison follows date order
            // only when every value has the same zero-padded layout; a month written as 3 sorts
            // after one written as 11, because the character 3 is greater than 1.
            get { return GetProperty(FDateProperty); }
            set { SetProperty(FDateProperty, value); }
        }
        [Label("交货日期")]
        public static readonly Property<string> FDateProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FDate);
    
        /// <summary>
        /// 获取或设置 备注
        /// </summary>
        public string Remark
        {
            // The config gives this column a length of 4000, as it does for DetailNote, Address
            // and ETailerAddress. Every other string column keeps the length the mapping assigns
            // by default, so long text belongs in these four.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Remark);
    
        /// <summary>
        /// 获取或设置 收货仓库
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }
        [Label("收货仓库")]
        public static readonly Property<string> WarehouseCodeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.WarehouseCode);
    
        /// <summary>
        /// 获取或设置 明细内码
        /// </summary>
        public string FEntryId
        {
            // This entry id is held as text, and no uniqueness is declared on it, or on any other
            // field, in this class or its config.
            get { return GetProperty(FEntryIdProperty); }
            set { SetProperty(FEntryIdProperty, value); }
        }
        [Label("明细内码")]
        public static readonly Property<string> FEntryIdProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FEntryId);
    
        /// <summary>
        /// 获取或设置 行号
        /// </summary>
        public string Seq
        {
            // The line number is a string, so ordering by it as text puts 10 before 2, because the
            // character 1 is less than 2; numeric order needs a conversion first.
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }
        [Label("行号")]
        public static readonly Property<string> SeqProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Seq);
    
        /// <summary>
        /// 获取或设置 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ItemCode);
    
        /// <summary>
        /// 获取或设置 订货数
        /// </summary>
        public string Qty
        {
            // Both Qty (ordered) and FQty (sales) are strings, so any arithmetic needs parsing
            // first. For example, decimal.Parse throws a FormatException on an empty string and an
            // ArgumentNullException on null.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        [Label("订货数")]
        public static readonly Property<string> QtyProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Qty);
    
        /// <summary>
        /// 获取或设置 修改时间
        /// </summary>
        public string FModifyDate
        {
            // The modification time is stored as text like FDate and DeliveryDate, so the same
            // point about uniform format applies before it is compared.
            get { return GetProperty(FModifyDateProperty); }
            set { SetProperty(FModifyDateProperty, value); }
        }
        [Label("修改时间")]
        public static readonly Property<string> FModifyDateProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FModifyDate);
    
        /// <summary>
        /// 获取或设置 销售单位
        /// </summary>
        public string FUnitCode
        {
            // This unit code sits next to FQty, the sales quantity; Qty has no unit field of its
            // own in this class.
            get { return GetProperty(FUnitCodeProperty); }
            set { SetProperty(FUnitCodeProperty, value); }
        }
        [Label("销售单位")]
        public static readonly Property<string> FUnitCodeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FUnitCode);
    
        /// <summary>
        /// 获取或设置 销售数量
        /// </summary>
        public string FQty
        {
            get { return GetProperty(FQtyProperty); }
            set { SetProperty(FQtyProperty, value); }
        }
        [Label("销售数量")]
        public static readonly Property<string> FQtyProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FQty);
    
        /// <summary>
        /// 获取或设置 要货日期
        /// </summary>
        public string DeliveryDate
        {
            // DeliveryDate carries the requested-goods label while FDate carries the delivery-date
            // label, so match source fields by the labels when filling them.
            get { return GetProperty(DeliveryDateProperty); }
            set { SetProperty(DeliveryDateProperty, value); }
        }
        [Label("要货日期")]
        public static readonly Property<string> DeliveryDateProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.DeliveryDate);
    
        /// <summary>
        /// 获取或设置 明细备注
        /// </summary>
        public string DetailNote
        {
            // This is the line-level note, as opposed to the bill-level Remark, and the config
            // also gives it a length of 4000.
            get { return GetProperty(DetailNoteProperty); }
            set { SetProperty(DetailNoteProperty, value); }
        }
        [Label("明细备注")]
        public static readonly Property<string> DetailNoteProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.DetailNote);
    
        /// <summary>
        /// 获取或设置 网商名称
        /// </summary>
        public string ETailerName
        {
            // ETailerName, ETailerId and ETailerAddress are three separate strings; no code here
            // checks that they belong together.
            get { return GetProperty(ETailerNameProperty); }
            set { SetProperty(ETailerNameProperty, value); }
        }
        [Label("网商名称")]
        public static readonly Property<string> ETailerNameProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ETailerName);
    
        /// <summary>
        /// 获取或设置 网商ID
        /// </summary>
        public string ETailerId
        {
            get { return GetProperty(ETailerIdProperty); }
            set { SetProperty(ETailerIdProperty, value); }
        }
        [Label("网商ID")]
        public static readonly Property<string> ETailerIdProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ETailerId);
    
        /// <summary>
        /// 获取或设置 网商收货地址
        /// </summary>
        public string ETailerAddress
        {
            // Of the three ETailer fields, only this address gets a length of 4000 in the config.
            get { return GetProperty(ETailerAddressProperty); }
            set { SetProperty(ETailerAddressProperty, value); }
        }
        [Label("网商收货地址")]
        public static readonly Property<string> ETailerAddressProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ETailerAddress);
    
        /// <summary>
        /// 获取或设置 收货人姓名
        /// </summary>
        public string ConsigneeName
        {
            // ConsigneeName and Consignee are separate columns, and likewise ContactsNumber and
            // ConsignerPhone; nothing here copies one into the other, so each pair is filled only
            // by what the source supplies.
            get { return GetProperty(ConsigneeNameProperty); }
            set { SetProperty(ConsigneeNameProperty, value); }
        }
        [Label("收货人姓名")]
        public static readonly Property<string> ConsigneeNameProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ConsigneeName);
    
        /// <summary>
        /// 获取或设置 PI号
        /// </summary>
        public string FEvtatroPihao
        {
            get { return GetProperty(FEvtatroPihaoProperty); }
            set { SetProperty(FEvtatroPihaoProperty, value); }
        }
        [Label("PI号")]
        public static readonly Property<string> FEvtatroPihaoProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FEvtatroPihao);
    
        /// <summary>
        /// 获取或设置 联系电话
        /// </summary>
        public string Phone
        {
            get { return GetProperty(PhoneProperty); }
            set { SetProperty(PhoneProperty, value); }
        }
        [Label("联系电话")]
        public static readonly Property<string> PhoneProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Phone);
    
        /// <summary>
        /// 获取或设置 收货公司
        /// </summary>
        public string CollectCompany
        {
            // The receiving company, contact number and Address form a second set of delivery
            // contact fields, stored alongside the consignee fields.
            get { return GetProperty(CollectCompanyProperty); }
            set { SetProperty(CollectCompanyProperty, value); }
        }
        [Label("收货公司")]
        public static readonly Property<string> CollectCompanyProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.CollectCompany);
    
        /// <summary>
        /// 获取或设置 收货联系电话
        /// </summary>
        public string ContactsNumber
        {
            get { return GetProperty(ContactsNumberProperty); }
            set { SetProperty(ContactsNumberProperty, value); }
        }
        [Label("收货联系电话")]
        public static readonly Property<string> ContactsNumberProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ContactsNumber);
    
        /// <summary>
        /// 获取或设置 收货地址
        /// </summary>
        public string Address
        {
            // Address is stored as given, and the config gives it a length of 4000. It is not
            // assembled from Province, Municipality, District and RealAddress, and those parts are
            // not split out of it.
            get { return GetProperty(AddressProperty); }
            set { SetProperty(AddressProperty, value); }
        }
        [Label("收货地址")]
        public static readonly Property<string> AddressProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Address);
    
        /// <summary>
        /// 获取或设置 销售部门
        /// </summary>
        public string SalesDepartment
        {
            get { return GetProperty(SalesDepartmentProperty); }
            set { SetProperty(SalesDepartmentProperty, value); }
        }
        [Label("销售部门")]
        public static readonly Property<string> SalesDepartmentProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.SalesDepartment);
    
        /// <summary>
        /// 获取或设置 地区
        /// </summary>
        public string AssistantArea
        {
            get { return GetProperty(AssistantAreaProperty); }
            set { SetProperty(AssistantAreaProperty, value); }
        }
        [Label("地区")]
        public static readonly Property<string> AssistantAreaProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.AssistantArea);
    
        /// <summary>
        /// 获取或设置 单据状态
        /// </summary>
        public string DocumentStatus
        {
            // The status is free text, so code that filters on it must match whatever spelling the
            // source uses.
            get { return GetProperty(DocumentStatusProperty); }
            set { SetProperty(DocumentStatusProperty, value); }
        }
        [Label("单据状态")]
        public static readonly Property<string> DocumentStatusProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.DocumentStatus);
    
        /// <summary>
        /// 获取或设置 省
        /// </summary>
        public string Province
        {
            // Province, Municipality and District are independent strings, and no consistency
            // between them is checked here.
            get { return GetProperty(ProvinceProperty); }
            set { SetProperty(ProvinceProperty, value); }
        }
        [Label("省")]
        public static readonly Property<string> ProvinceProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Province);
    
        /// <summary>
        /// 获取或设置 市
        /// </summary>
        public string Municipality
        {
            get { return GetProperty(MunicipalityProperty); }
            set { SetProperty(MunicipalityProperty, value); }
        }
        [Label("市")]
        public static readonly Property<string> MunicipalityProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Municipality);
    
        /// <summary>
        /// 获取或设置 区
        /// </summary>
        public string District
        {
            get { return GetProperty(DistrictProperty); }
            set { SetProperty(DistrictProperty, value); }
        }
        [Label("区")]
        public static readonly Property<string> DistrictProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.District);
    
        /// <summary>
        /// 获取或设置 详细地址
        /// </summary>
        public string RealAddress
        {
            get { return GetProperty(RealAddressProperty); }
            set { SetProperty(RealAddressProperty, value); }
        }
        [Label("详细地址")]
        public static readonly Property<string> RealAddressProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.RealAddress);
    
        /// <summary>
        /// 获取或设置 收货人
        /// </summary>
        public string Consignee
        {
            get { return GetProperty(ConsigneeProperty); }
            set { SetProperty(ConsigneeProperty, value); }
        }
        [Label("收货人")]
        public static readonly Property<string> ConsigneeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.Consignee);
    
        /// <summary>
        /// 获取或设置 收货人联系电话
        /// </summary>
        public string ConsignerPhone
        {
            get { return GetProperty(ConsignerPhoneProperty); }
            set { SetProperty(ConsignerPhoneProperty, value); }
        }
        [Label("收货人联系电话")]
        public static readonly Property<string> ConsignerPhoneProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.ConsignerPhone);
    
        /// <summary>
        /// 获取或设置 产品类型
        /// </summary>
        public string FRowType
        {
            get { return GetProperty(FRowTypeProperty); }
            set { SetProperty(FRowTypeProperty, value); }
        }
        [Label("产品类型")]
        public static readonly Property<string> FRowTypeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FRowType);
    
        /// <summary>
        /// 获取或设置 是否赠品
        /// </summary>
        public string FIsFree
        {
            // The gift flag is a string, not a bool, so any test against it must use the exact
            // text the source sends for yes and no.
            get { return GetProperty(FIsFreeProperty); }
            set { SetProperty(FIsFreeProperty, value); }
        }
        [Label("是否赠品")]
        public static readonly Property<string> FIsFreeProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FIsFree);
    
        /// <summary>
        /// 获取或设置 行标识
        /// </summary>
        public string FRowId
        {
            // FRowId and FParentRowId are the only link between a line and its parent line. No
            // relation is declared, so building the tree means matching one row's FParentRowId
            // against another row's FRowId; an empty parent id has no matching row.
            get { return GetProperty(FRowIdProperty); }
            set { SetProperty(FRowIdProperty, value); }
        }
        [Label("行标识")]
        public static readonly Property<string> FRowIdProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FRowId);
    
        /// <summary>
        /// 获取或设置 父行标识
        /// </summary>
        public string FParentRowId
        {
            get { return GetProperty(FParentRowIdProperty); }
            set { SetProperty(FParentRowIdProperty, value); }
        }
        [Label("父行标识")]
        public static readonly Property<string> FParentRowIdProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FParentRowId);
    
        /// <summary>
        /// 获取或设置 父项产品编码
        /// </summary>
        public string FParentMatId
        {
            // The parent product code is stored beside FParentRowId but separately from it; no
            // code checks that it equals the ItemCode of the row that FParentRowId points to.
            get { return GetProperty(FParentMatIdProperty); }
            set { SetProperty(FParentMatIdProperty, value); }
        }
        [Label("父项产品编码")]
        public static readonly Property<string> FParentMatIdProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FParentMatId);
    
        /// <summary>
        /// 获取或设置 销售订单号
        /// </summary>
        [Label("销售订单号")]
        [MaxLength(2000)]
        public static readonly Property<string> SaleOrderNoProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.SaleOrderNo);
        /// <summary>
        /// Unlike the other pairs, the key field here is declared above the property and carries
        /// MaxLength(2000). Member order does not affect how the lambda binds to SaleOrderNo, so
        /// the two layouts behave the same.
        /// </summary>
        public string SaleOrderNo
        {
            get { return GetProperty(SaleOrderNoProperty); }
            set { SetProperty(SaleOrderNoProperty, value); }
        }
    
        /// <summary>
        /// 获取或设置 BOM版本ID
        /// </summary>
        public string FBomId
        {
            // FBomId and FBomIdFNumber hold the id and the number of the same BOM version as two
            // unrelated strings, and nothing keeps them in step.
            get { return GetProperty(FBomIdProperty); }
            set { SetProperty(FBomIdProperty, value); }
        }
        [Label("BOM版本ID")]
        public static readonly Property<string> FBomIdProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FBomId);
    
        /// <summary>
        /// 获取或设置 BOM版本编号
        /// </summary>
        public string FBomIdFNumber
        {
            get { return GetProperty(FBomIdFNumberProperty); }
            set { SetProperty(FBomIdFNumberProperty, value); }
        }
        [Label("BOM版本编号")]
        public static readonly Property<string> FBomIdFNumberProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FBomIdFNumber);
    
        /// <summary>
        /// 获取或设置 销售订单分录内码
        /// </summary>
        public string FSaleOrderEntryld
        {
            // Together with SaleOrderNo and FOrderSeq, this entry id points back to a sales order
            // line, but only as text; no reference to an order entity is declared.
            get { return GetProperty(FSaleOrderEntryldProperty); }
            set { SetProperty(FSaleOrderEntryldProperty, value); }
        }
        [Label("销售订单分录内码")]
        public static readonly Property<string> FSaleOrderEntryldProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FSaleOrderEntryld);
    
        /// <summary>
        /// 获取或设置 销售订单行号
        /// </summary>
        public string FOrderSeq
        {
            // The sales order line number is text, so the same point as for Seq applies: string
            // order puts 10 before 2.
            get { return GetProperty(FOrderSeqProperty); }
            set { SetProperty(FOrderSeqProperty, value); }
        }
        [Label("销售订单行号")]
        public static readonly Property<string> FOrderSeqProperty = P<ErpSaleOutSOInf>.Register<string>(e => e.FOrderSeq);
    
    
        #endregion
    	
    }
}

/*
 * Defines a portal stock view of lot on-hand rows, plus the criteria type that queries it.
 * PtLotOnhandConfig maps PtLotOnhand onto a SQL subquery that joins the lot on-hand table to the
 * customer table, which adds a storer name and an empty ASN number column. PtLotOnhandCriteria
 * holds the user's filters, ordering and paging. Its Fetch hands the whole criteria object to
 * PtLotOnhandController.GetLotOnhands, which builds the query and returns the matching PtLotOnhand
 * list.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Common.InvOrg;
using CYVIVO.EventMessages;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Portal.Common {
    /// <summary>
    /// Root entity whose rows come from the view built in PtLotOnhandConfig rather than from a
    /// table of its own; ConditionQueryType makes PtLotOnhandCriteria its query form.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PtLotOnhandCriteria))]
    [Label("VMI库存")]
    [DisplayMember("Id")]
    public class PtLotOnhand : BaseOnhand {
        /// <summary>
        /// ConfigMeta runs when the entity metadata is configured and decides where every
        /// PtLotOnhand column comes from.
        /// </summary>
        public class PtLotOnhandConfig : EntityConfig<PtLotOnhand> {
            protected override void ConfigMeta() {
                // Column and table names are read from the LotOnhand and Customer metadata instead
                // of being written as literals, so the view SQL follows however those two entities
                // are mapped.
                var lotOnhandPM = RepositoryFactory.Find<LotOnhand>().EntityMeta;
                var customerPM = RepositoryFactory.Find<CYVIVO.CSM.Customers.Customer>().EntityMeta;
                var customerCode = customerPM.Property(CYVIVO.CSM.Customers.Customer.CodeProperty).ColumnMeta.ColumnName; 
                var storerCode = lotOnhandPM.Property(LotOnhand.StorerCodeProperty).ColumnMeta.ColumnName;
                var lotOnhandInvOrgId = lotOnhandPM.Property(InvOrgIdExtension.INV_ORG_IDProperty).ColumnMeta.ColumnName;
                var customerInvOrgId = customerPM.Property(InvOrgIdExtension.INV_ORG_IDProperty).ColumnMeta.ColumnName;
                var customerIsPhantom = customerPM.Property(PhantomEntityExtension.IS_PHANTOMProperty).ColumnMeta.ColumnName;
                var customerName = customerPM.Property(CYVIVO.CSM.Customers.Customer.NameProperty).ColumnMeta.ColumnName;

                //库存按货主编码关联客户，过滤掉虚删除的客户，并取客户名称作为货主名称
                var sql = "(select t.*,NULL ASN_NO, p.{7} STORER_NAME from {0} t  INNER JOIN {1} p on p.{2} = t.{3} and p.{4} = 0 and p.{5} =t.{6})".FormatArgs(
                    lotOnhandPM.TableMeta.TableName, customerPM.TableMeta.TableName, customerInvOrgId, lotOnhandInvOrgId, customerIsPhantom, customerCode, storerCode, customerName);
                // Placeholders: {0} is the on-hand table and {1} the customer table; {2}={3}
                // matches inventory organisation; {4}=0 keeps only customers whose phantom flag is
                // 0; {5}={6} matches customer code to storer code; {7} is the customer name,
                // aliased STORER_NAME. Because this is an inner join, a stock row is dropped if no
                // such customer matches it. It appears twice if two customers in the same
                // organisation share its code.
                this.Meta.MapView(sql).MapAllProperties();

                // Turns on the phantom and inventory-organisation extensions for this entity, on
                // top of the customer-side conditions already written into the view.
                this.Meta.EnablePhantoms();
                this.Meta.EnableInvOrg();
            }
        }

        #region XProperty

        /// <summary>
        /// Comes from the stock table through t.*; the controller joins Customer.Code to it and
        /// filters on it with Contains.
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<PtLotOnhand>.Register<string>( e => e.StorerCode);
        /// <summary>
        /// Gets 或 sets 货主编码。
        /// </summary>
        public string StorerCode{
            get {
                return this.GetProperty(StorerCodeProperty);
            }
            set{
                this.SetProperty(StorerCodeProperty , value);
            }
        }

        /// <summary>
        /// Filled from the STORER_NAME alias in the view, i.e. the joined customer's name, not from
        /// the stock table.
        /// </summary>
        [Label("货主名称")]
        public static readonly Property<string> StorerNameProperty = P<PtLotOnhand>.Register<string>( e => e.StorerName);
        /// <summary>
        /// Gets 或 sets 货主名称。
        /// </summary>
        public string StorerName{
            get {
                return this.GetProperty(StorerNameProperty);
            }
            set{
                this.SetProperty(StorerNameProperty , value);
            }
        }
        /// <summary>
        /// 批次Id
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<PtLotOnhand>.RegisterRefId( e => e.LotId);
        
        /// <summary>
        /// Gets 或 sets 批次Id
        /// </summary>
        public double LotId { 
            get {
                return GetRefId(LotIdProperty);
            }
            set{
                SetRefId(LotIdProperty, value);
            }
        }

        /// <summary>
        /// Lot reference keyed by LotId; the controller eager-loads it before reading Lot.AsnNo for
        /// each row.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<PtLotOnhand>.RegisterRef<Inventory.Commom.Lot>(e => e.Lot, LotIdProperty);
        /// <summary>
        /// Gets 或 sets 批次
        /// </summary>
        public Inventory.Commom.Lot Lot {
            get { return this.GetRefEntity<Inventory.Commom.Lot>(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }

		/// <summary>
		/// The controller treats the value "LotDefault" specially and leaves AsnNo empty for such
		/// rows.
		/// </summary>
		[Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<PtLotOnhand>.Register<string>( e => e.LotCode);
        /// <summary>
        /// Gets 或 sets 批次号。
        /// </summary>
        public string LotCode{
            get {
                return this.GetProperty(LotCodeProperty);
            }
            set{
                this.SetProperty(LotCodeProperty , value);
            }
        }

		[Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<PtLotOnhand>.Register<string>( e => e.ProjectNo);
        /// <summary>
        /// Gets 或 sets 项目号。
        /// </summary>
        public string ProjectNo{
            get {
                return this.GetProperty(ProjectNoProperty);
            }
            set{
                this.SetProperty(ProjectNoProperty , value);
            }
        }

		[Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<PtLotOnhand>.Register<string>( e => e.TaskNo);
        /// <summary>
        /// Gets 或 sets 任务号。
        /// </summary>
        public string TaskNo{
            get {
                return this.GetProperty(TaskNoProperty);
            }
            set{
                this.SetProperty(TaskNoProperty , value);
            }
        }
        
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<PtLotOnhand>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Gets 规格型号
        /// </summary>
        public string ItemSpecificationModel {
            // Read-only view property resolved through the Item reference; the controller loads it
            // with LoadWithViewProperty.
            get { return this.GetProperty(ItemSpecificationModelProperty); }
        }
        
        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<PtLotOnhand>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Gets 单位
        /// </summary>
        public string ItemUnitName {
            // Reached through two references, Item and then its Unit.
            get { return this.GetProperty(ItemUnitNameProperty); }
        }
        
        /// <summary>
        /// 批属性
        /// </summary>       
        [Label("生产批次")]
        public static readonly Property<string> LotAtt04Property = P<PtLotOnhand>.RegisterView(e => e.LotAtt04, p => p.Lot.LotAtt04);        
        /// <summary>
        /// Gets 生产批次
        /// </summary>
        public string LotAtt04 {
            // Read from the referenced Lot, like the other LotAtt and lot-derived view properties
            // here.
            get { return this.GetProperty(LotAtt04Property); }
        }
        
        /// <summary>
        /// 批属性
        /// </summary>       
        [Label("收货日期")]
        public static readonly Property<DateTime?> LotAtt03Property = P<PtLotOnhand>.RegisterView(e => e.LotAtt03, p => p.Lot.LotAtt03);        
        /// <summary>
        /// Gets 收货日期
        /// </summary>
        public DateTime? LotAtt03 {
            // Nullable, so a lot without a receiving date yields null rather than a default
            // DateTime.
            get { return this.GetProperty(LotAtt03Property); }
        }
        
        /// <summary>
        /// Gets 或 sets Asn单号
        /// </summary>
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<PtLotOnhand>.Register<string>( e => e.AsnNo);
  
        /// <summary>
        /// Gets 或 sets Asn单号
        /// </summary>
        public string AsnNo {
            // The view always supplies NULL for this column; the controller overwrites it after
            // loading.
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }
        
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PtLotOnhand>.RegisterView(e => e.ItemExtPropName, p => p.Lot.ItemExtPropName);

        /// <summary>
        /// Gets 物料扩展属性
        /// </summary>
        public string ItemExtPropName {
            get { return this.GetProperty(ItemExtPropNameProperty); }
        }

        #endregion
    }

	/// <summary>
	/// Query form for PtLotOnhand; the controller ignores each string filter when it is null or
	/// empty and applies Contains matching otherwise.
	/// </summary>
	[Serializable]
    [QueryEntity()]
    [Label("批次库存查询")]
    public class PtLotOnhandCriteria : Criteria {

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<PtLotOnhandCriteria>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// Nullable id; the controller checks the Warehouse reference, not this id, before
        /// filtering on it.
        /// </summary>
        public double? WarehouseId {
            get { return this.GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<PtLotOnhandCriteria>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse {
            get { return this.GetRefEntity<CYVIVO.Warehouses.Warehouse>(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PtLotOnhandCriteria>.Register<string>(e => e.ItemCode);
        public string ItemCode {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PtLotOnhandCriteria>.Register<string>(e => e.ItemName);
        public string ItemName {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<PtLotOnhandCriteria>.Register<string>(e => e.LotCode);
        /// <summary>
        /// Gets 或 sets 批次编码
        /// </summary>
        public string LotCode {
            get {
                return this.GetProperty(LotCodeProperty);
            }
            set {
                this.SetProperty(LotCodeProperty, value);
            }
        }

        [Label("货主编码")]
        public static readonly Property<string> StorerCodeProperty = P<PtLotOnhandCriteria>.Register<string>(e => e.StorerCode);
        public string StorerCode {
            get {
                return this.GetProperty(StorerCodeProperty);
            }
            set {
                this.SetProperty(StorerCodeProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false, which makes the controller keep only rows with Qty greater than 0;
        /// true includes zero and negative quantities.
        /// </summary>
        [Label("零库存")]
        public static readonly Property<bool> IsZeroProperty = P<PtLotOnhandCriteria>.Register<bool>(e => e.IsZero);
        public bool IsZero {
            get {
                return this.GetProperty(IsZeroProperty);
            }
            set {
                this.SetProperty(IsZeroProperty, value);
            }
        }

        /// <summary>
        /// Resolves the controller from the runtime service container and passes itself along, so
        /// filters, OrderInfoList and PagingInfo all come from this object.
        /// </summary>
        protected override EntityList Fetch() {
            return AppRuntime.Service.Resolve<PtLotOnhandController>().GetLotOnhands(this);
        }
    }
}

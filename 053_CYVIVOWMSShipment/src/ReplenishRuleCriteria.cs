/*
 * Defines the query criteria for replenishment rules, plus submit handlers that keep each rule's
 * companion records in step with it. Fetch hands the whole criteria object to
 * ReplenishRuleController.GetReplenishRules. When a ReplenishRule is inserted or updated,
 * ReplenishRuleOnSubmitted takes its ReplenishSetting and ReplenishRunSetting from attached
 * extension properties. If none is attached, it uses a stored copy or builds defaults, then
 * validates both and saves them. Deleting a rule deletes both stored records.
 * ReplenishItemSubmitted stores an item's extension-property text, and ReplenishRunData is a
 * serializable carrier of per-item replenishment parameters.
 */
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Core.Enums;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using System;
using System.Linq;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Strategy;


namespace CYVIVO.WMS.Shipment
{
	#region Criteria

	/// <summary>
	/// 获取 List 的条件
	/// </summary>
    [QueryEntity]
    [Label("补货规则查询")]
	[Serializable]
	public class ReplenishRuleCriteria : CYVIVO.Domain.Criteria	
	{
		#region 属性

		/// <summary>
		/// 编码属性
		/// </summary>
		[Label("编码")]
        public static readonly CYVIVO.Domain.Property<string> CodeProperty = P<ReplenishRuleCriteria>.Register<string>(e => e.Code);
		/// <summary>
		/// 编码
		/// </summary>
		public string Code
		{
			get
			{
				return this.GetProperty<string>(CodeProperty);
			}
			set
			{
				this.SetProperty(CodeProperty, value);
			}
		}

		/// <summary>
		/// 名称属性
		/// </summary>
		[Label("名称")]
        public static readonly CYVIVO.Domain.Property<string> NameProperty = P<ReplenishRuleCriteria>.Register<string>(e => e.Name);
		/// <summary>
		/// 名称
		/// </summary>
		public string Name
		{
			get
			{
				return this.GetProperty<string>(NameProperty);
			}
			set
			{
				this.SetProperty(NameProperty, value);
			}
		}

		/// <summary>
		/// 仓库ID属性
		/// </summary>
		[Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<ReplenishRuleCriteria>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Association);
		/// <summary>
		/// 仓库ID
		/// </summary>
		public double WarehouseId
		{
			get
			{
				// GetRefId returns an untyped id that is cast to double, so this warehouse
				// criterion is not nullable like CreateById below.
				return (double)this.GetRefId(WarehouseIdProperty);
			}
			set
			{
				
  				this.SetRefId(WarehouseIdProperty, value);
			}
		}
        
		/// <summary>
		/// 仓库属性
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<ReplenishRuleCriteria>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public CYVIVO.Warehouses.Warehouse Warehouse
		{
			get
			{
				return this.GetRefEntity<CYVIVO.Warehouses.Warehouse>(WarehouseProperty);
			}
			set
			{
				this.SetRefEntity(WarehouseProperty, value);
			}
		}

		/// <summary>
		/// StateProperty
		/// </summary>
		[Label("状态")]
        public static readonly CYVIVO.Domain.Property<CriteriaState?> StateProperty = P<ReplenishRuleCriteria>.Register<CriteriaState?>(e => e.State);
		/// <summary>
		/// 状态
		/// </summary>
		public CriteriaState? State
		{
			get
			{
				return this.GetProperty<CriteriaState?>(StateProperty);
			}
			set
			{
				this.SetProperty(StateProperty, value);
			}
		}

		/// <summary>
		/// 编码属性
		/// </summary>
		[Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<ReplenishRuleCriteria>.Register<string>(e => e.ItemCode);
		/// <summary>
		/// 编码
		/// </summary>
		public string ItemCode
		{
			get
			{
				return this.GetProperty<string>(ItemCodeProperty);
			}
			set
			{
				this.SetProperty(ItemCodeProperty, value);
			}
		}


		/// <summary>
		/// 创建时间范围属性
		/// </summary>
		[Label("创建时间")]
        public static readonly CYVIVO.Domain.Property<DateRange> CreateDateProperty = P<ReplenishRuleCriteria>.Register<DateRange>(e => e.CreateDate);
		/// <summary>
		/// 创建时间范围
		/// </summary>
		public DateRange CreateDate
		{
			get
			{
				return this.GetProperty<DateRange>(CreateDateProperty);
			}
			set
			{
				this.SetProperty(CreateDateProperty, value);
			}
		}

		/// <summary>
		/// 创建人标识,指向SIE.Resources.Employees.Employees
		/// </summary>
		[Label("创建人")]
        public static readonly CYVIVO.Domain.IRefIdProperty CreateByIdProperty = P<ReplenishRuleCriteria>.RegisterRefId<double>(e => e.CreateById, ReferenceType.Association);
		/// <summary>
		/// 创建人标识,指向SIE.Resources.Employees.Employees
		/// </summary>
		public double? CreateById
		{
			get
			{
				// The creator id is read through GetRefNullableId and exposed as double?, so a
				// criteria object can leave this filter unset.
				return (double?)this.GetRefNullableId(CreateByIdProperty);
			}
			set
			{
				this.SetRefNullableId(CreateByIdProperty, value);
			}
		}
        
		/// <summary>
		/// 创建人,指向SIE.Resources.Employees.Employees
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Resources.Employees.Employee> CreateByProperty = P<ReplenishRuleCriteria>.RegisterRef<CYVIVO.Resources.Employees.Employee>(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// 创建人,指向SIE.Resources.Employees.Employees
        /// </summary>
        public CYVIVO.Resources.Employees.Employee CreateBy
		{
			get
			{
				return this.GetRefEntity<CYVIVO.Resources.Employees.Employee>(CreateByProperty);
			}
			set
			{
				this.SetRefEntity(CreateByProperty, value);
			}
		}


		#endregion

		/// <summary>
		/// 从数据库获取匹配的业务实体
		/// </summary>
		/// <returns>业务实体集合</returns>
		protected override CYVIVO.Domain.EntityList Fetch()
		{
			// 使用 ReplenishRuleController 的共有接口获取业务实体。
			var ctr = this.GetService<ReplenishRuleController>();
			// The criteria object itself is passed, so GetReplenishRules decides which of the
			// properties above narrow the result.
			return ctr.GetReplenishRules(this);
	
		}
		
		
	}
	#endregion
	#region 业务动态加载
    /// <summary>
    /// 补货规则保存后需要保存补货设置
    /// </summary>
    [System.ComponentModel.DisplayName("补货规则保存后需要保存补货设置运行设置")]
    [System.ComponentModel.Description("补货规则保存后需要保存补货设置运行设置")]
    public class ReplenishRuleOnSubmitted : OnSubmitted<ReplenishRule>
    {
        /// <summary>
        /// Runs after a ReplenishRule is submitted; insert and update share one path and delete has
        /// its own, while other actions do nothing.
        /// </summary>
        protected override void Invoke(ReplenishRule entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                var replenish = entity;
                // The setting comes first from the extension property attached to the rule in
                // memory; null means the caller attached none.
                var setting = entity.GetProperty(ReplenishSettingExt.AttacReplenishSettingProperty);
                if (setting == null)
                {
                    // With nothing attached, the setting already stored for this rule id is
                    // reused, and a default is built only when none exists either.
                    var setting1 = this.GetService<ReplenishRuleController>().GetReplenishSetting(replenish.Id);
                    if (setting1 == null)
                    {
                        var rule = this.GetService<RuleController>();
                        // Default setting: dynamic pick location, quantity based on orders,
                        // automatic replenishment order type, warehouse-to-warehouse replenishment
                        // off, plus the turnover and assign rules returned by RuleController for
                        // the arguments (null, true).
                        setting = new ReplenishSetting();
                        setting.PickLocType = PickLocType.DynamicLocation;
                        setting.ReplenishBasis = ReplenishBasis.BaseOrder;
                        setting.OrderType = OrderType.自动补货;
                        setting.TurnOverRuleId = rule.GetTurnOverRuleData(null, true).Id;
                        setting.IsAlotInvInOperation = false;
                        setting.IsEnableReplenByWarehouse = false;
                        setting.AssignRuleId = rule.GetAssignRuleData(null, true).Id;
                        setting.ReplenishRuleId = replenish.Id;
                    }
                    else
                    {
                        setting = setting1;
                    }
                    
                }
                else
                {
                    // An attached setting is re-pointed at this rule's Id, so it links to the rule
                    // just saved.
                    setting.ReplenishRuleId = replenish.Id;
                }

                // Unlike the setting, no stored run setting is looked up here, so a rule submitted
                // without one attached gets a new default run setting.
                var runSetting = ReplenishRunSettingExt.GetAttacReplenishRunSetting(entity);
                if (runSetting == null) {
                    runSetting = new ReplenishRunSetting();
                    // Defaults are a 120-minute interval and a 00:00 to 23:59 window; the
                    // 2000-01-01 date only carries the time of day.
                    runSetting.RunInterval = 120;
                    runSetting.RunningTime1 = DateTime.Parse("2000-01-01 00:00");
                    runSetting.RunningTime2 = DateTime.Parse("2000-01-01 23:59");
                }
                runSetting.ReplenishRuleId = replenish.Id;
                // Both times are moved onto today's date with their time of day kept, so a stored
                // 23:59 becomes today at 23:59.
                runSetting.RunningTime1 = DateTime.Now.Date.Add(runSetting.RunningTime1.TimeOfDay);
                runSetting.RunningTime2 = DateTime.Now.Date.Add(runSetting.RunningTime2.TimeOfDay);
                // Validation runs before either save, so a ValidationException here stops this
                // handler before it writes anything.
                Validation(entity, setting, runSetting);
                RepositoryFactory.Save(setting);
                setting.MarkSaved();
                RepositoryFactory.Save(runSetting);
                runSetting.MarkSaved();
            }
            else if (e.Action == SubmitAction.Delete)
            {
                // Each companion record is looked up by rule id, marked Deleted and saved; a
                // missing one is simply skipped.
                var setting = this.GetService<ReplenishRuleController>().GetReplenishSetting(entity.Id);
                if (setting != null)
                {
                    setting.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(setting);
                }
                var runSetting = this.GetService<ReplenishRuleController>().GetReplenishRunSetting(entity.Id);
                if (runSetting != null)
                {
                    runSetting.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(runSetting);
                }
            }

        }
        /// <summary>
        /// 补货规则、补货设置、运行设值的取值要进行校验
        /// </summary>
        /// <param name="replenish"></param>
        /// <param name="setting"></param>
        private void Validation(ReplenishRule replenish, ReplenishSetting setting , ReplenishRunSetting runSetting) {
            // A fixed pick location must be set and must be among the storage locations returned
            // for the rule's warehouse code; for example, location 7 fails if that list holds only
            // ids 3 and 5.
            if (setting.PickLocType == PickLocType.FixLocation) {
                //当拣货库位选择的值为“固定”时，固定拣货库位的值不能为空，并且要是主表仓库下的库位
                var locations = this.GetService<WarehouseController>().GetStorageLocations(replenish.Warehouse.Code, string.Empty, string.Empty, true)
                    .Select(p => p.Id).ToList();
                if (setting.StorageLocationId == null || !locations.Contains(setting.StorageLocationId.Value)) {
                    throw new ValidationException("拣货库位选择的值为“固定”时，固定拣货库位的值不能为空，并且要是主表仓库下的库位");
                }
            }
            //补货数量依据的值为“基于容量”时，拣货库位数量下限和拣货库位数量上限的值不能为空
            if (setting.ReplenishBasis == ReplenishBasis.BaseCapacity && (setting.PickLocQtyUpLimit == null ||
                setting.PickLocQtyLowLimit == null)) {
                // Capacity-based replenishment needs both the upper and the lower pick-location
                // quantity limits.
                throw new ValidationException("补货数量依据的值为“基于容量”时，拣货库位数量下限和拣货库位数量上限的值不能为空");
            }
            //当启用仓库间补货时，调拨补货仓库栏位的值不能为空，并且不能和主表仓库栏位的值一致
            if (setting.IsEnableReplenByWarehouse && (setting.WarehouseId == null ||
                setting.WarehouseId == replenish.WarehouseId)) {
                // Transfer between warehouses needs a source warehouse that differs from the
                // rule's own warehouse.
                throw new ValidationException("当启用仓库间补货时，调拨补货仓库栏位的值不能为空，并且不能和主表仓库栏位的值一致");
            }
            //拣货库位数量上限的值需要大于等于拣货库位数量下限的值
            if (setting.PickLocQtyUpLimit < setting.PickLocQtyLowLimit) {
                throw new ValidationException("拣货库位数量上限的值需要大于等于拣货库位数量下限的值");
            }
            // When PickLocQtyUpLimit is null this comparison is false and the check passes.
            if (setting.PickLocQtyUpLimit < setting.MinReplenishQty) {
                throw new ValidationException("拣货库位数量上限的值需要大于等于最小补货数量的值");
            }
            // Only the time of day is compared, so a window that crosses midnight, such as 22:00
            // to 02:00, is rejected.
            if (runSetting.RunningTime2.TimeOfDay < runSetting.RunningTime1.TimeOfDay) {
                throw new ValidationException("运行时段结束时间不能小于起始时间");
            }

        }
    }
    /// <summary>
    /// 适用物料保存后需要保存物料扩展属性
    /// </summary>
    [System.ComponentModel.DisplayName("适用物料需求保存物料扩展属性")]
    [System.ComponentModel.Description("适用物料需求物料扩展属性")]
    public class ReplenishItemSubmitted : OnSubmitted<ReplenishItem>
    {
        /// <summary>
        /// Only insert and update with a non-empty ItemExtProp store anything; the text is saved
        /// against this item's Id and ItemId under the replenishment-detail function type, and
        /// delete leaves it alone.
        /// </summary>
        protected override void Invoke(ReplenishItem entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (!String.IsNullOrEmpty(entity.ItemExtProp))
                    this.GetService<ItemExtController>().SaveOtherItemExtPropValueData(entity.Id, entity.ItemId, entity.ItemExtProp,FunctionType.补货明细);
                
            
            }
        }
    }

    #endregion

    #region 按补货策略生成调拨入库拣货任务用

    /// <summary>
    /// A plain serializable value holder with no logic. It pairs warehouse and pick-location fields
    /// that match ReplenishSetting with one ItemId and that item's extension-property text and
    /// name.
    /// </summary>
    [Serializable]
    public class ReplenishRunData
    {
        public double WarehouseId { get; set; }
        public double? FixTargetLocationId { get; set; }
        public PickLocType PickLocType { get; set; }
        public PickProcessType? PickProcessType { get; set; }
        public bool IsAlotInvInOperation { get; set; }
        public ReplenishBasis? ReplenishBasis { get; set; }
        public decimal? PickLocQtyLowLimit { get; set; }
        public decimal? PickLocQtyUpLimit { get; set; }
        public decimal MinReplenishQty { get; set; }
        public bool IsEnableReplenByWarehouse { get; set; }
        public double ItemId { get; set; }
        public double? AllotWarehouseId { get; set; }
        public OrderType AllotOrderType { get; set; }

        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
    }

    #endregion
}

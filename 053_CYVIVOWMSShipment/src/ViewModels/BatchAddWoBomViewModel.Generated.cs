/*
 * Holds the values of one row used when adding shipment detail lines in bulk: several quantities,
 * work-order and item identifiers with item descriptions, chosen rules, storage area, location,
 * lot, LPN, project and task, lot attributes, product and plan data, and creator and modifier
 * fields. Each property has a static descriptor registered through P<BatchAddWoBomViewModel>. Its
 * accessor only forwards to the base ViewModel's GetProperty/SetProperty, or to the GetRefId,
 * GetRefNullableId and GetRefEntity family for references, so the class keeps no fields of its
 * own. Each reference is split into an id property, registered with RegisterRefId and
 * ReferenceType.Dependence, and an entity property registered with RegisterRef against that id.
 * The class has no logic, validation or required call order; its attributes name
 * BatchAddWoBomViewModelCritreia as the condition query type and mark it serializable and a root
 * entity.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO;
using CYVIVO.Domain;
namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    ///  批量添加发运单明细视图类
    /// </summary>
    [CYVIVO.MetaModel.ConditionQueryType(typeof (BatchAddWoBomViewModelCritreia))]
    [Serializable]
    [Label("批量添加发运单明细")]
    [RootEntity]
    public class BatchAddWoBomViewModel : CYVIVO.Domain.ViewModel
    {
        #region ExpectQty
        /// <summary>
        /// 订货数
        ///</summary>	
		[Label("订货数")]
        public static readonly CYVIVO.Domain.Property<decimal> ExpectQtyProperty =
            P<BatchAddWoBomViewModel>.Register<decimal>(e => e.ExpectQty);
		/// <summary>
        /// 订货数
        ///</summary>
        public decimal ExpectQty
        {
            // The value is not held in a field of this class; the getter asks the base ViewModel
            // for whatever is stored under ExpectQtyProperty, the static descriptor registered
            // just above, and each plain value property in the class follows the same pattern.
            get { return GetProperty(ExpectQtyProperty);}
            // Writing goes through SetProperty with the same descriptor the getter reads, so the
            // getter and setter always address the same registered slot; changing the descriptor
            // on one side alone would split them.
            set { SetProperty(ExpectQtyProperty, value); }
        }
        #endregion
        #region LeftNeedQty
        /// <summary>
        /// 剩余需求数量
        ///</summary>	
		[Label("剩余需求数量")]
        public static readonly CYVIVO.Domain.Property<decimal> LeftNeedQtyProperty =
            P<BatchAddWoBomViewModel>.Register<decimal>(e => e.LeftNeedQty);
		/// <summary>
        /// 剩余需求数量
        ///</summary>
        public decimal LeftNeedQty
        {
            // LeftNeedQty, NeedQty and ExpectQty are three independent decimals: nothing in this
            // class computes one from another, so any relation between them is set by the code
            // that fills the row.
            get { return GetProperty(LeftNeedQtyProperty);}
            set { SetProperty(LeftNeedQtyProperty, value); }
        }
        #endregion
        #region NeedQty
        /// <summary>
        /// 需求数量
        ///</summary>	
		[Label("需求数量")]
        public static readonly CYVIVO.Domain.Property<decimal> NeedQtyProperty =
            P<BatchAddWoBomViewModel>.Register<decimal>(e => e.NeedQty);
		/// <summary>
        /// 需求数量
        ///</summary>
        public decimal NeedQty
        {
            // Like the other quantity properties this is a non-nullable decimal, so the row has no
            // way to express a missing need quantity as null.
            get { return GetProperty(NeedQtyProperty);}
            set { SetProperty(NeedQtyProperty, value); }
        }
        #endregion
        #region WoNo
        /// <summary>
        /// 工单号
        ///</summary>	
		[Label("工单号")]
        public static readonly CYVIVO.Domain.Property<string> WoNoProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.WoNo);
		/// <summary>
        /// 工单号
        ///</summary>
        public string WoNo
        {
            // WoNo is a plain string kept beside WoId, and the class does not link the two, so
            // setting one leaves the other unchanged.
            get { return GetProperty(WoNoProperty);}
            set { SetProperty(WoNoProperty, value); }
        }
        #endregion
        #region WoId
        /// <summary>
        /// 工单Id
        ///</summary>	
		[Label("工单Id")]
        public static readonly CYVIVO.Domain.Property<double> WoIdProperty =
            P<BatchAddWoBomViewModel>.Register<double>(e => e.WoId);
		/// <summary>
        /// 工单Id
        ///</summary>
        public double WoId
        {
            // WoId is typed double and registered with Register rather than RegisterRefId, so
            // unlike TurnOverRuleId it has no paired entity property through which a work order
            // could be loaded.
            get { return GetProperty(WoIdProperty);}
            set { SetProperty(WoIdProperty, value); }
        }
        #endregion
        #region ItemId
        /// <summary>
        /// 物料Id
        ///</summary>	
		[Label("物料Id")]
        public static readonly CYVIVO.Domain.Property<double> ItemIdProperty =
            P<BatchAddWoBomViewModel>.Register<double>(e => e.ItemId);
		/// <summary>
        /// 物料Id
        ///</summary>
        public double ItemId
        {
            // ItemId is likewise a plain double. ItemCode, ItemName, ItemSpec, ItemUnitName and
            // ItemType are stored as separate values on the row rather than read through a
            // reference to an item entity, so they change only when set directly.
            get { return GetProperty(ItemIdProperty);}
            set { SetProperty(ItemIdProperty, value); }
        }
        #endregion
        #region ItemCode
        /// <summary>
        /// 物料编码
        ///</summary>	
		[Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ItemCode);
		/// <summary>
        /// 物料编码
        ///</summary>
        public string ItemCode
        {
            // ItemCode has no MaxLength attribute on its descriptor, unlike AppointLpn,
            // AppointProject and AppointTaskNo.
            get { return GetProperty(ItemCodeProperty);}
            set { SetProperty(ItemCodeProperty, value); }
        }
        #endregion
        #region ItemName
        /// <summary>
        /// 物料名称
        ///</summary>	
		[Label("物料名称")]
        public static readonly CYVIVO.Domain.Property<string> ItemNameProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ItemName);
		/// <summary>
        /// 物料名称
        ///</summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty);}
            set { SetProperty(ItemNameProperty, value); }
        }
        #endregion
        #region ItemSpec
        /// <summary>
        /// 规格型号
        ///</summary>	
		[Label("规格型号")]
        public static readonly CYVIVO.Domain.Property<string> ItemSpecProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ItemSpec);
		/// <summary>
        /// 规格型号
        ///</summary>
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty);}
            set { SetProperty(ItemSpecProperty, value); }
        }
        #endregion
        #region ItemExtPropName
        /// <summary>
        /// 物料扩展属性
        ///</summary>	
		[Label("物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<string> ItemExtPropNameProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ItemExtPropName);
		/// <summary>
        /// 物料扩展属性
        ///</summary>
        public string ItemExtPropName
        {
            // ItemExtPropName and ItemExtProp carry the same label text but are two distinct
            // registered properties with separate storage, so setting one does not change the
            // other.
            get { return GetProperty(ItemExtPropNameProperty);}
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        #endregion
        #region ItemExtProp
        /// <summary>
        /// 物料扩展属性
        ///</summary>	
		[Label("物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<string> ItemExtPropProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ItemExtProp);
		/// <summary>
        /// 物料扩展属性
        ///</summary>
        public string ItemExtProp
        {
            // Stored and read exactly like ItemExtPropName, through its own descriptor
            // ItemExtPropProperty.
            get { return GetProperty(ItemExtPropProperty);}
            set { SetProperty(ItemExtPropProperty, value); }
        }
        #endregion
        #region ItemUnitName
        /// <summary>
        /// 单位
        ///</summary>	
		[Label("单位")]
        public static readonly CYVIVO.Domain.Property<string> ItemUnitNameProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ItemUnitName);
		/// <summary>
        /// 单位
        ///</summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty);}
            set { SetProperty(ItemUnitNameProperty, value); }
        }
        #endregion
        #region ItemType
        /// <summary>
        /// 基本分类
        ///</summary>	
		[Label("基本分类")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Items.ItemType> ItemTypeProperty =
            P<BatchAddWoBomViewModel>.Register<CYVIVO.Items.ItemType>(e => e.ItemType);
		/// <summary>
        /// 基本分类
        ///</summary>
        public CYVIVO.Items.ItemType ItemType
        {
            // The descriptor is registered with type CYVIVO.Items.ItemType, a type declared
            // outside this class, and the accessor passes that value through unchanged.
            get { return GetProperty(ItemTypeProperty);}
            set { SetProperty(ItemTypeProperty, value); }
        }
        #endregion
        #region IsIgnoreItemExtProp
        /// <summary>
        /// 忽略物料扩展属性
        ///</summary>	
		[Label("忽略物料扩展属性")]
        public static readonly CYVIVO.Domain.Property<bool> IsIgnoreItemExtPropProperty =
            P<BatchAddWoBomViewModel>.Register<bool>(e => e.IsIgnoreItemExtProp);
		/// <summary>
        /// 忽略物料扩展属性
        ///</summary>
        public bool IsIgnoreItemExtProp
        {
            // The flag is stored like any other property; nothing in this class reads it, so
            // whatever it changes lies in the code that consumes the row.
            get { return GetProperty(IsIgnoreItemExtPropProperty);}
            set { SetProperty(IsIgnoreItemExtPropProperty, value); }
        }
        #endregion
        #region TurnOverRuleId
        /// <summary>
        /// 周转规则
        ///</summary>	
		[Label("周转规则")]
        public static readonly CYVIVO.Domain.IRefIdProperty TurnOverRuleIdProperty =
                P<BatchAddWoBomViewModel>.RegisterRefId<double>(e => e.TurnOverRuleId, CYVIVO.Domain.ReferenceType.Dependence);
        /// <summary>
        /// 周转规则
        ///</summary>
        public double TurnOverRuleId
        {
            // TurnOverRuleId is registered with RegisterRefId and ReferenceType.Dependence, so its
            // value is stored as a reference id rather than a plain number; the getter reads it
            // with GetRefId and casts the result to double.
            get { return (double)GetRefId(TurnOverRuleIdProperty); }
            // SetRefId writes under TurnOverRuleIdProperty, the same descriptor that
            // TurnOverRuleProperty below was registered against, so this id and that entity
            // describe one reference.
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }
        #endregion
        #region TurnOverRule
        /// <summary>
        /// 周转规则
        ///</summary>	
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Inventory.Strategy.TurnOverRule> TurnOverRuleProperty =
                P<BatchAddWoBomViewModel>.RegisterRef<CYVIVO.Inventory.Strategy.TurnOverRule>(e => e.TurnOverRule, TurnOverRuleIdProperty);
        /// <summary>
        /// 周转规则
        ///</summary>
        public CYVIVO.Inventory.Strategy.TurnOverRule TurnOverRule
        {
            // TurnOverRuleProperty was registered with TurnOverRuleIdProperty passed in, pairing
            // this entity accessor with the id property above; the entity is read through
            // GetRefEntity rather than GetProperty.
            get { return GetRefEntity(TurnOverRuleProperty); }
            // The entity is written with SetRefEntity on the paired descriptor, the accessor this
            // class uses for each of its reference-entity properties.
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }
        #endregion
        #region AssignRuleId
        /// <summary>
        /// 分配规则
        ///</summary>	
		[Label("分配规则")]
        public static readonly CYVIVO.Domain.IRefIdProperty AssignRuleIdProperty =
                P<BatchAddWoBomViewModel>.RegisterRefId<double>(e => e.AssignRuleId, CYVIVO.Domain.ReferenceType.Dependence);
        /// <summary>
        /// 分配规则
        ///</summary>
        public double AssignRuleId
        {
            // AssignRuleId follows the same pattern as TurnOverRuleId: a non-nullable double
            // registered with ReferenceType.Dependence, read with GetRefId and cast to double.
            get { return (double)GetRefId(AssignRuleIdProperty); }
            // Written through SetRefId under AssignRuleIdProperty, the descriptor the AssignRule
            // entity property below is tied to.
            set { SetRefId(AssignRuleIdProperty, value); }
        }
        #endregion
        #region AssignRule
        /// <summary>
        /// 分配规则
        ///</summary>	
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Inventory.Strategy.AssignRule> AssignRuleProperty =
                P<BatchAddWoBomViewModel>.RegisterRef<CYVIVO.Inventory.Strategy.AssignRule>(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        /// 分配规则
        ///</summary>
        public CYVIVO.Inventory.Strategy.AssignRule AssignRule
        {
            // AssignRule is the entity side of the reference, bound to AssignRuleIdProperty at
            // registration, and is read with GetRefEntity.
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }
        #endregion
        #region AppointStorageAreaId
        /// <summary>
        /// 指定库区
        ///</summary>	
		[Label("指定库区")]
        public static readonly CYVIVO.Domain.IRefIdProperty AppointStorageAreaIdProperty =
                P<BatchAddWoBomViewModel>.RegisterRefId<double>(e => e.AppointStorageAreaId, CYVIVO.Domain.ReferenceType.Dependence);
        /// <summary>
        /// 指定库区
        ///</summary>
        public double? AppointStorageAreaId
        {
            // For the storage area the getter uses GetRefNullableId and casts to double?, so null
            // stands for no area id, in contrast with the two rule ids above, which are read as
            // plain doubles.
            get { return (double?)GetRefNullableId(AppointStorageAreaIdProperty); }
            // The property type is double?, so the setter accepts null and hands the value
            // unchanged to SetRefNullableId.
            set { SetRefNullableId(AppointStorageAreaIdProperty, value); }
        }
        #endregion
        #region AppointStorageArea
        /// <summary>
        /// 指定库区
        ///</summary>	
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.StorageArea> AppointStorageAreaProperty =
                P<BatchAddWoBomViewModel>.RegisterRef<CYVIVO.Warehouses.StorageArea>(e => e.AppointStorageArea, AppointStorageAreaIdProperty);
        /// <summary>
        /// 指定库区
        ///</summary>
        public CYVIVO.Warehouses.StorageArea AppointStorageArea
        {
            // AppointStorageArea is the StorageArea entity paired with
            // AppointStorageAreaIdProperty at registration.
            get { return GetRefEntity(AppointStorageAreaProperty); }
            set { SetRefEntity(AppointStorageAreaProperty, value); }
        }
        #endregion
        #region AppointStorageLocationId
        /// <summary>
        /// 指定库位
        ///</summary>	
		[Label("指定库位")]
        public static readonly CYVIVO.Domain.IRefIdProperty AppointStorageLocationIdProperty =
                P<BatchAddWoBomViewModel>.RegisterRefId<double>(e => e.AppointStorageLocationId, CYVIVO.Domain.ReferenceType.Dependence);
        /// <summary>
        /// 指定库位
        ///</summary>
        public double? AppointStorageLocationId
        {
            // The storage location id uses the same nullable pattern as the storage area id, read
            // with GetRefNullableId and written with SetRefNullableId.
            get { return (double?)GetRefNullableId(AppointStorageLocationIdProperty); }
            set { SetRefNullableId(AppointStorageLocationIdProperty, value); }
        }
        #endregion
        #region AppointStorageLocation
        /// <summary>
        /// 指定库位
        ///</summary>	
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.StorageLocation> AppointStorageLocationProperty =
                P<BatchAddWoBomViewModel>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.AppointStorageLocation, AppointStorageLocationIdProperty);
        /// <summary>
        /// 指定库位
        ///</summary>
        public CYVIVO.Warehouses.StorageLocation AppointStorageLocation
        {
            // AppointStorageLocation is the StorageLocation entity registered against
            // AppointStorageLocationIdProperty.
            get { return GetRefEntity(AppointStorageLocationProperty); }
            set { SetRefEntity(AppointStorageLocationProperty, value); }
        }
        #endregion
        #region AppointLpn
        /// <summary>
        /// 指定LPN
        ///</summary>	
		[Label("指定LPN")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> AppointLpnProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.AppointLpn);
		/// <summary>
        /// 指定LPN
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string AppointLpn
        {
            // AppointLpn is a plain string, not a reference, and its descriptor carries
            // MaxLength(80). The setter performs no length check of its own, so the 80-character
            // limit takes effect only where that attribute is read.
            get { return GetProperty(AppointLpnProperty);}
            set { SetProperty(AppointLpnProperty, value); }
        }
        #endregion
        #region AppointLotId
        /// <summary>
        /// 指定批次
        ///</summary>	
		[Label("指定批次")]
        public static readonly CYVIVO.Domain.IRefIdProperty AppointLotIdProperty =
                P<BatchAddWoBomViewModel>.RegisterRefId<double>(e => e.AppointLotId, CYVIVO.Domain.ReferenceType.Dependence);
        /// <summary>
        /// 指定批次
        ///</summary>
        public double? AppointLotId
        {
            // AppointLotId uses the nullable id accessors, so null means no lot id is set on the
            // row.
            get { return (double?)GetRefNullableId(AppointLotIdProperty); }
            set { SetRefNullableId(AppointLotIdProperty, value); }
        }
        #endregion
        #region AppointLot
        /// <summary>
        /// 指定批次
        ///</summary>	
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Inventory.Commom.Lot> AppointLotProperty =
                P<BatchAddWoBomViewModel>.RegisterRef<CYVIVO.Inventory.Commom.Lot>(e => e.AppointLot, AppointLotIdProperty);
        /// <summary>
        /// 指定批次
        ///</summary>
        public CYVIVO.Inventory.Commom.Lot AppointLot
        {
            // The lot entity is of type CYVIVO.Inventory.Commom.Lot and is bound to
            // AppointLotIdProperty at registration.
            get { return GetRefEntity(AppointLotProperty); }
            set { SetRefEntity(AppointLotProperty, value); }
        }
        #endregion
        #region AppointProject
        /// <summary>
        /// 指定项目号
        ///</summary>	
		[Label("指定项目号")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> AppointProjectProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.AppointProject);
		/// <summary>
        /// 指定项目号
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string AppointProject
        {
            // AppointProject and AppointTaskNo are plain strings carrying MaxLength(80), like
            // AppointLpn; they are free text, not references to other entities.
            get { return GetProperty(AppointProjectProperty);}
            set { SetProperty(AppointProjectProperty, value); }
        }
        #endregion
        #region AppointTaskNo
        /// <summary>
        /// 指定任务号
        ///</summary>	
		[Label("指定任务号")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> AppointTaskNoProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.AppointTaskNo);
		/// <summary>
        /// 指定任务号
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string AppointTaskNo
        {
            get { return GetProperty(AppointTaskNoProperty);}
            set { SetProperty(AppointTaskNoProperty, value); }
        }
        #endregion
        #region LotAtt01
        /// <summary>
        /// 指定生产日期
        ///</summary>	
		[Label("指定生产日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt01Property =
            P<BatchAddWoBomViewModel>.Register<DateTime?>(e => e.LotAtt01);
		/// <summary>
        /// 指定生产日期
        ///</summary>
        public DateTime? LotAtt01
        {
            // LotAtt01 through LotAtt03 are nullable DateTime values, so null means no date was
            // given for that attribute.
            get { return GetProperty(LotAtt01Property);}
            set { SetProperty(LotAtt01Property, value); }
        }
        #endregion
        #region LotAtt02
        /// <summary>
        /// 指定失效日期
        ///</summary>	
		[Label("指定失效日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt02Property =
            P<BatchAddWoBomViewModel>.Register<DateTime?>(e => e.LotAtt02);
		/// <summary>
        /// 指定失效日期
        ///</summary>
        public DateTime? LotAtt02
        {
            get { return GetProperty(LotAtt02Property);}
            set { SetProperty(LotAtt02Property, value); }
        }
        #endregion
        #region LotAtt03
        /// <summary>
        /// 指定收货日期
        ///</summary>	
		[Label("指定收货日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt03Property =
            P<BatchAddWoBomViewModel>.Register<DateTime?>(e => e.LotAtt03);
		/// <summary>
        /// 指定收货日期
        ///</summary>
        public DateTime? LotAtt03
        {
            get { return GetProperty(LotAtt03Property);}
            set { SetProperty(LotAtt03Property, value); }
        }
        #endregion
        #region LotAtt04
        /// <summary>
        /// 指定生产批次
        ///</summary>	
		[Label("指定生产批次")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> LotAtt04Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt04);
		/// <summary>
        /// 指定生产批次
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string LotAtt04
        {
            // LotAtt04 is a string whose descriptor carries MaxLength(80); the accessor itself
            // does not trim or check the value.
            get { return GetProperty(LotAtt04Property);}
            set { SetProperty(LotAtt04Property, value); }
        }
        #endregion
        #region LotAtt05
        /// <summary>
        /// 批次属性05
        ///</summary>	
		[Label("批次属性05")]
        public static readonly CYVIVO.Domain.Property<decimal?> LotAtt05Property =
            P<BatchAddWoBomViewModel>.Register<decimal?>(e => e.LotAtt05);
		/// <summary>
        /// 批次属性05
        ///</summary>
        public decimal? LotAtt05
        {
            // LotAtt05 is the only decimal? among the lot attributes. The types run DateTime? for
            // 01 to 03, string for 04 and 06 to 11, decimal? for 05 and DateTime? for 12, so a
            // caller copying attributes by number has to match each type.
            get { return GetProperty(LotAtt05Property);}
            set { SetProperty(LotAtt05Property, value); }
        }
        #endregion
        #region LotAtt06
        /// <summary>
        /// 批次属性06
        ///</summary>	
		[Label("批次属性06")]
        public static readonly CYVIVO.Domain.Property<string> LotAtt06Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt06);
		/// <summary>
        /// 批次属性06
        ///</summary>
        public string LotAtt06
        {
            // LotAtt06 has no MaxLength attribute, unlike 04 and 07 to 10, so no length limit is
            // attached to its descriptor.
            get { return GetProperty(LotAtt06Property);}
            set { SetProperty(LotAtt06Property, value); }
        }
        #endregion
        #region LotAtt07
        /// <summary>
        /// 指定批次属性07
        ///</summary>	
		[Label("指定批次属性07")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> LotAtt07Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt07);
		/// <summary>
        /// 指定批次属性07
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string LotAtt07
        {
            // LotAtt07 through LotAtt10 each carry MaxLength(80) on their descriptors.
            get { return GetProperty(LotAtt07Property);}
            set { SetProperty(LotAtt07Property, value); }
        }
        #endregion
        #region LotAtt08
        /// <summary>
        /// 指定批次属性08
        ///</summary>	
		[Label("指定批次属性08")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> LotAtt08Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt08);
		/// <summary>
        /// 指定批次属性08
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property);}
            set { SetProperty(LotAtt08Property, value); }
        }
        #endregion
        #region LotAtt09
        /// <summary>
        /// 指定批次属性09
        ///</summary>	
		[Label("指定批次属性09")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> LotAtt09Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt09);
		/// <summary>
        /// 指定批次属性09
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property);}
            set { SetProperty(LotAtt09Property, value); }
        }
        #endregion
        #region LotAtt10
        /// <summary>
        /// 指定批次属性10
        ///</summary>	
		[Label("指定批次属性10")]
		[CYVIVO.Domain.MaxLength(80)]
        public static readonly CYVIVO.Domain.Property<string> LotAtt10Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt10);
		/// <summary>
        /// 指定批次属性10
        ///</summary>
        /// <value>请注意长度不能超过80个字符</value>
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property);}
            set { SetProperty(LotAtt10Property, value); }
        }
        #endregion
        #region LotAtt11
        /// <summary>
        /// 指定批次属性11
        ///</summary>	
		[Label("指定批次属性11")]
        public static readonly CYVIVO.Domain.Property<string> LotAtt11Property =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.LotAtt11);
		/// <summary>
        /// 指定批次属性11
        ///</summary>
        public string LotAtt11
        {
            // Like LotAtt06, LotAtt11 is registered without MaxLength.
            get { return GetProperty(LotAtt11Property);}
            set { SetProperty(LotAtt11Property, value); }
        }
        #endregion
        #region LotAtt12
        /// <summary>
        /// 指定批次属性12
        ///</summary>	
		[Label("指定批次属性12")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LotAtt12Property =
            P<BatchAddWoBomViewModel>.Register<DateTime?>(e => e.LotAtt12);
		/// <summary>
        /// 指定批次属性12
        ///</summary>
        public DateTime? LotAtt12
        {
            // LotAtt12 is a nullable DateTime registered without metadata, unlike PlanBeginDate
            // and PlanEndDate.
            get { return GetProperty(LotAtt12Property);}
            set { SetProperty(LotAtt12Property, value); }
        }
        #endregion
        #region ProductCode
        /// <summary>
        /// 产品编码
        ///</summary>	
		[Label("产品编码")]
        public static readonly CYVIVO.Domain.Property<string> ProductCodeProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ProductCode);
		/// <summary>
        /// 产品编码
        ///</summary>
        public string ProductCode
        {
            // ProductCode and ProductName are plain strings held on the row; no reference to a
            // product entity is registered.
            get { return GetProperty(ProductCodeProperty);}
            set { SetProperty(ProductCodeProperty, value); }
        }
        #endregion
        #region ProductName
        /// <summary>
        /// 产品名称
        ///</summary>	
		[Label("产品名称")]
        public static readonly CYVIVO.Domain.Property<string> ProductNameProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ProductName);
		/// <summary>
        /// 产品名称
        ///</summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty);}
            set { SetProperty(ProductNameProperty, value); }
        }
        #endregion
        #region PlanQty
        /// <summary>
        /// 计划数量
        ///</summary>	
		[Label("计划数量")]
        public static readonly CYVIVO.Domain.Property<decimal> PlanQtyProperty =
            P<BatchAddWoBomViewModel>.Register<decimal>(e => e.PlanQty);
		/// <summary>
        /// 计划数量
        ///</summary>
        public decimal PlanQty
        {
            // PlanQty is a non-nullable decimal kept apart from ExpectQty, NeedQty and
            // LeftNeedQty; nothing here derives it from them.
            get { return GetProperty(PlanQtyProperty);}
            set { SetProperty(PlanQtyProperty, value); }
        }
        #endregion
        #region PlanBeginDate
        /// <summary>
        /// 计划开始时间
        ///</summary>	
		[Label("计划开始时间")]
        public static readonly CYVIVO.Domain.Property<DateTime> PlanBeginDateProperty =
            P<BatchAddWoBomViewModel>.Register<DateTime>(e => e.PlanBeginDate, new CYVIVO.Domain.PropertyMetadata<DateTime>(){DateTimePart=CYVIVO.ObjectModel.DateTimePart.Date});
		/// <summary>
        /// 计划开始时间
        ///</summary>
        public DateTime PlanBeginDate
        {
            // PlanBeginDate is registered with PropertyMetadata whose DateTimePart is Date, while
            // CreateDate and ModifyDate have no such metadata. The getter and setter do not strip
            // the time part themselves.
            get { return GetProperty(PlanBeginDateProperty);}
            set { SetProperty(PlanBeginDateProperty, value); }
        }
        #endregion
        #region PlanEndDate
        /// <summary>
        /// 计划完成时间
        ///</summary>	
		[Label("计划完成时间")]
        public static readonly CYVIVO.Domain.Property<DateTime> PlanEndDateProperty =
            P<BatchAddWoBomViewModel>.Register<DateTime>(e => e.PlanEndDate, new CYVIVO.Domain.PropertyMetadata<DateTime>(){DateTimePart=CYVIVO.ObjectModel.DateTimePart.Date});
		/// <summary>
        /// 计划完成时间
        ///</summary>
        public DateTime PlanEndDate
        {
            // PlanEndDate has the same Date metadata; nothing in this class checks it against
            // PlanBeginDate.
            get { return GetProperty(PlanEndDateProperty);}
            set { SetProperty(PlanEndDateProperty, value); }
        }
        #endregion
        #region CreateByName
        /// <summary>
        /// 创建人
        ///</summary>	
		[Label("创建人")]
        public static readonly CYVIVO.Domain.Property<string> CreateByNameProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.CreateByName);
		/// <summary>
        /// 创建人
        ///</summary>
        public string CreateByName
        {
            // CreateByName is a plain string; this class never assigns it apart from its own
            // setter.
            get { return GetProperty(CreateByNameProperty);}
            set { SetProperty(CreateByNameProperty, value); }
        }
        #endregion
        #region CreateDate
        /// <summary>
        /// 创建时间
        ///</summary>	
		[Label("创建时间")]
        public static readonly CYVIVO.Domain.Property<DateTime> CreateDateProperty =
            P<BatchAddWoBomViewModel>.Register<DateTime>(e => e.CreateDate);
		/// <summary>
        /// 创建时间
        ///</summary>
        public DateTime CreateDate
        {
            // CreateDate is a non-nullable DateTime registered without DateTimePart metadata.
            get { return GetProperty(CreateDateProperty);}
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion
        #region ModifyName
        /// <summary>
        /// 修改人
        ///</summary>	
		[Label("修改人")]
        public static readonly CYVIVO.Domain.Property<string> ModifyNameProperty =
            P<BatchAddWoBomViewModel>.Register<string>(e => e.ModifyName);
		/// <summary>
        /// 修改人
        ///</summary>
        public string ModifyName
        {
            // ModifyName is stored like CreateByName, with no length attribute.
            get { return GetProperty(ModifyNameProperty);}
            set { SetProperty(ModifyNameProperty, value); }
        }
        #endregion
        #region ModifyDate
        /// <summary>
        /// 修改时间
        ///</summary>	
		[Label("修改时间")]
        public static readonly CYVIVO.Domain.Property<DateTime> ModifyDateProperty =
            P<BatchAddWoBomViewModel>.Register<DateTime>(e => e.ModifyDate);
		/// <summary>
        /// 修改时间
        ///</summary>
        public DateTime ModifyDate
        {
            // Like the other creator and modifier fields, nothing in this class assigns
            // ModifyDate, so it holds whatever value its setter receives.
            get { return GetProperty(ModifyDateProperty);}
            set { SetProperty(ModifyDateProperty, value); }
        }
        #endregion
    }
}

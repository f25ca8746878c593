/*
 * Defines one line of an equipment use record. Each line holds the equipment account it concerns,
 * the department and employee the equipment goes to, and ERP key and number strings. EquipUseId is
 * registered as a Parent reference, which makes each line a child of an EquipUse, and the
 * ChildEntity attribute marks it the same way. Writable properties pair an id with a reference
 * entity. The many read-only view properties come from RegisterView and read values along
 * reference chains: through the equipment account and its supplier, departments and user, through
 * the target department, and through the parent record. EquipUseDetailConfig maps the entity to
 * table EMS_EQ_USE_DET.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Core.Enums;
using CYVIVO.Equipments.Enums;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.EquipUses
{
    /// <summary>
    /// ChildEntity together with the Parent reference below marks this as a line owned by an
    /// EquipUse, not a standalone record.
    /// </summary>
    [Serializable]
    [Label("设备台账")]
    [ChildEntity]
    public class EquipUseDetail : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent ties the line to its owning EquipUse. The getter casts to
        /// non-nullable double, unlike the target ids further down.
        /// </summary>
        [Label("设备使用管理")]
        public static readonly IRefIdProperty EquipUseIdProperty = P<EquipUseDetail>.RegisterRefId<double>(e => e.EquipUseId, ReferenceType.Parent);
        public double EquipUseId
        {
            get
            {
                return (double)GetRefId(EquipUseIdProperty);
            }
            set
            {
                SetRefId(EquipUseIdProperty, value);
            }
        }
        /// <summary>
        /// The parent entity is registered against EquipUseIdProperty; the view properties near the
        /// end read State, Type and department ids through it.
        /// </summary>
        public static readonly RefEntityProperty<EquipUse> EquipUseProperty = P<EquipUseDetail>.RegisterRef(e => e.EquipUse, EquipUseIdProperty);
        public EquipUse EquipUse
        {
            get { return GetRefEntity(EquipUseProperty); }
            set { SetRefEntity(EquipUseProperty, value); }
        }
        /// <summary>
        /// The equipment account id is non-nullable like the parent id. Most view properties below
        /// walk from this reference.
        /// </summary>
        [Label("设备编码")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipUseDetail>.RegisterRefId<double>(e => e.EquipAccountId);
        public double EquipAccountId
        {
            get
            {
                return (double)GetRefId(EquipAccountIdProperty);
            }
            set
            {
                SetRefId(EquipAccountIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipUseDetail>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }
        /// <summary>
        /// The target department is nullable and is set per line, so each line can name its own
        /// destination.
        /// </summary>
        [Label("目标使用部门")]
        public static readonly IRefIdProperty ToDepartmentIdProperty = P<EquipUseDetail>.RegisterRefId<double>(e => e.ToDepartmentId);
        public double? ToDepartmentId
        {
            get
            {
                return (double?)GetRefNullableId(ToDepartmentIdProperty);
            }
            set
            {
                SetRefNullableId(ToDepartmentIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Enterprise> ToDepartmentProperty = P<EquipUseDetail>.RegisterRef(e => e.ToDepartment, ToDepartmentIdProperty);
        public Enterprise ToDepartment
        {
            get { return GetRefEntity(ToDepartmentProperty); }
            set { SetRefEntity(ToDepartmentProperty, value); }
        }
        /// <summary>
        /// The target employee is nullable like the target department, and the two are set
        /// separately.
        /// </summary>
        [Label("目标使用人")]
        public static readonly IRefIdProperty ToUserIdProperty = P<EquipUseDetail>.RegisterRefId<double>(e => e.ToUserId);
        public double? ToUserId
        {
            get
            {
                return (double?)GetRefNullableId(ToUserIdProperty);
            }
            set
            {
                SetRefNullableId(ToUserIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Employee> ToUserProperty = P<EquipUseDetail>.RegisterRef(e => e.ToUser, ToUserIdProperty);
        public Employee ToUser
        {
            get { return GetRefEntity(ToUserProperty); }
            set { SetRefEntity(ToUserProperty, value); }
        }
        /// <summary>
        /// A plain string that this entity stores without any check or lookup.
        /// </summary>
        [Label("ERP主键")]
        public static readonly Property<string> ErpKeyProperty = P<EquipUseDetail>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get
            {
                return GetProperty(ErpKeyProperty);
            }
            set
            {
                SetProperty(ErpKeyProperty, value);
            }
        }
        /// <summary>
        /// Another plain string stored alongside ErpKey.
        /// </summary>
        [Label("ERP单号")]
        public static readonly Property<string> ErpNoProperty = P<EquipUseDetail>.Register(e => e.ErpNo);
        public string ErpNo
        {
            get
            {
                return GetProperty(ErpNoProperty);
            }
            set
            {
                SetProperty(ErpNoProperty, value);
            }
        }

        /// <summary>
        /// RegisterView takes a second lambda giving the source path, here p.EquipAccount.Code. The
        /// property has only a getter, so its value comes from the referenced account, not from a
        /// value set on this line.
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipCodeProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipCode, p => p.EquipAccount.Code);
        public string EquipCode
        {
            get
            {
                return GetProperty(EquipCodeProperty);
            }
        }
        
        [Label("设备名称")]
        public static readonly Property<string> EquipNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipName, p => p.EquipAccount.Name);
        public string EquipName
        {
            get
            {
                return GetProperty(EquipNameProperty);
            }
        }
        
        /// <summary>
        /// The account's State is viewed with its own AccountState type, which is separate from
        /// EquipUseState further down.
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<AccountState> EquipStateProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipState, p => p.EquipAccount.State);
        public AccountState EquipState
        {
            get
            {
                return GetProperty(EquipStateProperty);
            }
        }
        
        /// <summary>
        /// Reads two hops away: first the equipment account, then that account's Supplier.
        /// </summary>
        [Label("设备供应商编码")]
        public static readonly Property<string> EquipSupplierCodeProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipSupplierCode, p => p.EquipAccount.Supplier.Code);
        public string EquipSupplierCode
        {
            get
            {
                return GetProperty(EquipSupplierCodeProperty);
            }
        }
        
        /// <summary>
        /// The asset code is read from the account's FixedAssetCode under a different property
        /// name.
        /// </summary>
        [Label("资产编码")]
        public static readonly Property<string> AssetCodeProperty =
         P<EquipUseDetail>.RegisterView(e => e.AssetCode, p => p.EquipAccount.FixedAssetCode);
        public string AssetCode
        {
            get
            {
                return GetProperty(AssetCodeProperty);
            }
        }
        
        /// <summary>
        /// The managing department, using department and user views read the account's current
        /// placement. The ToDepartment and ToUser views below read this line's target instead.
        /// </summary>
        [Label("管理部门")]
        public static readonly Property<string> ManageDepartmentNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.ManageDepartmentName, p => p.EquipAccount.ManageDepartment.Name);
        public string ManageDepartmentName
        {
            get
            {
                return GetProperty(ManageDepartmentNameProperty);
            }
        }
        
        /// <summary>
        /// The using department name comes from the account's UseDepartment, not from the parent
        /// record's UseDepartmentId viewed at the end.
        /// </summary>
        [Label("使用部门")]
        public static readonly Property<string> UseDepartmentNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.UseDepartmentName, p => p.EquipAccount.UseDepartment.Name);
        public string UseDepartmentName
        {
            get
            {
                return GetProperty(UseDepartmentNameProperty);
            }
        }
        
        /// <summary>
        /// The user name comes from the account's User, the counterpart of the ToUser target on
        /// this line.
        /// </summary>
        [Label("使用人")]
        public static readonly Property<string> UserNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.UserName, p => p.EquipAccount.User.Name);
        public string UserName
        {
            get
            {
                return GetProperty(UserNameProperty);
            }
        }
        
        /// <summary>
        /// Walks from this line's own ToDepartment reference rather than from the equipment
        /// account.
        /// </summary>
        [Label("目标使用部门编码")]
        public static readonly Property<string> ToDepartmentCodeProperty =
         P<EquipUseDetail>.RegisterView(e => e.ToDepartmentCode, p => p.ToDepartment.Code);
        public string ToDepartmentCode
        {
            get
            {
                return GetProperty(ToDepartmentCodeProperty);
            }
        }
        
        [Label("目标使用部门")]
        public static readonly Property<string> ToDepartmentNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.ToDepartmentName, p => p.ToDepartment.Name);
        public string ToDepartmentName
        {
            get
            {
                return GetProperty(ToDepartmentNameProperty);
            }
        }
        
        /// <summary>
        /// Two hops away: the target department, then its CostCenter, then the cost center's Name.
        /// </summary>
        [Label("成本中心")]
        public static readonly Property<string> CostCenterNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.CostCenterName, p => p.ToDepartment.CostCenter.Name);
        public string CostCenterName
        {
            get
            {
                return GetProperty(CostCenterNameProperty);
            }
        }
        
        /// <summary>
        /// Reads the target employee's Name through the nullable ToUser reference.
        /// </summary>
        [Label("目标使用人")]
        public static readonly Property<string> ToUserNameProperty =
         P<EquipUseDetail>.RegisterView(e => e.ToUserName, p => p.ToUser.Name);
        public string ToUserName
        {
            get
            {
                return GetProperty(ToUserNameProperty);
            }
        }
        
        /// <summary>
        /// Reads the parent EquipUse's State. It is typed non-nullable here, while the criteria's
        /// State filter is nullable.
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<EquipUseState> EquipUseStateProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipUseState, p => p.EquipUse.State);
        public EquipUseState EquipUseState
        {
            get
            {
                return GetProperty(EquipUseStateProperty);
            }
        }
        
        /// <summary>
        /// Written fully qualified because the property shares its simple name with the enum it
        /// returns.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<CYVIVO.Equipments.Enums.EquipUseType> EquipUseTypeProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipUseType, p => p.EquipUse.Type);
        public CYVIVO.Equipments.Enums.EquipUseType EquipUseType
        {
            get
            {
                return GetProperty(EquipUseTypeProperty);
            }
        }
        
        /// <summary>
        /// Exposes the parent record's managing department id as double?, so the value can be read
        /// while the parent id is empty.
        /// </summary>
        [Label("主表管理部门ID")]
        public static readonly Property<double?> EquipUseManageDepartmentIdProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipUseManageDepartmentId, p => p.EquipUse.ManageDepartmentId);
        public double? EquipUseManageDepartmentId
        {
            get
            {
                return GetProperty(EquipUseManageDepartmentIdProperty);
            }
        }
        
        /// <summary>
        /// Exposes the parent record's using department id, typed double? like the managing
        /// department view above.
        /// </summary>
        [Label("主表使用部门ID")]
        public static readonly Property<double?> EquipUseUseDepartmentIdProperty =
         P<EquipUseDetail>.RegisterView(e => e.EquipUseUseDepartmentId, p => p.EquipUse.UseDepartmentId);
        public double? EquipUseUseDepartmentId
        {
            get
            {
                return GetProperty(EquipUseUseDepartmentIdProperty);
            }
        }
    }

    /// <summary>
    /// Entity configuration for EquipUseDetail. It is internal, so only this assembly can reference
    /// it.
    /// </summary>
    internal class EquipUseDetailConfig : EntityConfig<EquipUseDetail>
    {
        protected override void ConfigMeta()
        {
            // MapTable returns the meta so that MapAllProperties can chain on it and map every
            // registered property to a column of EMS_EQ_USE_DET.
            base.Meta.MapTable("EMS_EQ_USE_DET").MapAllProperties();
            // Turns on the framework's phantom option for this entity's metadata.
            base.Meta.EnablePhantoms();
        }
    }
}

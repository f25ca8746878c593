/*
 * Defines the equipment rows that belong to a fixed-asset application, and their table mapping and
 * validation. Each row holds the ids of an equipment account and of its parent FixedAssetsApply,
 * plus a quantity and a residual value. Workshop, factory, equipment name, equipment state and
 * application state are read-only view properties pulled through those two references. The config
 * class maps every registered property to EMS_Apply_DTL, requires the equipment reference, and
 * rejects a second row with the same equipment in the same application.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.FixedAssetsApplys
{
    [Serializable, ChildEntity, Label("设备清单")]
    public class EquipApplyDetail : DataEntity
    {
        /// <summary>
        /// 设备
        /// </summary>
        [Required, Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipApplyDetail>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);

		/// <summary>
		/// The stored reference id is cast to double, so the key type has to match what GetRefId
		/// returns for this property.
		/// </summary>
		public double EquipAccountId
		{
			get { return (double)GetRefId(EquipAccountIdProperty); }
			set { SetRefId(EquipAccountIdProperty, value); }
		}

		/// <summary>
		/// Registered against EquipAccountIdProperty, so the loaded EquipAccount and the id
		/// describe the same link.
		/// </summary>
		public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipApplyDetail>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        public EquipAccount EquipAccount
        {
			get { return GetRefEntity(EquipAccountProperty); }
			set { SetRefEntity(EquipAccountProperty, value); }
		}

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal?> SumValueProperty = P<EquipApplyDetail>.Register(e => e.SumValue);

        /// <summary>
        /// Nullable; a row saved without a quantity keeps null rather than 0.
        /// </summary>
        public decimal? SumValue
        {
            get { return GetProperty(SumValueProperty); }
            set { SetProperty(SumValueProperty, value); }
        }

        /// <summary>
        /// 资产残值(RMB)
        /// </summary>
        [Label("资产残值(RMB)")]
        public static readonly Property<decimal?> RmbValueProperty = P<EquipApplyDetail>.Register(e => e.RmbValue);

        public decimal? RmbValue
        {
            get { return GetProperty(RmbValueProperty); }
            set { SetProperty(RmbValueProperty, value); }
        }

        /// <summary>
        /// 所属车间
        /// </summary>
        [Label("所属车间")]
        public static readonly Property<string> WorkShopNameProperty = P<EquipApplyDetail>.RegisterView(e => e.WorkShopName, p => p.EquipAccount.WorkShop.Name);

        public string WorkShopName
        {
            get { return GetProperty(WorkShopNameProperty); }
        }

        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public static readonly Property<string> FactoryNameProperty = P<EquipApplyDetail>.RegisterView(e => e.FactoryName, p => p.EquipAccount.Factory.Name);

        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<string> StateProperty = P<EquipApplyDetail>.RegisterView(e => e.State, p => p.EquipApply.State);

        /// <summary>
        /// Taken from the parent application's State, so every row of one application shows the
        /// same value.
        /// </summary>
        public string State
        {
            get { return GetProperty(StateProperty); }
        }

        [Label("设备状态")]
        public static readonly Property<AccountState> EquipStateProperty = P<EquipApplyDetail>.RegisterView(e => e.EquipState, p => p.EquipAccount.State);

        /// <summary>
        /// Typed as AccountState, the equipment account's own state, not a string like State above.
        /// </summary>
        public AccountState EquipState
        {
            get { return GetProperty(EquipStateProperty); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<EquipApplyDetail>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);

        public string EquipAccountName
        {
            get { return GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// 固定资产申请
        /// </summary>
        [Label("固定资产申请")]
        public static readonly IRefIdProperty EquipApplyIdProperty = P<EquipApplyDetail>.RegisterRefId(e => e.EquipApplyId, ReferenceType.Parent);

		/// <summary>
		/// ReferenceType.Parent marks this id as the link to the owning application, which makes
		/// the row a child of it.
		/// </summary>
		public double EquipApplyId
		{
			get { return (double)GetRefId(EquipApplyIdProperty); }
			set { SetRefId(EquipApplyIdProperty, value); }
		}

		/// <summary>
		/// Although named EquipChangeProperty, this field backs EquipApply and is keyed by
		/// EquipApplyIdProperty.
		/// </summary>
		public static readonly RefEntityProperty<FixedAssetsApply> EquipChangeProperty = P<EquipApplyDetail>.RegisterRef(e => e.EquipApply, EquipApplyIdProperty);

        public FixedAssetsApply EquipApply
        {
			get { return GetRefEntity(EquipChangeProperty); }
			set { SetRefEntity(EquipChangeProperty, value); }
		}

    }

    internal class EquipApplyDetailListConfig : EntityConfig<EquipApplyDetail>
    {
        protected override void ConfigMeta()
        {
			// MapAllProperties maps every registered property of the entity onto the EMS_Apply_DTL
			// table.
			Meta.MapTable("EMS_Apply_DTL").MapAllProperties();
			Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
			base.AddValidations(rules);
            // Requires the loaded EquipAccount reference as well, on top of the [Required]
            // attribute on its id property.
            rules.Add(EquipApplyDetail.EquipAccountProperty, new RequiredRule());

            // Uniqueness is checked on the pair of ids. For example, two rows with equipment 5
            // under application 12 fail with the message below, while equipment 5 under
            // applications 12 and 13 passes.
            rules.AddRule(new NotDuplicateRule()
			{
				Properties = { EquipApplyDetail.EquipAccountIdProperty ,EquipApplyDetail.EquipApplyIdProperty },
				MessageBuilder = e => "申请设备不能重复添加".L10N(),
			});
			
			base.AddValidations(rules);
		}
    }
}

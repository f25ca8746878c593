/*
 * Links one equipment ledger record to one fixture ledger record, and exposes codes and states
 * read through those links. Each link is stored as a numeric reference-id property. A matching
 * entity property is registered against that id property, so code can use either the id or the
 * loaded entity. The read-only view properties follow those references to the equipment or fixture
 * record. The config class maps the entity to a table and turns on the framework's phantom
 * support.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Fixtures.Fixtures.Accounts;
using CYVIVO.Core.Enums;
using CYVIVO.Core.FixtureAccounts;
using CYVIVO.Fixtures;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Equipments.EquipAccounts
{
    /// <summary>
    /// EquipFixture<br />
    /// 设备台账在用工治具
    /// </summary>
    [Serializable]
    [CYVIVO.ObjectModel.Label("设备台账在用工治具")]
    [RootEntity]
    public class EquipFixture : DataEntity
    {
        #region 方法

            #region  构造器 

        public EquipFixture()
        {}

            #endregion
        #endregion // 方法
        #region 属性

        #region EquipAccountId

        /// <summary>
        /// 设备
        /// </summary>
        [CYVIVO.ObjectModel.Label("设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipFixture>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Strong);

        /// <summary>
        /// 设备Id
        /// </summary>
        public double EquipAccountId
        {
            // The stored reference id is cast to double, the type used for ids across these
            // ledgers.
            get { return (Double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        #endregion

        #region EquipAccount

        /// <summary>
        /// 设备，代理
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipFixture>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 设备，代理
        /// </summary>
        public EquipAccount EquipAccount
        {
            // The entity property was registered with EquipAccountIdProperty, so this getter and
            // EquipAccountId describe the same equipment link.
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, (EquipAccount)value); }
        }

        #endregion

        #region FixtureAccountId

        /// <summary>
        /// 工治具台账
        /// </summary>
        [CYVIVO.ObjectModel.Label("工治具台账")]
        public static readonly IRefIdProperty FixtureAccountIdProperty = P<EquipFixture>.RegisterRefId(e => e.FixtureAccountId, ReferenceType.Weak);

        /// <summary>
        /// 工治具台账Id
        /// </summary>
        public double FixtureAccountId
        {
            get { return (Double)GetRefId(FixtureAccountIdProperty); }
            set { SetRefId(FixtureAccountIdProperty, value); }
        }

        #endregion

        #region FixtureAccount

        /// <summary>
        /// 工治具台账，代理
        /// </summary>
        public static readonly RefEntityProperty<FixtureAccount> FixtureAccountProperty = P<EquipFixture>.RegisterRef(e => e.FixtureAccount, FixtureAccountIdProperty);

        /// <summary>
        /// 工治具台账，代理
        /// </summary>
        public FixtureAccount FixtureAccount
        {
            // Bound to FixtureAccountIdProperty the same way EquipAccount is bound to its id
            // property.
            get { return GetRefEntity(FixtureAccountProperty); }
            set { SetRefEntity(FixtureAccountProperty, (FixtureAccount)value); }
        }

        #endregion

        #region EquipAccountCode

        /// <summary>
        /// 设备编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<EquipFixture>.RegisterView(e => e.EquipAccountCode, e => e.EquipAccount.Code);

        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode
        {
            // Read-only: the value comes from the view path EquipAccount.Code, so it can only
            // change by pointing the equipment reference at a different record.
            get { return GetProperty(EquipAccountCodeProperty);  }
        }

        #endregion

        #region FixtureAccountCode

        /// <summary>
        /// 工治具Id
        /// </summary>
        [CYVIVO.ObjectModel.Label("工治具Id")]
        public static readonly Property<string> FixtureAccountCodeProperty = P<EquipFixture>.RegisterView(e => e.FixtureAccountCode, e => e.FixtureAccount.Code);

        /// <summary>
        /// 工治具Id
        /// </summary>
        public string FixtureAccountCode
        {
            // Despite its label, this returns the fixture ledger's Code string rather than its
            // numeric FixtureAccountId.
            get { return GetProperty(FixtureAccountCodeProperty);  }
        }

        #endregion

        #region EncodeCode

        /// <summary>
        /// 工治具编码
        /// </summary>
        [CYVIVO.ObjectModel.Label("工治具编码")]
        public static readonly Property<string> EncodeCodeProperty = P<EquipFixture>.RegisterView(e => e.EncodeCode, e => e.FixtureAccount.FixtureEncode.Code);

        /// <summary>
        /// 工治具编码
        /// </summary>
        public string EncodeCode
        {
            // The view path crosses two references, FixtureAccount and then its FixtureEncode, and
            // returns the encode record's Code.
            get { return GetProperty(EncodeCodeProperty);  }
        }

        #endregion

        #region AccountState

        /// <summary>
        /// 状态
        /// </summary>
        [CYVIVO.ObjectModel.Label("状态")]
        public static readonly Property<FixtureAccountState> AccountStateProperty = P<EquipFixture>.RegisterView(e => e.AccountState, p=>p.FixtureAccount.AccountState);

        /// <summary>
        /// 状态
        /// </summary>
        public FixtureAccountState AccountState
        {
            // Shows the referenced fixture ledger's AccountState; there is no setter, so the state
            // is changed on the fixture record itself.
            get { return GetProperty(AccountStateProperty);  }
        }

        #endregion

        #region UseState

        /// <summary>
        /// 工治具使用状态
        /// </summary>
        [CYVIVO.ObjectModel.Label("工治具使用状态")]
        public static readonly Property<UseState> UseStateProperty = P<EquipFixture>.RegisterView(e => e.UseState, p => p.FixtureAccount.UseState);

        /// <summary>
        /// 工治具使用状态
        /// </summary>
        public UseState UseState
        {
            // Shows the referenced fixture ledger's UseState; like the other view properties here,
            // it has no setter.
            get { return GetProperty(UseStateProperty);  }
        }

        #endregion

        #endregion // 属性
   }
}

namespace CYVIVO.Equipments.EquipAccounts
{
    internal class EquipFixtureConfig : CYVIVO.MetaModel.EntityConfig<EquipFixture>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties of EquipFixture to columns of the
            // EMS_EQUIP_FIXT table rather than listing each one.
            Meta.MapTable("EMS_EQUIP_FIXT").MapAllProperties();
Meta.EnablePhantoms();
        }
    }
}

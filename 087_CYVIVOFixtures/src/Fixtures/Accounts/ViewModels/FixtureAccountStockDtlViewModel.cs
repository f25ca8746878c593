/*
 * Defines a serializable view model for one stock detail line of a fixture account. It holds the
 * account ID, quantity, account and quality state, online machine number, and the warehouse and
 * storage location codes and names. Each value is declared as a static registered property plus a
 * CLR wrapper. The wrappers store nothing themselves; they read and write through GetProperty and
 * SetProperty with the registered descriptor, so the framework's property store holds the values.
 * Nothing in this type fills these values; whoever builds the detail list sets them.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Transactions;

namespace CYVIVO.Fixtures.Fixtures.Accounts.ViewModels
{
    #region 实体领域对象
    /// <summary>
    /// 工治具账户维度库存明细
    /// </summary>
    [Serializable]
    [RootEntity]
    public class FixtureAccountStockDtlViewModel : ViewModel
    {
        #region 工治具ID

        /// <summary>
        /// FixtureAccountCodeProperty
        /// </summary>
        [Label("工治具ID")]
        public static readonly CYVIVO.Domain.Property<string> FixtureAccountCodeProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.FixtureAccountCode);

        /// <summary>
        /// 工治具ID
        /// </summary>
        public string FixtureAccountCode
        {
            // Reads and writes through FixtureAccountCodeProperty. A new property needs both a
            // static Register call and a wrapper like this one that points at the same descriptor.
            get { return GetProperty(FixtureAccountCodeProperty); }
            set { SetProperty(FixtureAccountCodeProperty, value); }
        }

        #endregion

        #region 数量

        /// <summary>
        /// QtyProperty
        /// </summary>
        [Label("数量")]
        public static readonly CYVIVO.Domain.Property<decimal> QtyProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.Qty);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Qty is decimal here, while the account stock summary view model holds its quantities
            // as int.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        #endregion

        #region 状态

        /// <summary>
        /// AccountStateProperty
        /// </summary>
        [Label("状态")]
        public static readonly CYVIVO.Domain.Property<FixtureAccountState?> AccountStateProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.AccountState);

        /// <summary>
        /// 状态
        /// </summary>
        public FixtureAccountState? AccountState
        {
            // AccountState is nullable, so it can hold null instead of one of the enum values.
            get { return GetProperty(AccountStateProperty); }
            set { SetProperty(AccountStateProperty, value); }
        }

        #endregion

        #region 质量状态

        /// <summary>
        /// 强类型 QualityStateProperty
        /// </summary>
        [Label("质量状态")]
        public static readonly CYVIVO.Domain.Property<FixtureQualityState?> QualityStateProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.QualityState);

        /// <summary>
        /// 质量状态
        /// </summary>
        public FixtureQualityState? QualityState
        {
            // Nullable like AccountState, so a detail line can carry no quality state at all.
            get { return GetProperty(QualityStateProperty); }
            set { SetProperty(QualityStateProperty, value); }
        }

        #endregion

        #region 在线机台号

        /// <summary>
        /// MachineCodeProperty
        /// </summary>
        [Label("在线机台号")]
        public static readonly CYVIVO.Domain.Property<string> MachineCodeProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.MachineCode);

        /// <summary>
        /// 在线机台号
        /// </summary>
        public string MachineCode
        {
            // Stored as given; this type does no lookup or check on the machine code.
            get { return GetProperty(MachineCodeProperty); }
            set { SetProperty(MachineCodeProperty, value); }
        }

        #endregion

        #region 仓库编码

        /// <summary>
        /// WhCodeProperty
        /// </summary>
        [Label("仓库编码")]
        public static readonly CYVIVO.Domain.Property<string> WhCodeProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.WhCode);

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WhCode
        {
            // Warehouse code and name are separate properties, so they are set independently and
            // nothing here keeps them consistent.
            get { return GetProperty(WhCodeProperty); }
            set { SetProperty(WhCodeProperty, value); }
        }

        #endregion

        #region 仓库名称

        /// <summary>
        /// WhNameProperty
        /// </summary>
        [Label("仓库名称")]
        public static readonly CYVIVO.Domain.Property<string> WhNameProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.WhName);

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string WhName
        {
            get { return GetProperty(WhNameProperty); }
            set { SetProperty(WhNameProperty, value); }
        }

        #endregion

        #region 库位编码

        /// <summary>
        /// 强类型 LocCodeProperty
        /// </summary>
        [Label("库位编码")]
        public static readonly CYVIVO.Domain.Property<string> LocCodeProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.LocCode);

        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode
        {
            // Location code and name follow the same split as the warehouse pair.
            get { return GetProperty(LocCodeProperty); }
            set { SetProperty(LocCodeProperty, value); }
        }

        #endregion

        #region 库位名称

        /// <summary>
        /// LocNameProperty
        /// </summary>
        [Label("库位名称")]
        public static readonly CYVIVO.Domain.Property<string> LocNameProperty = P<FixtureAccountStockDtlViewModel>.Register(e => e.LocName);

        /// <summary>
        /// 库位名称
        /// </summary>
        public string LocName
        {
            // Last wrapper; every property in this type follows the same Register-plus-wrapper
            // pattern.
            get { return GetProperty(LocNameProperty); }
            set { SetProperty(LocNameProperty, value); }
        }

        #endregion
    }



    #endregion
}

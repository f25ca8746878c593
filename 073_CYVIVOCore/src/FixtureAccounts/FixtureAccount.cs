/*
 * Describes a fixture account record as a framework entity: each value is declared as a static
 * registered property and read or written through GetProperty/SetProperty, not through a backing
 * field. The record links to one FixtureEncode through a double id and a reference property built
 * on that id. It also exposes that encode's Code as a read-only view value and owns a list of
 * FixtureAccountStock rows. FixtureAccountConfig maps the record to its table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Fixtures;
using CYVIVO.Fixtures.Fixtures.Accounts;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using RequiredAttribute = CYVIVO.Domain.RequiredAttribute;

namespace CYVIVO.Core.FixtureAccounts
{
    /// <summary>
    /// 工治具台账
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Code")]
    [Label("工治具台账")]
    public class FixtureAccount : DataEntity
    {
        /// <summary>
        /// 工治具ID
        /// </summary>
        [Label("工治具ID"), Required, NotDuplicate]
        public static readonly Property<string> CodeProperty = P<FixtureAccount>.Register(e => e.Code);

        /// <summary>
        /// 工治具ID
        /// </summary>
        public string Code
        {
            // Code is registered with Required and NotDuplicate. Required resolves to
            // CYVIVO.Domain.RequiredAttribute through the alias at the top, not to the
            // DataAnnotations attribute of the same name.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        #region 发布ID

        /// <summary>
        /// 发布ID
        /// </summary>
        public static readonly IRefIdProperty FixtureEncodeIdProperty = P<FixtureAccount>.RegisterRefId<double>(e => e.FixtureEncodeId, ReferenceType.Normal);

        /// <summary>
        /// 发布ID
        /// </summary>
        public double FixtureEncodeId
        {
            // GetRefId returns the id untyped, so it is unboxed here. The cast must match the
            // double type given to RegisterRefId above; changing one without the other makes the
            // unboxing in this getter throw.
            get { return (double)GetRefId(FixtureEncodeIdProperty); }
            set { SetRefId(FixtureEncodeIdProperty, value); }
        }

        /// <summary>
        /// 发布ID
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> FixtureEncodeProperty = P<FixtureAccount>.RegisterRef(e => e.FixtureEncode, FixtureEncodeIdProperty);

        /// <summary>
        /// 发布ID
        /// </summary>
        public FixtureEncode FixtureEncode
        {
            // The entity is resolved through FixtureEncodeProperty, which RegisterRef tied to
            // FixtureEncodeIdProperty, so this reference and FixtureEncodeId describe the same
            // link.
            get { return this.GetRefEntity(FixtureEncodeProperty); }
            set { this.SetRefEntity(FixtureEncodeProperty, value); }
        }

        #endregion 发布ID

        #region 状态

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<FixtureAccountState?> AccountStateProperty = P<FixtureAccount>.Register(e => e.AccountState);

        /// <summary>
        /// 状态
        /// </summary>
        public FixtureAccountState? AccountState
        {
            // Nullable, so an account can carry no state at all, unlike UseState below, which
            // always holds some UseState value.
            get { return GetProperty(AccountStateProperty); }
            set { SetProperty(AccountStateProperty, value); }
        }

        #endregion


        #region 使用状态

        /// <summary>
        /// 使用状态
        /// </summary>
        [Label("使用状态")]
        public static readonly Property<UseState> UseStateProperty = P<FixtureAccount>.Register(e => e.UseState);

        /// <summary>
        /// 使用状态
        /// </summary>
        public UseState UseState
        {
            get { return GetProperty(UseStateProperty); }
            set { SetProperty(UseStateProperty, value); }
        }

        #endregion

        /// <summary>
        /// 工治具编码
        /// </summary>
        [Label("工治具编码")]
        public static readonly Property<string> EncodeCodeProperty = P<FixtureAccount>.RegisterView(e => e.EncodeCode, p => p.FixtureEncode.Code);
        /// <summary>
        /// 工治具编码
        /// </summary>
        public string EncodeCode
        {
            get
            {
                // EncodeCode has no setter, because RegisterView declares it as the value at the
                // path FixtureEncode.Code, so it is read through the referenced encode.
                return GetProperty(EncodeCodeProperty);
            }
        }

        /// <summary>
        /// TotalQty is non-nullable, so it cannot express a missing quantity; Proprietorship and
        /// QualityState below are nullable.
        /// </summary>
        [Label("总数量")]
        public static readonly Property<decimal> TotalQtyProperty = P<FixtureAccount>.Register(e => e.TotalQty);
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal TotalQty
        {
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// Proprietorship uses the enum from CYVIVO.Equipments.Enums, written out in full because
        /// no using directive imports that namespace.
        /// </summary>
        [Label("产权")]
        public static readonly Property<CYVIVO.Equipments.Enums.Proprietorship?> ProprietorshipProperty = P<FixtureAccount>.Register(e => e.Proprietorship);
        /// <summary>
        /// 产权
        /// </summary>
        public CYVIVO.Equipments.Enums.Proprietorship? Proprietorship
        {
            get { return GetProperty(ProprietorshipProperty); }
            set { SetProperty(ProprietorshipProperty, value); }
        }

        [Label("质量状态")]
        public static readonly Property<FixtureQualityState?> QualityStateProperty = P<FixtureAccount>.Register(e => e.QualityState);
        /// <summary>
        /// 质量状态
        /// </summary>
        public FixtureQualityState? QualityState
        {
            get { return GetProperty(QualityStateProperty); }
            set { SetProperty(QualityStateProperty, value); }
        }

        public static readonly ListProperty<EntityList<FixtureAccountStock>> StockListProperty = P<FixtureAccount>.RegisterList(e => e.StockList);
        /// <summary>
        /// 库存明细
        /// </summary>
        public EntityList<FixtureAccountStock> StockList
        {
            // The list is exposed only through GetLazyList and has no setter, so callers work with
            // the returned EntityList instead of assigning a new one.
            get { return GetLazyList(StockListProperty); }
        }

    }
}

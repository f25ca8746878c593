/*
 * Describes one equipment process parameter that belongs to a product batch craft card. It holds a
 * required code and name, a standard value and an optional tolerance. It also keeps a range text
 * and upper and lower actual-value limits, each limit paired with a compare sign. References point
 * to equipment, spin plate, unit and the parent ProductBatchCraft, and view properties read codes
 * and names through those references. ProductBatchParaConfig maps every property to the
 * PROD_BAT_PARA table and enables phantoms. It also adds a rule that rejects a negative tolerance
 * when an entity is validated in the manipulate scope.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Fixtures.Models;
using FixtureEncode = CYVIVO.Fixtures.Models.FixtureEncode;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.StandardCraftCards.Enum;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.Core.FixtureAccounts;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// Marked as a child entity; its owner is the ProductBatchCraft reached through
    /// ProductBatchCraftIdProperty, which is registered with ReferenceType.Parent.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label(@"生产通知单-设备参数")]
    public class ProductBatchPara : DataEntity
    {
        #region EquipAccountId

        /// <summary>
        /// 设备
        /// </summary>
        [Label(@"设备")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<ProductBatchPara>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Association);
        /// <summary>
        /// 设备
        /// </summary>
        public double EquipAccountId
        {
            // Non-nullable, unlike SpinPlateId: the id is read with GetRefId and cast straight to
            // double, so a parameter is expected to name an equipment.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        #endregion

        #region EquipAccount

        /// <summary>
        /// 设备
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<ProductBatchPara>.RegisterRef<EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// 设备
        /// </summary>
        public EquipAccount EquipAccount
        {
            // Resolved through EquipAccountIdProperty; the EquipAccountCode and EquipAccountName
            // views below read their values through this reference.
            get { return GetRefEntity<EquipAccount>(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        #endregion

        #region PararCode

        /// <summary>
        /// 工艺参数编码
        /// </summary>
        [Label(@"工艺参数编码")]
        [Required]
        public static readonly Property<string> PararCodeProperty = P<ProductBatchPara>.Register<string>(e => e.PararCode);
        /// <summary>
        /// 工艺参数编码
        /// </summary>
        public string PararCode
        {
            // Required on the registered property, and it is also the value inserted into the
            // negative-tolerance error message, so that message identifies the parameter by this
            // code.
            get { return GetProperty<string>(PararCodeProperty); }
            set { SetProperty(PararCodeProperty, value); }
        }

        #endregion

        #region ParaName

        /// <summary>
        /// 工艺参数名称
        /// </summary>
        [Label(@"工艺参数名称")]
        [Required]
        public static readonly Property<string> ParaNameProperty = P<ProductBatchPara>.Register<string>(e => e.ParaName);
        /// <summary>
        /// 工艺参数名称
        /// </summary>
        public string ParaName
        {
            // Required like PararCode, so a parameter cannot be saved without both code and name.
            get { return GetProperty<string>(ParaNameProperty); }
            set { SetProperty(ParaNameProperty, value); }
        }

        #endregion

        #region Color

        /// <summary>
        /// 颜色(根数)
        /// </summary>
        [Label(@"颜色(根数)")]
        public static readonly Property<string> ColorProperty = P<ProductBatchPara>.Register<string>(e => e.Color);
        /// <summary>
        /// 颜色(根数)
        /// </summary>
        public string Color
        {
            // Stored as free text, not a number, even though its label mentions a count.
            get { return GetProperty<string>(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        #endregion

        #region SpinPlateId

        /// <summary>
        /// 喷丝板
        /// </summary>
        [Label(@"喷丝板")]
        public static readonly IRefIdProperty SpinPlateIdProperty = P<ProductBatchPara>.RegisterRefId<double>(e => e.SpinPlateId, ReferenceType.Association);
        /// <summary>
        /// 喷丝板
        /// </summary>
        public double? SpinPlateId
        {
            // Nullable, so a parameter may have no spin plate; in that case SpinPlateCode has no
            // referenced plate to read from.
            get { return (double?)GetRefNullableId(SpinPlateIdProperty); }
            set { SetRefNullableId(SpinPlateIdProperty, value); }
        }

        #endregion

        #region SpinPlate

        /// <summary>
        /// 喷丝板
        /// </summary>
        public static readonly RefEntityProperty<FixtureEncode> SpinPlateProperty = P<ProductBatchPara>.RegisterRef<FixtureEncode>(e => e.SpinPlate, SpinPlateIdProperty);
        /// <summary>
        /// 喷丝板
        /// </summary>
        public FixtureEncode SpinPlate
        {
            // FixtureEncode here means CYVIVO.Fixtures.Models.FixtureEncode because of the using
            // alias at the top of the file.
            get { return GetRefEntity<FixtureEncode>(SpinPlateProperty); }
            set { SetRefEntity(SpinPlateProperty, value); }
        }

        #endregion

        #region UnitId

        /// <summary>
        /// 单位
        /// </summary>
        [Label(@"单位")]
        public static readonly IRefIdProperty UnitIdProperty = P<ProductBatchPara>.RegisterRefId<double>(e => e.UnitId, ReferenceType.Association);
        /// <summary>
        /// 单位
        /// </summary>
        public double UnitId
        {
            // Non-nullable like EquipAccountId; UnitCode and UnitName are views through the Unit
            // resolved from this id.
            get { return (double)GetRefId(UnitIdProperty); }
            set { SetRefId(UnitIdProperty, value); }
        }

        #endregion

        #region Unit

        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitProperty = P<ProductBatchPara>.RegisterRef<Unit>(e => e.Unit, UnitIdProperty);
        /// <summary>
        /// 单位
        /// </summary>
        public Unit Unit
        {
            get { return GetRefEntity<Unit>(UnitProperty); }
            set { SetRefEntity(UnitProperty, value); }
        }

        #endregion

        #region StandardValue

        /// <summary>
        /// 标准值
        /// </summary>
        [Label(@"标准值")]
        public static readonly Property<decimal> StandardValueProperty = P<ProductBatchPara>.Register<decimal>(e => e.StandardValue);
        /// <summary>
        /// 标准值
        /// </summary>
        public decimal StandardValue
        {
            // A non-nullable decimal, so an unset value reads as 0 rather than null.
            get { return GetProperty<decimal>(StandardValueProperty); }
            set { SetProperty(StandardValueProperty, value); }
        }

        #endregion

        #region Tolerance

        /// <summary>
        /// 公差
        /// </summary>
        [Label(@"公差")]
        public static readonly Property<decimal?> ToleranceProperty = P<ProductBatchPara>.Register<decimal?>(e => e.Tolerance);
        /// <summary>
        /// 公差
        /// </summary>
        public decimal? Tolerance
        {
            // Nullable, so a parameter can have no tolerance at all; the validation rule only
            // checks a value that is present.
            get { return GetProperty<decimal?>(ToleranceProperty); }
            set { SetProperty(ToleranceProperty, value); }
        }

        #endregion

        #region ParaRange

        /// <summary>
        /// 参数范围
        /// </summary>
        [Label(@"参数范围")]
        public static readonly Property<string> ParaRangeProperty = P<ProductBatchPara>.Register<string>(e => e.ParaRange);
        /// <summary>
        /// 参数范围
        /// </summary>
        public string ParaRange
        {
            // Text kept alongside the numeric limits; nothing here derives it from LimitUpper or
            // LimitLower or checks it against them.
            get { return GetProperty<string>(ParaRangeProperty); }
            set { SetProperty(ParaRangeProperty, value); }
        }

        #endregion

        #region LimitUpper

        /// <summary>
        /// 实际值上限
        /// </summary>
        [Label(@"实际值上限")]
        public static readonly Property<decimal> LimitUpperProperty = P<ProductBatchPara>.Register<decimal>(e => e.LimitUpper);
        /// <summary>
        /// 实际值上限
        /// </summary>
        public decimal LimitUpper
        {
            // Read together with LimitMaxCompare, which holds the comparison that applies to this
            // bound.
            get { return GetProperty<decimal>(LimitUpperProperty); }
            set { SetProperty(LimitUpperProperty, value); }
        }

        #endregion

        #region LimitMaxCompare

        /// <summary>
        /// 实际值上限符号
        /// </summary>
        [Label(@"实际值上限符号")]
        public static readonly Property<CompareType> LimitMaxCompareProperty = P<ProductBatchPara>.Register<CompareType>(e => e.LimitMaxCompare);
        /// <summary>
        /// 实际值上限符号
        /// </summary>
        public CompareType LimitMaxCompare
        {
            // A CompareType value paired with LimitUpper rather than a fixed rule, so the same
            // bound can be applied with different comparisons.
            get { return GetProperty<CompareType>(LimitMaxCompareProperty); }
            set { SetProperty(LimitMaxCompareProperty, value); }
        }

        #endregion

        #region LimitLower

        /// <summary>
        /// 实际值下限
        /// </summary>
        [Label(@"实际值下限")]
        public static readonly Property<decimal> LimitLowerProperty = P<ProductBatchPara>.Register<decimal>(e => e.LimitLower);
        /// <summary>
        /// 实际值下限
        /// </summary>
        public decimal LimitLower
        {
            // Read together with LimitLowCompare; no code here checks that this bound lies below
            // LimitUpper.
            get { return GetProperty<decimal>(LimitLowerProperty); }
            set { SetProperty(LimitLowerProperty, value); }
        }

        #endregion

        #region LimitLowCompare

        /// <summary>
        /// 实际值下限符号
        /// </summary>
        [Label(@"实际值下限符号")]
        public static readonly Property<CompareType> LimitLowCompareProperty = P<ProductBatchPara>.Register<CompareType>(e => e.LimitLowCompare);
        /// <summary>
        /// 实际值下限符号
        /// </summary>
        public CompareType LimitLowCompare
        {
            // The comparison that applies to LimitLower, matching the role LimitMaxCompare plays
            // for the upper bound.
            get { return GetProperty<CompareType>(LimitLowCompareProperty); }
            set { SetProperty(LimitLowCompareProperty, value); }
        }

        #endregion

        #region Remark

        /// <summary>
        /// 备注
        /// </summary>
        [Label(@"备注")]
        public static readonly Property<string> RemarkProperty = P<ProductBatchPara>.Register<string>(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty<string>(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        #endregion

        #region ProductBatchCraftId

        /// <summary>
        /// 产品批次工艺卡
        /// </summary>
        [Label(@"产品批次工艺卡")]
        public static readonly IRefIdProperty ProductBatchCraftIdProperty = P<ProductBatchPara>.RegisterRefId<double>(e => e.ProductBatchCraftId, ReferenceType.Parent);
        /// <summary>
        /// 产品批次工艺卡
        /// </summary>
        public double ProductBatchCraftId
        {
            // Registered as ReferenceType.Parent, which ties this row to its owning craft card
            // rather than making it a plain association.
            get { return (double)GetRefId(ProductBatchCraftIdProperty); }
            set { SetRefId(ProductBatchCraftIdProperty, value); }
        }

        #endregion

        #region ProductBatchCraft

        /// <summary>
        /// 产品批次工艺卡
        /// </summary>
        [Label(@"产品批次工艺卡")]
        public static readonly RefEntityProperty<ProductBatchCraft> ProductBatchCraftProperty = P<ProductBatchPara>.RegisterRef<ProductBatchCraft>(e => e.ProductBatchCraft, ProductBatchCraftIdProperty);
        /// <summary>
        /// 产品批次工艺卡
        /// </summary>
        public ProductBatchCraft ProductBatchCraft
        {
            // Typed as the base ProductBatchCraft, of which ProductBatCraft is a subclass.
            get { return GetRefEntity<ProductBatchCraft>(ProductBatchCraftProperty); }
            set { SetRefEntity(ProductBatchCraftProperty, value); }
        }

        #endregion

        #region EquipAccountCode

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label(@"设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<ProductBatchPara>.RegisterView<string>(e => e.EquipAccountCode, p => p.EquipAccount.Code);
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode
        {
            // A view registered as p => p.EquipAccount.Code, so its value comes from the
            // referenced equipment; unlike UnitCode it also exposes a setter.
            get { return GetProperty<string>(EquipAccountCodeProperty); }
            set { SetProperty(EquipAccountCodeProperty, value); }
        }

        #endregion

        #region EquipAccountName

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label(@"设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<ProductBatchPara>.RegisterView<string>(e => e.EquipAccountName, p => p.EquipAccount.Name);
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipAccountName
        {
            // A view over EquipAccount.Name, so it follows whichever equipment EquipAccountId
            // points to.
            get { return GetProperty<string>(EquipAccountNameProperty); }
            set { SetProperty(EquipAccountNameProperty, value); }
        }

        #endregion

        #region UnitCode

        /// <summary>
        /// 单位编码
        /// </summary>
        [Label(@"单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<ProductBatchPara>.RegisterView<string>(e => e.UnitCode, p => p.Unit.Code);
        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode
        {
            // Read-only view over Unit.Code; no setter is offered, so it can only change through
            // UnitId.
            get { return GetProperty<string>(UnitCodeProperty); }
        }

        #endregion

        #region UnitName

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label(@"单位名称")]
        public static readonly Property<string> UnitNameProperty = P<ProductBatchPara>.RegisterView<string>(e => e.UnitName, p => p.Unit.Name);
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName
        {
            // Read-only view over Unit.Name, resolved through UnitIdProperty like UnitCode.
            get { return GetProperty<string>(UnitNameProperty); }
        }

        #endregion

        #region SpinPlateCode

        /// <summary>
        /// 喷丝板编码
        /// </summary>
        [Label(@"喷丝板编码")]
        public static readonly Property<string> SpinPlateCodeProperty = P<ProductBatchPara>.RegisterView<string>(e => e.SpinPlateCode, p => p.SpinPlate.Code);
        /// <summary>
        /// 喷丝板编码
        /// </summary>
        public string SpinPlateCode
        {
            // Read-only view over SpinPlate.Code; because SpinPlateId is nullable, this view may
            // have no referenced plate to read.
            get { return GetProperty<string>(SpinPlateCodeProperty); }
        }

        #endregion        
        /// <summary>
        /// Initialize an instance of <see cref="ProductBatchPara"/>.
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        public ProductBatchPara() { }
    }

    /// <summary>
    /// Holds both the mapping and the validation setup for ProductBatchPara; the framework reads it
    /// through the EntityConfig base.
    /// </summary>
    internal class ProductBatchParaConfig : EntityConfig<ProductBatchPara>
    {
        /// <summary>
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The base rules, such as the Required checks, are registered first, and the tolerance
            // rule is added after them.
            base.AddValidations(rules);

            // BEGIN USER CODE

            rules.AddRule(new HandlerRule
            {
                Handler = (o, e) =>
                {
                    // CastTo gives the typed entity whose Tolerance and PararCode the rule reads.
                    var entity = o.CastTo<ProductBatchPara>();

                    // The rule fails only when a tolerance is set and negative. A null tolerance
                    // makes the comparison false, so it passes. For example, -0.5 sets
                    // BrokenDescription with PararCode filled into {0}, while 0 or 2 set nothing.
                    // The Manipulate scope limits when the framework runs this check.
                    if (entity.Tolerance<0 && entity.Tolerance != null)
                        e.BrokenDescription = "工艺参数[{0}]公差必须大于等于0，请确认".L10nFormat(entity.PararCode);
                }
            }, new RuleMeta
            {
                Scope = EntityStatusScopes.Manipulate
            });

            // END USER CODE
        }

        /// <summary>
        /// <para>NOTE: This method IS generated.</para>
        /// </summary>
        protected override void ConfigMeta()
        {
            // Maps every registered property to PROD_BAT_PARA, the same pattern
            // ProductBatCraftConfig uses for PROD_BAT_CRAFT, but here no property is excluded from
            // the mapping.
            this.Meta
                .MapTable("PROD_BAT_PARA")
                .MapAllProperties();

            // Called after the table mapping, the same order ProductBatCraftConfig uses.
            this.Meta.EnablePhantoms();
        }
    }
}

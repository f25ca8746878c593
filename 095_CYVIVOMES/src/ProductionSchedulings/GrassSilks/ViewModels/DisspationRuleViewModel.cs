/*
 * Root view model for a dissipation (放耗) setting in scheduling. It holds a scheduling type, a link
 * to a DissipationRule, straight-silk and curved-silk loss quantities in kilograms, fabric specs,
 * and standard and applied loss quantities. Each value is a property registered through
 * P<DisspationRuleViewModel>. Accessors only call the base class helpers (GetProperty/SetProperty,
 * GetRefId/SetRefId, GetRefEntity/SetRefEntity), so there are no backing fields and no arithmetic
 * between the quantities. Its child rows are SeletGrasssilkViewModel items, each pointing back to
 * this object through a Parent reference.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionSchedulings.GrassSilks;

namespace CYVIVO.MES.ProductionSchedulings.Grasssilks.ViewModels
{
    /// <summary>
    /// 放耗视图
    /// </summary>
    [Serializable, RootEntity]
    [CYVIVO.ObjectModel.Label("放耗视图")]
    public class DisspationRuleViewModel : ViewModel
    {
        #region 属性成员

        [CYVIVO.ObjectModel.Label("排产类型")]
        /// <summary>
        /// 排产类型
        /// </summary>
        public static readonly Property<string> SchedulingTypeProperty = P<DisspationRuleViewModel>.Register(e => e.SchedulingType);

        /// <summary>
        /// 排产类型
        /// </summary>
        public string SchedulingType
        {
            // Kept as free text; nothing here checks it against a fixed set of scheduling types.
            get { return GetProperty(SchedulingTypeProperty); }
            set { SetProperty(SchedulingTypeProperty, value); }
        }
        [CYVIVO.ObjectModel.Label("放耗规则")]
        public static readonly IRefIdProperty DissipationRuleIdProperty = P<DisspationRuleViewModel>.RegisterRefId<double>(e => e.DissipationRuleId, CYVIVO.Domain.ReferenceType.General);
        public double DissipationRuleId
        {
            // The id is registered as double, and this cast must match that registered type;
            // changing one without the other breaks the getter. The reference type is General,
            // unlike the Parent link the child rows use back to this class.
            get { return (double)GetRefId(DissipationRuleIdProperty); }
            set { SetRefId(DissipationRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<DissipationRule> DissipationRuleProperty = P<DisspationRuleViewModel>.RegisterRef<DissipationRule>(e => e.DissipationRule, DissipationRuleIdProperty);
        public DissipationRule DissipationRule
        {
            // DissipationRuleProperty is registered against DissipationRuleIdProperty, so this
            // entity and the id above describe one reference; change both registrations together.
            get { return GetRefEntity(DissipationRuleProperty); }
            set { SetRefEntity(DissipationRuleProperty, value); }
        }
        /// <summary>
        /// 直丝放耗数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("直丝放耗数量(kg)")]
        public static readonly Property<decimal> FlatQtyProperty = P<DisspationRuleViewModel>.Register<decimal>(e => e.FlatQty);

        /// <summary>
        /// 直丝放耗数量
        /// </summary>
        public decimal FlatQty
        {
            // Loss quantity for straight silk, in kilograms per its label; stored as given with no
            // range check, so negative values are not rejected here.
            get { return GetProperty(FlatQtyProperty); }
            set { SetProperty(FlatQtyProperty, value); }
        }

        /// <summary>
        /// 曲丝放耗数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("曲丝放耗数量(kg)")]
        public static readonly Property<decimal> CurvedQtyProperty = P<DisspationRuleViewModel>.Register<decimal>(e => e.CurvedQty);

        /// <summary>
        /// 曲丝放耗数量
        /// </summary>
        public decimal CurvedQty
        {
            // Curved-silk counterpart of FlatQty, also in kilograms; the two are stored separately
            // and never summed in this class.
            get { return GetProperty(CurvedQtyProperty); }
            set { SetProperty(CurvedQtyProperty, value); }
        }

        /// <summary>
        /// 用量
        /// </summary>
        [CYVIVO.ObjectModel.Label("用量")]
        public static readonly Property<decimal> QtyProperty = P<DisspationRuleViewModel>.Register<decimal>(e => e.Qty);

        /// <summary>
        /// 用量
        /// </summary>
        public decimal Qty
        {
            // Labeled as usage, while the child row's Qty is labeled as order quantity, so the
            // same name means different things in parent and child.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }



        /// <summary>
        /// 克重
        /// </summary>
        [CYVIVO.ObjectModel.Label("克重")]
        public static readonly Property<decimal> GramweightProperty = P<DisspationRuleViewModel>.Register<decimal>(e => e.Gramweight);

        /// <summary>
        /// 克重
        /// </summary>
        public decimal Gramweight
        {
            // Plain decimal with no unit in its label; nothing here relates it to the loss
            // quantities.
            get { return GetProperty(GramweightProperty); }
            set { SetProperty(GramweightProperty, value); }
        }


        /// <summary>
        /// 幅宽
        /// </summary>
        [CYVIVO.ObjectModel.Label("幅宽")]
        public static readonly Property<decimal?> BreadthProperty = P<DisspationRuleViewModel>.Register<decimal?>(e => e.Breadth);

        /// <summary>
        /// 幅宽
        /// </summary>
        public decimal? Breadth
        {
            // Unlike the other numbers, breadth is nullable, so an unset breadth stays distinct
            // from a breadth of zero.
            get { return GetProperty(BreadthProperty); }
            set { SetProperty(BreadthProperty, value); }
        }



        /// <summary>
        /// 行距
        /// </summary>
        [CYVIVO.ObjectModel.Label("行距")]
        public static readonly Property<string> SpaceProperty = P<DisspationRuleViewModel>.Register<string>(e => e.Space);

        /// <summary>
        /// 行距
        /// </summary>
        public string Space
        {
            // Row spacing is held as a string, so it can carry text and is never compared
            // numerically here.
            get { return GetProperty(SpaceProperty); }
            set { SetProperty(SpaceProperty, value); }
        }




        /// <summary>
        /// 标准放耗数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("标准放耗数量")]
        public static readonly Property<decimal> DefaultQtyProperty = P<DisspationRuleViewModel>.Register<decimal>(e => e.DefaultQty);

        /// <summary>
        /// 标准放耗数量
        /// </summary>
        public decimal DefaultQty
        {
            // Standard loss quantity; DissipationQty below holds the applied one, and nothing in
            // this class derives either from the other.
            get { return GetProperty(DefaultQtyProperty); }
            set { SetProperty(DefaultQtyProperty, value); }
        }

        /// <summary>
        /// 放耗数量
        /// </summary>
        [CYVIVO.ObjectModel.Label("放耗数量")]
        public static readonly Property<decimal> DissipationQtyProperty = P<DisspationRuleViewModel>.Register<decimal>(e => e.DissipationQty);

        /// <summary>
        /// 放耗数量
        /// </summary>
        public decimal DissipationQty
        {
            // The child rows carry their own DissipationQty; this class does not total them into
            // this value.
            get { return GetProperty(DissipationQtyProperty); }
            set { SetProperty(DissipationQtyProperty, value); }
        }


        [CYVIVO.ObjectModel.Label("放耗")]
        public static readonly ListProperty<EntityList<SeletGrasssilkViewModel>> SeletGrasssilkViewModelListProperty = P<DisspationRuleViewModel>.RegisterList(e => e.SeletGrasssilkViewModelList);
        public EntityList<SeletGrasssilkViewModel> SeletGrasssilkViewModelList
        {
            // Read-only list of child rows: with no setter, callers change the contents of the
            // returned list rather than replace it. Each row links back here through its Parent
            // reference.
            get { return GetLazyList(SeletGrasssilkViewModelListProperty); }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Sets nothing, so every value stays at its registered default until assigned.
        /// </summary>
        public DisspationRuleViewModel() { }

        #endregion
    }

}

/*
 * Defines the MSR FMEA failure entity, owned by an MSR element. Its references are registered as
 * static property descriptors: an optional parent failure, the function and requirement it belongs
 * to, and the owning element. Each id property reads and writes through its IRefIdProperty, and a
 * paired entity property resolves the referenced object from that id. A read-only view property
 * exposes the FMEA type, reached through the element, its FmeaElement, the range plan and the
 * standard.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.FailureCore;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// FMEA-MSR失效
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("MSR-FMEA失效")]
    [DisplayMember("Description")]
    public class MsrFmeaFailure : FmeaFailureCore
    {

        #region FMEA分析视图


        #region ParentFailureId

        /// <summary>
        /// 上级失效Id
        /// </summary>
        [Label("上级失效")]
        public static readonly IRefIdProperty ParentFailureIdProperty =
            P<MsrFmeaFailure>.RegisterRefId<double>(e => e.ParentFailureId, ReferenceType.None);

        /// <summary>
        /// 失效上级
        /// </summary>
        public override double? ParentFailureId
        {
            get
            {
                // Nullable, so null means the failure has no parent failure.
                // MsrFmeaFailureDao.DeleteFailureRelation resets this value to null in bulk.
                return GetRefNullableId(ParentFailureIdProperty);
            }
            set { SetRefNullableId(ParentFailureIdProperty, value); }
        }

        /// <summary>
        /// 失效父失效实体属性
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaFailure> ParentFailureProperty =
            P<MsrFmeaFailure>.RegisterRef(e => e.ParentFailure, ParentFailureIdProperty);

        public MsrFmeaFailure ParentFailure
        {
            get { return GetRefEntity(ParentFailureProperty); }
            set { SetRefEntity(ParentFailureProperty, value); }
        }
        #endregion

        #region FunctionId(功能及要求)

        /// <summary>
        /// 失效-功能Id
        /// </summary>
        [Label("功能及要求")]
        public static readonly IRefIdProperty FunctionIdProperty =
            P<MsrFmeaFailure>.RegisterRefId<double>(e => e.FunctionId, ReferenceType.None);

        /// <summary>
        /// 失效-功能外键
        /// </summary>
        public override double FunctionId
        {
            get
            {
                // Non-nullable, unlike the parent link, so every failure refers to a function. DAO
                // queries filter on this value by single id and by id lists.
                return GetRefId(FunctionIdProperty);
            }
            set { SetRefId(FunctionIdProperty, value); }
        }

        /// <summary>
        /// 失效-功能实体属性
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaFunction> FunctionProperty =
            P<MsrFmeaFailure>.RegisterRef(e => e.Function, FunctionIdProperty);

        public MsrFmeaFunction Function
        {
            get { return GetRefEntity(FunctionProperty); }
            set { SetRefEntity(FunctionProperty, value); }
        }
        #endregion

        #region MsrFmeaElementId(失效)


        /// <summary>
        /// 失效所属元素Id
        /// </summary>
        [Label("失效")]
        public static readonly IRefIdProperty MsrFmeaElementIdProperty =
            P<MsrFmeaFailure>.RegisterRefId<double>(e => e.MsrFmeaElementId, ReferenceType.Parent);

        /// <summary>
        /// 失效所属元素Id
        /// </summary>
        public double MsrFmeaElementId
        {
            get
            {
                // Of the three references, only this id is registered with ReferenceType.Parent,
                // tying the failure to its owning element. The duplicate rule checks that
                // element's FailureList.
                return GetRefId(MsrFmeaElementIdProperty);
            }
            set { SetRefId(MsrFmeaElementIdProperty, value); }
        }

        /// <summary>
        /// 失效父键
        /// </summary>
        public static readonly RefEntityProperty<MsrFmeaElement> MsrFmeaElementProperty =
            P<MsrFmeaFailure>.RegisterRef(e => e.MsrFmeaElement, MsrFmeaElementIdProperty);

        public MsrFmeaElement MsrFmeaElement
        {
            get { return GetRefEntity(MsrFmeaElementProperty); }
            set { SetRefEntity(MsrFmeaElementProperty, value); }
        }

        #endregion

        #region ViewProperty
        /// <summary>
        /// The value is computed along the navigation chain rather than stored. The DAO queries
        /// request it with LoadWithViewProperty.
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<Standards.FmeaType> FmeaTypeProperty =
            P<MsrFmeaFailure>.RegisterView<Standards.FmeaType>(e => e.FmeaType, p => p.MsrFmeaElement.FmeaElement.FmeaRangePlan.FmeaStandard.FmeaType);

        public Standards.FmeaType FmeaType
        {
            // There is no setter; the value follows from the linked range plan's standard.
            get { return this.GetProperty(FmeaTypeProperty); }
        }

        #endregion
        #endregion
    }
}

/*
 * Carries the difference-handling choices for a stock count as a view model. These are the count
 * dimension, four independent yes/no switches for review, account adjustment, inventory adjustment
 * and ASN receipt, and an optional enterprise reference. Plain values are registered properties
 * read and written through GetProperty and SetProperty. The enterprise is held through two linked
 * registrations: a nullable ID property, and a reference-entity property built on that ID
 * descriptor.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 差异处理方式
    /// </summary>
    [RootEntity, Label("差异处理方式"), Serializable]
    public class ProcessModeViewModel : ViewModel
    {
        /// <summary>
        /// 盘点细度
        /// </summary>
        [Label("盘点细度")]
        public static readonly CYVIVO.Domain.Property<CountDimension> CountDimensionProperty = P<ProcessModeViewModel>.Register(e => e.CountDimension);
        /// <summary>
        /// Non-nullable enum, so the view model always carries some CountDimension value.
        /// </summary>
        public CountDimension CountDimension
        {
            get { return this.GetProperty(CountDimensionProperty); }
            set { this.SetProperty(CountDimensionProperty, value); }
        }

        /// <summary>
        /// 差异复核
        /// </summary>
        [Label("差异复核")]
        public static readonly CYVIVO.Domain.Property<bool> IsDiffReviewProperty = P<ProcessModeViewModel>.Register(e => e.IsDiffReview);
        /// <summary>
        /// This and the three flags after it are independent booleans. Nothing here stops several
        /// from being true at once or requires any of them.
        /// </summary>
        public bool IsDiffReview
        {
            get { return this.GetProperty(IsDiffReviewProperty); }
            set { this.SetProperty(IsDiffReviewProperty, value); }
        }

        /// <summary>
        /// 差异调账
        /// </summary>
        [Label("差异调账")]
        public static readonly CYVIVO.Domain.Property<bool> IsDiffAdjustProperty = P<ProcessModeViewModel>.Register(e => e.IsDiffAdjust);
        public bool IsDiffAdjust
        {
            get { return this.GetProperty(IsDiffAdjustProperty); }
            set { this.SetProperty(IsDiffAdjustProperty, value); }
        }

        /// <summary>
        /// 需库存调整
        /// </summary>
        [Label("需库存调整")]
        public static readonly CYVIVO.Domain.Property<bool> IsInvAdjustProperty = P<ProcessModeViewModel>.Register(e => e.IsInvAdjust);
        public bool IsInvAdjust
        {
            get { return this.GetProperty(IsInvAdjustProperty); }
            set { this.SetProperty(IsInvAdjustProperty, value); }
        }

        /// <summary>
        /// 需ASN入库
        /// </summary>
        [Label("需ASN入库")]
        public static readonly CYVIVO.Domain.Property<bool> IsAsnInProperty = P<ProcessModeViewModel>.Register(e => e.IsAsnIn);
        public bool IsAsnIn
        {
            get { return this.GetProperty(IsAsnInProperty); }
            set { this.SetProperty(IsAsnInProperty, value); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<ProcessModeViewModel>.RegisterRefId<double>(e => e.EnterpriseId);
        /// <summary>
        /// Nullable ID of the referenced enterprise, registered with RegisterRefId&lt;double&gt;,
        /// so null means no enterprise is linked.
        /// </summary>
        public double? EnterpriseId
        {
            // The result is cast to double?, matching the double type given to RegisterRefId.
            get { return (double?)this.GetRefNullableId(EnterpriseIdProperty); }
            set { this.SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// Registered against EnterpriseIdProperty, which pairs this entity reference with the
        /// EnterpriseId value rather than giving it storage of its own.
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<ProcessModeViewModel>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            // Reads the enterprise through the reference property tied to EnterpriseIdProperty.
            get { return this.GetRefEntity(EnterpriseProperty); }
            // Assigns through SetRefEntity on the same linked property, so this goes through the
            // same reference pairing as EnterpriseId.
            set { this.SetRefEntity(EnterpriseProperty, value); }
        }
    }
}

/*
 * View model for choosing a carton packing specification. It keeps the selected row ids as one
 * string, a box count, and a reference to a CartonPackSpecification. It also shows that
 * specification's item specification as read-only text. The reference is stored as a nullable id
 * with the entity registered on top of it. The displayed text is reached two steps away, through
 * the specification and then its item.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac;
using CYVIVO.WMS.Shipment.ShippingBoxs;

namespace CYVIVO.WMS.Shipment.TailBoxs.ViewModels
{
    /// <summary>
    /// 选择装箱装箱规格
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("选择装箱装箱规格")]
    public class SelectCartonPackSpecViewModel : ViewModel
    {
        #region 行Id
        /// <summary>
        /// 行Id注册属性
        /// </summary>
        [Label("选中行Id")]
        public static readonly Property<string> IdsProperty = P<SelectCartonPackSpecViewModel>.Register(e => e.Ids);

        /// <summary>
        /// Holds the selected row ids as a single string; this class does not parse or check it.
        /// </summary>
        public string Ids
        {
            get { return GetProperty(IdsProperty); }
            set { SetProperty(IdsProperty, value); }
        }
        #endregion

        #region 箱数
        [Label("箱数")]
        public static readonly Property<int> BoxQtyProperty = P<SelectCartonPackSpecViewModel>.Register(e => e.BoxQty);
        /// <summary>
        /// BoxQty is a non-nullable int, so it always holds a number; this class places no bounds
        /// on it.
        /// </summary>
        public int BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }
        #endregion
        #region 纸箱装箱规格外键

        /// <summary>
        /// 纸箱装箱规格外键注册属性
        /// </summary>
        [Label("纸箱装箱规格")]
        public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<SelectCartonPackSpecViewModel>.RegisterRefId<double>(e => e.CartonPackSpecificationId);

        /// <summary>
        /// 纸箱装箱规格外键属性
        /// </summary>
        public double? CartonPackSpecificationId
        {
            // Nullable, so the view model can exist before a specification is picked.
            get { return (double?)GetRefId(CartonPackSpecificationIdProperty); }
            set { SetRefId(CartonPackSpecificationIdProperty, value); }
        }

        /// <summary>
        /// 纸箱装箱规格注册属性
        /// </summary>
        public static readonly RefEntityProperty<CartonPackSpecification> CartonPackSpecificationProperty = P<SelectCartonPackSpecViewModel>.RegisterRef(e => e.CartonPackSpecification, CartonPackSpecificationIdProperty);
        /// <summary>
        /// 纸箱装箱规格属性
        /// </summary>
        public CartonPackSpecification CartonPackSpecification
        {
            get { return GetRefEntity(CartonPackSpecificationProperty); }
            set { SetRefEntity(CartonPackSpecificationProperty, value); }
        }
        #endregion
        #region 纸箱规格
        /// <summary>
        /// 纸箱规格注册属性
        /// </summary>
        [Label("纸箱规格")]
        public static readonly Property<string> BoxSpecificationProperty = P<SelectCartonPackSpecViewModel>.RegisterView(e => e.BoxSpecification, p => p.CartonPackSpecification.Item.SpecificationModel);
        /// <summary>
        /// 纸箱规格属性
        /// </summary>
        public string BoxSpecification
        {
            // Read-only view of CartonPackSpecification.Item.SpecificationModel, the same value
            // the specification exposes as SpecificationModel. It changes only when a different
            // specification is chosen.
            get { return GetProperty(BoxSpecificationProperty); }
        }
        #endregion

    }
}

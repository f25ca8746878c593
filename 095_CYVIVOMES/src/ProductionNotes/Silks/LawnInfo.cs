/*
 * Carries lawn details for a silk production note as a root-level view model: an optional customer
 * reference plus free-text lawn model and weaving way. Every value lives in a static registered
 * property read and written through the framework accessors. The customer is held both as a
 * nullable id and as a Customer entity bound to that id.
 */
using CYVIVO.Core.Processs.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionNotes.Silks
{
    /// <summary>
    /// 草坪信息录入实体
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草丝生产通知单-草坪信息")]
    public class LawnInfo : ViewModel
    {
        #region 构造函数定义
        /// <summary>
        /// 构造函数
        /// </summary>
        public LawnInfo() { }
        #endregion

        #region 客户约定规格定义

        /// <summary>
        /// 客户号(外键)
        /// </summary>       
        public static readonly IRefIdProperty CustomerIdProperty = P<LawnInfo>.RegisterRefId(e => e.CustomerId);

        /// <summary>
        ///  客户号(外键)
        /// </summary>
        public double? CustomerId
        {
            // Nullable id accessors, so the view model can hold no customer, and unlike the other
            // properties this pair carries no Label attribute.
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer>
            CustomerProperty = P<LawnInfo>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        ///  客户
        /// </summary>
        public Customer Customer
        {
            // Registered against CustomerIdProperty, so Customer and CustomerId name the same
            // customer.
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        #endregion 客户约定规格定义

        #region 草坪信息
        /// <summary>
        /// 草坪型号
        ///</summary>
        [Label("草坪型号")]
        public static readonly Property<string> LawnModelProperty = P<LawnInfo>.Register(e => e.LawnModel);
        /// <summary>
        /// 草坪型号
        /// </summary>
        public string LawnModel
        {
            // Plain string with no reference entity behind it, so whatever text is entered is what
            // is kept.
            get { return GetProperty(LawnModelProperty); }
            set { SetProperty(LawnModelProperty, value); }
        }

        /// <summary>
        /// 编织方式
        /// </summary>
        [Label("编织方式")]
        public static readonly Property<string> WeavingWayProperty = P<LawnInfo>.Register(e => e.WeavingWay);
        /// <summary>
        /// 编织方式
        /// </summary>
        public string WeavingWay
        {
            // Stored like LawnModel, as text rather than a coded or referenced value.
            get { return GetProperty(WeavingWayProperty); }
            set { SetProperty(WeavingWayProperty, value); }
        }
        #endregion 草坪信息
    }
}

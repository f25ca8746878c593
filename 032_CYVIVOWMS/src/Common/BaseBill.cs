/*
 * Defines the header fields that bill documents share: the bill number, order type, source key and
 * number, and ERP key and number. Each field is a static managed property registered through
 * P<BaseBill>.Register. Each is paired with an instance property whose getter and setter go
 * through GetProperty and SetProperty, so values live in the entity's managed property store
 * rather than in backing fields. The class holds data only and adds no behavior.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 单据基类
    /// </summary>
    [Serializable, RootEntity, Label("单据基类")]
    [DisplayMember("No")]
    public class BaseBill : DataEntity
    {
        /// <summary>
        /// The bill number is required, checked against duplicates and capped at 80 characters.
        /// DisplayMember on the class also makes it the text shown for a bill.
        /// </summary>
        [Required, NotDuplicate, Label("单号"), MaxLength(80)]
        public static readonly Property<string> NoProperty = P<BaseBill>.Register(e => e.No);
        [Label("单号")]
        public string No
        {
            get
            { return GetProperty(NoProperty); }
            set
            { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型"), Required]
        public static readonly Property<OrderType> OrderTypeProperty = P<BaseBill>.Register(e => e.OrderType);
        [Label("订单类型")]
        public OrderType OrderType
        {
            get
            { return GetProperty(OrderTypeProperty); }
            set
            { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 来源Key
        /// </summary>	
        [Label("来源主键")]public static readonly Property<string> SourceKeyProperty = P<BaseBill>.Register(e => e.SourceKey);
        /// <summary>
        /// SourceKey and SourceNo, like ErpKey and ErpNo below, carry no Required or length
        /// attributes, unlike No.
        /// </summary>
        [Label("来源主键")]public string SourceKey
        {
            get
            { return GetProperty(SourceKeyProperty); }
            set
            { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>	
        [Label("来源单号")]public static readonly Property<string> SourceNoProperty = P<BaseBill>.Register(e => e.SourceNo);
        [Label("来源单号")]public string SourceNo
        {
            get
            { return GetProperty(SourceNoProperty); }
            set
            { SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// ErpKey
        /// </summary>	
        [Label("ErpKey")]public static readonly Property<string> ErpKeyProperty = P<BaseBill>.Register(e => e.ErpKey);
        [Label("ErpKey")]public string ErpKey
        {
            get
            { return GetProperty(ErpKeyProperty); }
            set
            { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// ERP单号
        /// </summary>	
        [Label("ERP单号")]public static readonly Property<string> ErpNoProperty = P<BaseBill>.Register(e => e.ErpNo);
        [Label("ERP单号")]public string ErpNo
        {
            get
            { return GetProperty(ErpNoProperty); }
            set
            { SetProperty(ErpNoProperty, value); }
        }
    }
}

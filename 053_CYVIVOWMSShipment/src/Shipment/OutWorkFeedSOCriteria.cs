/*
 * Query criteria that add one string filter, CreateByName, to what ShippingOrderCriteria already
 * offers. The value is held in a registered domain property rather than in a plain field.
 */
using System;
using CYVIVO.Domain;


namespace CYVIVO.WMS.Shipment.Shipment
{
    #region OutWorkFeedSOCriteria
    /// <summary>
    /// 领料单
    /// </summary>
    [CYVIVO.RootEntity]
    [Serializable]
    public class OutWorkFeedSOCriteria : ShippingOrderCriteria
    {
        #region 属性
        /// <summary>
        /// 创建人
        /// </summary>
        [CYVIVO.ObjectModel.Label("创建人")]
        public static readonly Domain.Property<string> CreateByNameProperty = P<OutWorkFeedSOCriteria>.Register(e => e.CreateByName);
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateByName
        {
            // Reads and writes go through CreateByNameProperty, so the framework treats the value
            // like any other registered property.
            get { return GetProperty(CreateByNameProperty); }
            set { SetProperty(CreateByNameProperty, value); }
        }
        #endregion

    }
    #endregion

}

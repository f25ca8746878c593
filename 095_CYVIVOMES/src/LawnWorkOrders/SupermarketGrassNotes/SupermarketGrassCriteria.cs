/*
 * Extends the lawn production note query criteria with a product code filter. It hands the actual
 * fetch to a controller.
 */
using CYVIVO.MES.ProductionNotes;
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ZENNOTIA.BaseData;

namespace CYVIVO.MES.LawnWorkOrders.SupermarketGrassNotes
{
    /// <summary>
    /// 超市草通知单查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("超市草通知单查询实体")]
    public class SupermarketGrassCriteria : LawnProdNoteCriteria
    {
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<SupermarketGrassCriteria>.Register(e => e.ProductCode);
        /// <summary>
        /// This filter value is read by the controller when it builds the result list, together
        /// with the filters inherited from LawnProdNoteCriteria.
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { SetProperty(ProductCodeProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // The controller is resolved from the application service container on every fetch, so
            // the criteria object holds no controller reference of its own.
            var _controller = AppRuntime.Service.Resolve<SupermarketGrassController>();
            // The whole criteria object is passed, so the controller sees both the inherited
            // filters and ProductCode.
            return _controller.CriteriaSupermarketGrass(this);
        }
    }
}

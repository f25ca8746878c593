/*
 * Defines the PQC version of the link between an inspection item detail and a defect code, and
 * adds an optional workshop reference to the inherited fields. The workshop is held in two
 * properties: a nullable numeric id property, and an Enterprise reference property registered
 * against that id. Both accessors therefore read and write the same link.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Items.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.QMS.Common;

namespace CYVIVO.PQC.Common
{
    /// <summary>
    /// 检验项目明细与缺陷代码关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("检验项目明细与缺陷代码关系")]
    public class DefectsInPqcDetails : DefectsInBillDetails
    {
        /// <summary>
        /// The constructor is protected, so code outside this type and its subclasses cannot call
        /// new on it.
        /// </summary>
        protected DefectsInPqcDetails(){

        }
        #region WorkShop
        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<DefectsInPqcDetails>.RegisterRefId(e => e.WorkShopId);
        /// <summary>
        /// 车间
        /// </summary>
        public double? WorkShopId
        {
            get { return GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }

        /// <summary>
        /// 车间
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<DefectsInPqcDetails>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        /// <summary>
        /// 车间
        /// </summary>
        
        public CYVIVO.Resources.Enterprises.Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }
        #endregion

        
    }
}

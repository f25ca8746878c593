/*
 * Query criteria for WipWo holding a work order number and a product code. Fetch hands the whole
 * criteria object to WipWoService, which passes it on to WipWoDao.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements
{
    /// <summary>
    /// 在制工单查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("在制工单查询条件")]
    public class WipWoCriteria : Criteria
    {
        /// <summary>
        /// 在制工单编号
        /// </summary>
        [Label("在制工单编号")]
        public static readonly Property<string> WoNoProperty =
            P<WipWoCriteria>.Register(e => e.WoNo);
        /// <summary>
        ///在制工单编号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<WipWoCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 查询
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service on every call rather than cached.
            // The criteria object, carrying WoNo and ItemCode, is the only argument, and the
            // returned list is passed back unchanged.
            return AppRuntime.Service.Resolve<WipWoService>().QueryDatas(this);
        }
    }
}

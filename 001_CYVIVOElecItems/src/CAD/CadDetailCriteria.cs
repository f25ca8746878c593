/*
 * Holds the filter values for querying CAD detail rows: an optional item reference and a point
 * text. When the framework runs the query, Fetch resolves CadManageController from the service
 * container and passes this criteria object to it, so the controller reads ItemId, Item and Point
 * from it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.Elec.Items.CAD
{
    /// <summary>
    /// CAD明细查询实体
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("CAD明细查询")]
    public class CadDetailCriteria : Criteria
    {
        #region 属性定义

        /// <summary>
        /// 物料id
        /// </summary>
        [Label(" 物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<CadDetailCriteria>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料id
        /// </summary>
        public double? ItemId
        {
            // Nullable, so an unset filter reads as null; ItemProperty is registered on the same
            // id property, so setting Item or ItemId keeps both in step.
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty= P<CadDetailCriteria>.RegisterRef<Item>(e=>e.Item,ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 点位
        /// </summary>
        [Label("点位")]       
        public static readonly Property<string> PointProperty = P<CadDetailCriteria>.Register<string>(e => e.Point);
        /// <summary>
        /// 点位
        /// </summary>
        public string Point
        {
            get { return this.GetProperty(PointProperty); }
            set { this.SetProperty(PointProperty, value); }
        }
        #endregion

        #region 查询方法
        /// <summary>
        /// 重写查询方法
        /// </summary>
        /// <returns>实体列表</returns>
        protected override EntityList Fetch()
        {
            // The returned list comes entirely from the controller; this class applies no
            // filtering itself.
            return AppRuntime.Service.Resolve<CadManageController>().QueryCadManageDetailList(this);
        }
        #endregion
    }
}

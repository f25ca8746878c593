/*
 * Query entity for equipment-model lookups. It holds code, name and type-category filters as
 * registered managed properties, and its fetch passes the whole criteria object to
 * EquipController's GetEquipModelsByCriteria to get the resulting list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 设备型号查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("设备型号查询实体")]
    public class EquipModelCriteria : Criteria
    {
        /// <summary>
        /// 型号编码
        /// </summary>
        [Label("型号编码")]
        public static readonly Property<string> CodeProperty = P<EquipModelCriteria>.Register(e => e.Code);
        /// <summary>
        /// The value is kept in the entity's managed property store through CodeProperty, not in a
        /// backing field.
        /// </summary>
        public string Code { get { return this.GetProperty(CodeProperty); } set { this.SetProperty(CodeProperty, value); } }

        /// <summary>
        /// 型号名称
        /// </summary>
        [Label("型号名称")]
        public static readonly Property<string> NameProperty = P<EquipModelCriteria>.Register(e => e.Name);
        public string Name { get { return this.GetProperty(NameProperty); } set { this.SetProperty(NameProperty, value); } }

        /// <summary>
        /// 设备类型分类
        /// </summary>
        [Label("设备类型")]
        public static readonly Property<string> TypeCategoryProperty = P<EquipModelCriteria>.Register(e => e.TypeCategory);
        public string TypeCategory { get { return this.GetProperty(TypeCategoryProperty); } set { this.SetProperty(TypeCategoryProperty, value); } }

        /// <summary>
        /// The filters reach the query only through this object, so a new filter property has no
        /// effect until the controller reads it.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the runtime service container on every fetch, not
            // cached.
            return AppRuntime.Service.Resolve<EquipController>().GetEquipModelsByCriteria(this);
        }
    }
}

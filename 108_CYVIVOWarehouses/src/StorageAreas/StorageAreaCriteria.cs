/*
 * Holds the query parameters for storage areas; StorageArea's ConditionQueryType attribute names
 * this type. The parameters are a code, a name and an optional warehouse id, each a plain
 * registered property with get and set wrappers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库区查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("库区查询条件")]
    public class StorageAreaCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StorageAreaCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<StorageAreaCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<StorageAreaCriteria>.Register(e => e.WarehouseId);
        /// <summary>
        /// This is a plain nullable double, not a reference registration, so setting it loads no
        /// Warehouse entity. Null is a state distinct from any id.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

    }
}

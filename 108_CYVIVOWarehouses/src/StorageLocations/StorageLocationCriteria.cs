/*
 * Holds the filter values for a storage location query as managed properties: code, name,
 * warehouse id, area id and library type. Each public property is a thin wrapper that reads and
 * writes its value through the static Property registered with
 * P<StorageLocationCriteria>.Register. The value therefore lives in the framework's property store
 * rather than in a backing field.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("库位查询条件")]
    public class StorageLocationCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StorageLocationCriteria>.Register(e => e.Code);
        /// <summary>
        /// Code and Name are plain strings passed straight to SetProperty, with no trimming or case
        /// change in this class.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<StorageLocationCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<StorageLocationCriteria>.Register(e => e.WarehouseId);
        /// <summary>
        /// Nullable, unlike the non-nullable double ids on the storage location entities, so this
        /// criterion can hold null.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly Property<double?> AreaIdProperty = P<StorageLocationCriteria>.Register(e => e.AreaId);
        /// <summary>
        /// Same nullable double shape as WarehouseId, here for the area id.
        /// </summary>
        public double? AreaId
        {
            get { return GetProperty(AreaIdProperty); }
            set { SetProperty(AreaIdProperty, value); }
        }

        /// <summary>
        /// 库类型
        /// </summary>
        [Label("库类型")]
        public static readonly Property<LibraryType?> LibraryTypeProperty = P<StorageLocationCriteria>.Register(e => e.LibraryType);
        /// <summary>
        /// Nullable enum, so the criteria can carry no library type at all, while
        /// StorageLocationData.LibraryType is non-nullable.
        /// </summary>
        public LibraryType? LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
            set { SetProperty(LibraryTypeProperty, value); }
        }

    }
}

using CYVIVO.Domain;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.ZalreFen.Datas
{
    /// <summary>
    /// Storage location (bin), with its position, lock flags and the ERP warehouse mapping.
    /// </summary>
    [Serializable]
    public class StorageLocationData
    {
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否冻结
        /// </summary>
        public bool IsFrozen { get; set; }
        /// <summary>
        /// ERP组织编码
        /// </summary>
        public string ErpInvOrg { get; set; }

        /// <summary>
        /// ERP默认仓库
        /// </summary>
        public double? ErpWarehouseId { get; set; }

        /// <summary>
        /// ERP默认库位
        /// </summary>
        public string ErpLocation { get; set; }


        /// <summary>
        /// Warehouse and area are referred to by id, with their codes and names repeated further
        /// down.
        /// </summary>
        public State State { get; set; }

        /// <summary>
        /// 所属仓库
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 所属仓库类型
        /// </summary>
        public LibraryType LibraryType { get; set; }

        /// <summary>
        /// 所属库区
        /// </summary>
        public double AreaId { get; set; }

        /// <summary>
        /// 是否可入库
        /// </summary>
        public bool IsLayIn { get; set; }

        /// <summary>
        /// 是否可出库
        /// </summary>
        public bool IsPick { get; set; }

        /// <summary>
        /// 是否关注
        /// </summary>
        public bool IsFocus { get; set; }

        /// <summary>
        /// 是否临时货位
        /// </summary>
        public bool IsTemporary { get; set; }

        //来源标识，由接口所确定；
        /// <summary>
        /// 来源标识
        /// </summary>
        public string SourceKey { get; set; }


        /// <summary>
        /// 排号
        /// </summary>
        public int RowNo { get; set; }

        /// <summary>
        /// 层号
        /// </summary>
        public int LayerNo { get; set; }


        /// <summary>
        /// 架号
        /// </summary>
        public int ColumnNo { get; set; }


        /// <summary>
        /// 深度
        /// </summary>
        public int Depth { get; set; }


        /// <summary>
        /// 入锁定
        /// </summary>
        public bool IsInLock { get; set; }


        /// <summary>
        /// 出锁定
        /// </summary>
        public bool IsOutLock { get; set; }


        /// <summary>
        /// 盘点锁定
        /// </summary>
        public bool IsCountLock { get; set; }


        /// <summary>
        /// 暂存样使用
        /// </summary>
        public bool IsBackup { get; set; }

        /// <summary>
        /// 愿意的巷道可能被删了
        /// </summary>
        public double? RoutewayId { get; set; }
        /// <summary>
        /// Marks the deepest slot in the lane given by RoutewayId and Depth.
        /// </summary>
        public bool IsMaxDepth { get; set; }

        /// <summary>
        /// 是否为立体仓库货物存放位置
        /// </summary>
        public bool IsAutomatedStorage { get; set; }

        /// <summary>
        /// 是否默认
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Codes and names copied for display; they are not kept in step with WarehouseId and
        /// AreaId.
        /// </summary>
        public string WarehouseCode { get; set; }
        public string WarehouseName { get; set; }
        public string AreaCode { get; set; }
        public string AreaName { get; set; }
        /// <summary>
        /// 上架方式(最大优先)
        /// </summary>
        public bool IsAllowManualGrounding { get; set; }
        public string ErpWarehouseCode { get; set; }
        public string ErpWarehouseName { get; set; }

        /// <summary>
        /// Time of the last change, usable as a high-water mark for incremental sync.
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}

using CYVIVO.Api;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Devices;
using CYVIVO.WMS;

using System;
using System.Collections.Generic;

namespace CYVIVO.WCS.Interfaces.datas
{
    /// <summary>
    /// 提交agv搬运所需的入参
    /// </summary>
    public class WcsCallAgvData
    {
        public int State { get; set; }

        /// <summary>
        /// The lists below start empty rather than null, so a caller can add to them without a null
        /// check.
        /// </summary>
        public string FromAddress { get; set; }
        /// <summary>
        /// 搬运地址Id列表
        /// 如果需要经过多个站台存放搬运任务Id
        /// </summary>
        public List<double> HandlingAddressIds { get; set; } = new List<double>();
        /// <summary>
        /// 库存列表
        /// </summary>
        public List<CallAgvOnhandData> OnhandDatas { get; set; } = new List<CallAgvOnhandData>();
    }

    /// <summary>
    /// 库存对象(组盘使用)
    /// </summary>
    [Serializable]
    public class CallAgvOnhandData
    {
        public string ItemCode { get; set; }

        public string ItemName { get; set; }

        public string LotCode { get; set; }

        public string ItemUnitName { get; set; }

        /// <summary>
        /// Decimal rather than double, so quantities such as 0.1 are held exactly.
        /// </summary>
        public decimal Qty { get; set; }
    }
    /// <summary>
    /// 地址和站台组数据
    /// </summary>
    [Serializable]
    public class AddressData
    {
        /// <summary>
        /// 地址编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 地址名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 地址区域编码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 地址工作站实例类型
        /// </summary>
        public string StationType { get; set; }

        /// <summary>
        /// 地址组排序类型（p2p-1、逐层-2、逐列-3）
        /// </summary>
        public int SortType { get; set; }

        /// <summary>
        /// 地址是否收货缓存 
        /// </summary>
        public bool IsReceiveTemp { get; set; }

        /// <summary>
        /// 地址是否系统库位
        /// </summary>
        public bool IsStore { get; set; }

        /// <summary>
        /// 地址是否出货缓存
        /// </summary>
        public bool IsShipTemp { get; set; }

        /// <summary>
        /// 设备属性值(agv主机)
        /// </summary>
        public string DeviceCode { get; set; }
    }

    /// <summary>
    /// Serializable payload for one LPN move between two addresses of a warehouse; nothing here
    /// checks that FromAddr and ToAddr differ or that WarehouseId exists.
    /// </summary>
    [Serializable]
    public class WcsSubmmitData
    {
        public string Lpn { get; set; }

        public string FromAddr { get; set; }

        public string ToAddr { get; set; }

        /// <summary>
        /// ToType is a plain int with no values defined in this type.
        /// </summary>
        public int ToType { get; set; }

        /// <summary>
        /// Warehouse ids are doubles here, as in the endpoints that take warehouseId.
        /// </summary>
        public double WarehouseId { get; set; }
    }

    /// <summary>
    /// 立库业务的设备类型
    /// </summary>
    [Serializable]
    public class ArsEquipType
    {
        /// <summary>
        /// 设备类型ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 设备类型编码
        /// </summary>
        public string Type_Code { get; set; }
        /// <summary>
        /// 设备类型名称
        /// </summary>
        public string Type_Name { get; set; }
    }


    /// <summary>
    /// 立库设备分类型
    /// </summary>
    [Serializable]
    public class ArsEquipAccountGroupByType
    {
        /// <summary>
        /// 设备类型ID
        /// </summary>
        public double Type_Id { get; set; }
        /// <summary>
        /// 设备类型编码
        /// </summary>
        public string Type_Code { get; set; }
        /// <summary>
        /// 设备类型名称
        /// </summary>
        public string Type_Name { get; set; }
        /// <summary>
        /// 设备型号ID
        /// </summary>
        public double Equip_Model_Id { get; set; }
        /// <summary>
        /// 设备列表
        /// </summary>
        public List<ArsEquipAccount> ArsEquipAccountList { get; set; }
    }
    //设备台账
    [Serializable]
    public class ArsEquipAccount
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 设备编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 设备状态
        /// </summary>
        public EquipStateEnum State { get; set; }
        /// <summary>
        /// 设备所在仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// 单个设备的搬运失败次数
        /// </summary>
        public int FailCount { get; set; }
    }
    /// <summary>
    /// 设备的工作信息
    /// </summary>
    [Serializable]
    public class ArsEquipWorkInfo
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 设备编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 设备状态
        /// </summary>
        public EquipStateEnum State { get; set; }
        /// <summary>
        /// 设备所在仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public string Type_Code { get; set; }
        /// <summary>
        /// 设备当前地址
        /// </summary>
        public string Current_Address { get; set; }
        /// <summary>
        /// 设备目的地址
        /// </summary>
        public string Destination_Address { get; set; }
        /// <summary>
        /// 当前指令的LPN
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 任务号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 单次待搬送的LPN数据
        /// </summary>
        public List<string> WaitLpn { get; set; }
        /// <summary>
        /// 已搬送的LPN个数
        /// </summary>
        public int CompleteLpnQty { get; set; }
        /// <summary>
        /// 单个设备的搬运失败次数
        /// </summary>
        public int FailCount { get; set; }
        /// <summary>
        /// 可能返回多条备料任务的LPN
        /// </summary>
        public List<Item> Items { get; set; } = new List<Item>();
    }

    /// <summary>
    /// Items in ArsEquipWorkInfo starts as an empty list, whereas ArsEquipAccountList in
    /// ArsEquipAccountGroupByType has no initializer and stays null unless set.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemNo { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
    }

    /// <summary>
    /// Result of the LPN scan for a move into automated storage. The lists start empty and
    /// IsToStation starts false, so an unfilled result still serializes with empty lists, not
    /// nulls.
    /// </summary>
    public class LpnMoveLiKuData
    {
        /// <summary>
        /// 移动调度单据号（如：MV+yyyyMMdd+4位流水），如果创建移动失败，返回空
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// TargetLoc has no default and stays null unless the scan sets it.
        /// </summary>
        public string TargetLoc { get; set; }

        public bool IsToStation { get; set; } = false;
        /// <summary>
        /// 库存和移动相关信息
        /// </summary>
        public List<PackOnhandData> PackOnhandDatas { get; set; } = new List<PackOnhandData>();
        /// <summary>
        /// 可以移动到的工作站
        /// </summary>
        public List<string> Stations { get; set; } = new List<string>();
    }
}

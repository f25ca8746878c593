/*
 * Four read-only portal endpoints serve incremental downloads of warehouse master data: warehouses
 * with their assigned employees, ERP warehouses, storage areas and storage locations. Each one
 * takes a cutoff time and queries one entity type for rows whose UpdateDate is at or after that
 * cutoff, eager-loading view properties. It then copies each row field by field into a flat data
 * object and returns the list. The methods share no state and can be called in any order. Each
 * output object carries the entity's UpdateDate as UpdateTime.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.ZalreFen.Datas;

using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ZalreFen.Portal.Query
{
    /// <summary>
    /// Every method here builds its result from a fresh query per call and keeps nothing between
    /// calls.
    /// </summary>
    public class WareHouseQueryController : DomainController
    {
        [ApiService("获取仓库列表")]
        [return: ApiReturn("仓库信息列表")]
        public virtual List<WareHouseInfoData> PortalGetWareHouses([ApiParameter("更新时间")]DateTime lastUpateDate)
        {
            
            var wareHouses = new List<WareHouseInfoData>();
            IEntityQueryer<CYVIVO.Warehouses.Warehouse > whQueryer = this.Query<CYVIVO.Warehouses.Warehouse>();
           // Filters on the same UpdateDate that is later copied into UpdateTime, so the caller
           // can take a value from the returned data as the next cutoff.
           whQueryer.Where(p=>p.UpdateDate>= lastUpateDate);
            // ToList runs the query. The load option asks for view properties to be filled in the
            // same load, rather than leaving them to the mapping below.
            foreach (var item in whQueryer.ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty()))
            {
                var wareData = new WareHouseInfoData();
                wareData.Code = item.Code;
                wareData.Name = item.Name;
                wareData.Category = item.Category;
                wareData.SimpleCode = item.SimpleCode;
                wareData.IsFrozen = item.IsFrozen;
                wareData.State = item.State;
                wareData.SourceKey = item.SourceKey;
                wareData.LibraryType = item.LibraryType;
                wareData.UpdateTime = item.UpdateDate;

                // The object is added before its employee list is filled. Because the list holds
                // the reference, employees added afterwards still appear in the returned item.
                wareHouses.Add(wareData);

                // A new list is created for each warehouse, so a warehouse with no employees
                // returns an empty list rather than null.
                wareData.WareHouseEmpleInfo = new List<WareEmpleInfoData>();
                foreach (var emple in item.EmployeeList)
                {
                    var emplyData = new WareEmpleInfoData();
                    // Each employee link is flattened into its employee code, warehouse id and
                    // employee id. No other fields of the link are passed on.
                    emplyData.EmplyCode = emple.EmployeeCode;
                    emplyData.WareHouseId = emple.WarehouseId;
                    emplyData.EmployeeId = emple.EmployeeId;
                    wareData.WareHouseEmpleInfo.Add(emplyData);


                }

            }
          
            return wareHouses;
        }
        [ApiService("获取ERP子库列表")]
        [return: ApiReturn("ERP子库信息列表")]
        public virtual List<ErpWarehouseData> PortalGetErpWarehouses([ApiParameter("更新时间")]DateTime lastUpdateDate)
        {
            var erpWarehouseDatas = new List<ErpWarehouseData>();
            // The query runs once in ToList, and List.ForEach then maps the loaded rows in memory.
            // An empty result returns an empty list.
            this.Query<CYVIVO.Warehouses.ErpWarehouse>().Where(p=>p.UpdateDate>=lastUpdateDate).ToList(loadOption:new EagerLoadOptions().LoadWithViewProperty()).ForEach(p =>
            {
                var erpWarehouseData = new ErpWarehouseData();
                erpWarehouseData.Id = p.Id;
                erpWarehouseData.Code = p.Code;
                erpWarehouseData.Name = p.Name;
                erpWarehouseData.IsScan = p.IsScan;
                // The warehouse code and name come from the ERP warehouse row itself, so the
                // caller does not need a separate warehouse lookup.
                erpWarehouseData.WarehouseCode = p.WarehouseCode;
                erpWarehouseData.WarehouseName = p.WarehouseName;
                erpWarehouseData.StorageAreaId = p.StorageAreaId;
                erpWarehouseData.StorageLocationId = p.StorageLocationId;

                erpWarehouseData.WmsInvOrg = p.WmsInvOrg;
                erpWarehouseData.State = p.State;
                erpWarehouseData.ErpOrgId = p.ErpOrgId;
                erpWarehouseData.ErpOrgCode = p.ErpOrgCode;
                erpWarehouseData.ErpOrgName = p.ErpOrgName;
                erpWarehouseData.UpdateTime = p.UpdateDate;
                erpWarehouseDatas.Add(erpWarehouseData);
            });
            return erpWarehouseDatas;
        }
        [ApiService("获取库区列表")]
        [return: ApiReturn("库区信息列表")]
        public virtual List<StorageAreaData> PortalGetStorageAreas([ApiParameter("更新时间")]DateTime lastUpdateDate)
        {
            var storageAreaDatas = new List<StorageAreaData>();
          
            // Areas coded STAGE or PICKTO are left out in the query itself, so they never reach
            // the mapping. An area updated after the cutoff but carrying one of these codes is
            // still left out.
            this.Query<CYVIVO.Warehouses.StorageArea>().Where(p => p.UpdateDate >= lastUpdateDate && p.Code != "STAGE" && p.Code != "PICKTO").ToList(loadOption:new EagerLoadOptions().LoadWithViewProperty()).ForEach(p =>
            {
                var storageAreaDatao = new StorageAreaData();
                storageAreaDatao.Id = p.Id;
                storageAreaDatao.Code = p.Code;
                storageAreaDatao.Name = p.Name;
                storageAreaDatao.IsFrozen = p.IsFrozen;
                storageAreaDatao.WarehouseId = p.WarehouseId;
                storageAreaDatao.WarehouseCode = p.WarehouseCode;
                storageAreaDatao.WarehouseName = p.WarehouseName;
                storageAreaDatao.LibraryType = p.LibraryType;
                storageAreaDatao.State = p.State;
                // Both the area's own frozen flag and the frozen flag of its warehouse are passed
                // on, so the caller has both values.
                storageAreaDatao.IsWarehouseFrozen = p.IsWarehouseFrozen;
                storageAreaDatao.IsAutomatedArea = p.IsAutomatedArea;
                storageAreaDatao.GroundingType = p.GroundingType;
                storageAreaDatao.IsAllowManualGrounding = p.IsAllowManualGrounding;
                storageAreaDatao.UpdateTime = p.UpdateDate;
                storageAreaDatas.Add(storageAreaDatao);
            });
            return storageAreaDatas;
        }
        [ApiService("获取库位列表")]
        [return: ApiReturn("库位库位列表")]
        public virtual List<StorageLocationData> PortalGetStoLocations([ApiParameter("更新时间")]DateTime lastUpdateDate)
        {
          
            var stoLocaDatas = new List<StorageLocationData>();
            // Unlike the area query, this one has no code filter. Locations inside STAGE or PICKTO
            // areas are still returned, and their AreaId can point at an area that the area query
            // leaves out.
            this.Query<CYVIVO.Warehouses.StorageLocation>().Where(p=>p.UpdateDate>= lastUpdateDate).ToList(loadOption: new EagerLoadOptions().LoadWithViewProperty()).ForEach(p =>
            {
                var stoLocaData = new StorageLocationData();
                stoLocaData.Id = p.Id;
                stoLocaData.Code = p.Code;
                stoLocaData.Name = p.Name;
                stoLocaData.IsFrozen = p.IsFrozen;
                stoLocaData.ErpInvOrg = p.ErpInvOrg;
                stoLocaData.ErpWarehouseId = p.ErpWarehouseId;
                stoLocaData.ErpLocation = p.ErpLocation;
                stoLocaData.State = p.State;
                stoLocaData.WarehouseId = p.WarehouseId;
                stoLocaData.LibraryType = p.LibraryType;
                stoLocaData.AreaId = p.AreaId;
                stoLocaData.IsLayIn = p.IsLayIn;
                stoLocaData.IsPick = p.IsPick;
                stoLocaData.IsFocus = p.IsFocus;
                stoLocaData.IsTemporary = p.IsTemporary;
                stoLocaData.SourceKey = p.SourceKey;
                // Row, layer, column and depth are copied unchanged. This method does not validate
                // or convert them.
                stoLocaData.RowNo = p.RowNo;
                stoLocaData.LayerNo = p.LayerNo;
                stoLocaData.ColumnNo = p.ColumnNo;
                stoLocaData.Depth = p.Depth;
                stoLocaData.IsInLock = p.IsInLock;
                stoLocaData.IsOutLock = p.IsOutLock;
                stoLocaData.IsBackup = p.IsBackup;
                stoLocaData.RoutewayId = p.RoutewayId;
                stoLocaData.IsMaxDepth = p.IsMaxDepth;
                stoLocaData.IsAutomatedStorage = p.IsAutomatedStorage;
                stoLocaData.IsDefault = p.IsDefault;
                stoLocaData.WarehouseCode = p.WarehouseCode;
                stoLocaData.WarehouseName = p.WarehouseName;
                stoLocaData.AreaCode = p.AreaCode;
                stoLocaData.AreaName = p.AreaName;
                stoLocaData.IsAllowManualGrounding = p.IsAllowManualGrounding;
                stoLocaData.ErpWarehouseCode = p.ErpWarehouseCode;
                stoLocaData.ErpWarehouseName = p.ErpWarehouseName;
                // As in every method here, UpdateTime is filled from UpdateDate, the field the
                // cutoff tests.
                stoLocaData.UpdateTime = p.UpdateDate;
                stoLocaDatas.Add(stoLocaData);
                
            });
            return stoLocaDatas;
        }
        
    }
}

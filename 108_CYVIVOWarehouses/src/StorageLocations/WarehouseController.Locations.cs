/*
 * Storage-location lookups and checks for the warehouse controller, all built on
 * Query<StorageLocation>() with conditions on warehouse, code, Id, area and flags. Many methods
 * are thin forwards to a few core ones: GetStorageLocation(warehouseId, code), GetLocByCode,
 * GetStorageLocations by Ids, and GetEffectiveLocation, where "effective" means State.Enable and
 * not frozen. A null or empty input list returns a new empty EntityList without a query, and a
 * null or empty code returns null. Check and Validate methods throw ValidationException with
 * localized messages; the last two methods write data, one saving freeze reasons and one setting
 * the frozen flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位的查询与校验
    /// </summary>
    public partial class WarehouseController
    {
        /// <summary>
        /// 仓库内按编码取库位
        /// </summary>
        public virtual StorageLocation GetStorageLocation(double warehouseId, string code)
        {
            // An empty code returns null before any query runs. The query has no ordering, so if a
            // warehouse held two locations with the same code, nothing here fixes which one comes
            // back.
            if (string.IsNullOrEmpty(code)) return null;
            return Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按编码取库位（各仓库都有时取第一个）
        /// </summary>
        public virtual StorageLocation GetStorageLocation(string code)
        {
            return GetLocByCode(code);
        }

        /// <summary>
        /// 按编码取库位（各仓库都有时取第一个）
        /// </summary>
        public virtual StorageLocation GetLocByCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // Ordering by Id makes the result fixed when several warehouses share a code:
            // locations with Ids 12 and 7, both coded A-01-01, give the one with Id 7.
            return Query<StorageLocation>().Where(p => p.Code == code).OrderBy(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 仓库内按编码取库位（参数顺序：编码在前）
        /// </summary>
        public virtual StorageLocation GetLocation(string code, double warehouseId)
        {
            // Only the argument order differs; the result is the same as
            // GetStorageLocation(warehouseId, code).
            return GetStorageLocation(warehouseId, code);
        }

        /// <summary>
        /// 按 Id 取库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocations(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            // Duplicates are removed first, so [5, 5, 9] queries two Ids and yields at most two
            // locations; the result does not follow the order of the input.
            if (ids == null || ids.Count == 0) return new EntityList<StorageLocation>();
            var distinct = ids.Distinct().ToList();
            return Query<StorageLocation>().Where(p => distinct.Contains(p.Id)).ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 按编码取库位（所有仓库）
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocations(List<string> codes, EagerLoadOptions eagerLoadOptions = null)
        {
            if (codes == null || codes.Count == 0) return new EntityList<StorageLocation>();
            // Null or empty codes are dropped and duplicates removed before the query; all
            // warehouses are searched, so one code can match several locations.
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            return Query<StorageLocation>().Where(p => distinct.Contains(p.Code)).ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 仓库内按编码取库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocations(double warehouseId, List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<StorageLocation>();
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            // Codes are cleaned the same way as in the overload above, but the search is limited
            // to one warehouse and nothing is eagerly loaded.
            return Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && distinct.Contains(p.Code)).ToList();
        }

        /// <summary>
        /// 由调用方加条件查询库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocations(Action<IEntityQueryer<StorageLocation>> queryAction, EagerLoadOptions eagerLoadOptions = null)
        {
            var query = Query<StorageLocation>();
            // A null action leaves the query without conditions, so every location is returned;
            // the action adds its conditions to this queryer before ToList runs.
            queryAction?.Invoke(query);
            return query.ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 盘点范围内的库位：仓库编码、库区 Id、库位 Id 都是以分号（或逗号）分隔的文本，为空的不过滤；onlyEnable 时只取可用且未冻结的库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocations(string warehouses, string areaIds, string locationIds, bool onlyEnable)
        {
            var query = Query<StorageLocation>();
            // Each filter applies only when its text yields at least one entry, so a null or blank
            // argument leaves that field unfiltered.
            var whCodes = SplitText(warehouses);
            if (whCodes.Count > 0)
            {
                // Warehouse codes are first turned into Ids with a separate query, because
                // locations store WarehouseId rather than the warehouse code.
                var whIds = Query<Warehouse>().Where(p => whCodes.Contains(p.Code)).ToList().Select(p => p.Id).ToList();
                query.Where(p => whIds.Contains(p.WarehouseId));
            }
            var areas = SplitIds(areaIds);
            // Area and location Ids come through SplitIds, so tokens that are not numbers are
            // skipped; if none of them parse, that field is left unfiltered.
            if (areas.Count > 0) query.Where(p => areas.Contains(p.AreaId));
            var locs = SplitIds(locationIds);
            if (locs.Count > 0) query.Where(p => locs.Contains(p.Id));
            // With onlyEnable, only State.Enable locations that are not frozen remain; the result
            // is always ordered by Code.
            if (onlyEnable) query.Where(p => p.State == State.Enable && !p.IsFrozen);
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// Splits on ASCII and full-width semicolons and commas, trims each part, and drops blanks
        /// and duplicates: "A1; A2，，A1" gives ["A1", "A2"]. Null or whitespace text gives an empty
        /// list.
        /// </summary>
        private static List<string> SplitText(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new List<string>();
            return text.Split(new[] { ';', ',', '；', '，' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).Distinct().ToList();
        }

        /// <summary>
        /// Parses each token with double.TryParse and keeps only the tokens that parse: "3;x;5"
        /// gives [3, 5].
        /// </summary>
        private static List<double> SplitIds(string text)
        {
            return SplitText(text).Select(s => double.TryParse(s, out var d) ? d : (double?)null)
                .Where(d => d.HasValue).Select(d => d.Value).ToList();
        }

        /// <summary>
        /// 按编码取库位；给出仓库时只在该仓库内取
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationByCodes(List<string> codes, double? warehouseId = null, EagerLoadOptions eagerLoadOptions = null)
        {
            // Codes are cleaned as in GetStorageLocations. A null warehouseId searches all
            // warehouses; a value adds the warehouse condition.
            if (codes == null || codes.Count == 0) return new EntityList<StorageLocation>();
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            var query = Query<StorageLocation>().Where(p => distinct.Contains(p.Code));
            if (warehouseId.HasValue) query.Where(p => p.WarehouseId == warehouseId.Value);
            return query.ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 按 Id 取库位（带视图属性）
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationList(List<double> ids)
        {
            // Loads view properties, unlike the plain Id overload, which passes no eager-load
            // options.
            return GetStorageLocations(ids, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按 Id 取库位（带视图属性）
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationListByIds(List<double> ids)
        {
            return GetStorageLocationList(ids);
        }

        /// <summary>
        /// 按 Id 取库位（带视图属性）
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationDatas(List<double> ids)
        {
            return GetStorageLocationList(ids);
        }

        /// <summary>
        /// 仓库下的所有库位（带视图属性）
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationByWhIds(List<double> warehouseIds)
        {
            // A null or empty list gives an empty result, and duplicate warehouse Ids are removed
            // before the query.
            if (warehouseIds == null || warehouseIds.Count == 0) return new EntityList<StorageLocation>();
            var distinct = warehouseIds.Distinct().ToList();
            return Query<StorageLocation>().Where(p => distinct.Contains(p.WarehouseId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 给出的库位中的自动化库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetStorageLocationsForAuto(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<StorageLocation>();
            var distinct = ids.Distinct().ToList();
            // Keeps only Ids that exist and have IsAutomatedStorage set; any other Id is absent
            // from the result.
            return Query<StorageLocation>().Where(p => distinct.Contains(p.Id) && p.IsAutomatedStorage).ToList();
        }

        /// <summary>
        /// 库位 Id 到基本数据（Id、编码、名称）的字典
        /// </summary>
        public virtual Dictionary<double, EntityBaseData> GetLocationBaseDataDic(List<double> ids)
        {
            // Ids with no location are missing from the dictionary, and an Id given twice appears
            // only once.
            return GetStorageLocations(ids).ToDictionary(p => p.Id, p => new EntityBaseData { Id = p.Id, Code = p.Code, Name = p.Name });
        }

        /// <summary>
        /// 库位 Id 到库位数据的字典
        /// </summary>
        public virtual Dictionary<double, StorageLocationData> GetStorageLocationDataDic(List<double> ids)
        {
            // View properties are loaded before StorageLocationData.From builds each value; Ids
            // with no location are left out of the dictionary.
            return GetStorageLocations(ids, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => p.Id, p => StorageLocationData.From(p));
        }

        /// <summary>
        /// 仓库内可用的库位：存在、可用、未冻结；checkAreaAndWarehouse 时所在库区与仓库也须可用且未冻结。不满足时返回 null
        /// </summary>
        public virtual StorageLocation GetEffectiveLocation(double warehouseId, string code, bool checkAreaAndWarehouse = false)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // The usable test (State.Enable and not frozen) is part of the query, so a disabled or
            // frozen location comes back as null, just like a missing one.
            var loc = Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.Code == code && p.State == State.Enable && !p.IsFrozen)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // Without checkAreaAndWarehouse, the location is returned without looking at its area
            // or warehouse.
            if (loc == null || !checkAreaAndWarehouse) return loc;
            var area = loc.Area;
            // Area and warehouse are read through the loaded location; a missing, disabled or
            // frozen area or warehouse makes the whole result null even when the location itself
            // is usable.
            if (area == null || area.State != State.Enable || area.IsFrozen) return null;
            var wh = loc.Warehouse;
            if (wh == null || wh.State != State.Enable || wh.IsFrozen) return null;
            return loc;
        }

        /// <summary>
        /// 仓库内按编码取多个可用库位（可用、未冻结）
        /// </summary>
        public virtual EntityList<StorageLocation> GetEffectiveLocations(double warehouseId, List<string> codes)
        {
            if (codes == null || codes.Count == 0) return new EntityList<StorageLocation>();
            // Codes that are missing, disabled or frozen simply don't appear in the result, so
            // compare the result count with the input count to detect them.
            var distinct = codes.Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
            return Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && distinct.Contains(p.Code) && p.State == State.Enable && !p.IsFrozen)
                .ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 可用库位的 Id，不可用时为 null
        /// </summary>
        public virtual double? GetEffectiveLocationId(double warehouseId, string code)
        {
            // Uses the default checkAreaAndWarehouse of false, so only the location's own state
            // counts.
            return GetEffectiveLocation(warehouseId, code)?.Id;
        }

        /// <summary>
        /// 可用库位的 Id：已给出的库位就是这个编码时直接用它（省一次查询），否则按编码查
        /// </summary>
        public virtual double? GetEffectiveLocationId2(double warehouseId, string code, StorageLocation location)
        {
            // When the passed location has this code and warehouse, its in-memory State and
            // IsFrozen decide the answer and no query runs; for example, a loaded frozen location
            // gives null at once. Otherwise the lookup goes through GetEffectiveLocationId.
            // Neither path looks at the area or the warehouse.
            if (location != null && location.Code == code && location.WarehouseId == warehouseId)
                return location.State == State.Enable && !location.IsFrozen ? location.Id : (double?)null;
            return GetEffectiveLocationId(warehouseId, code);
        }

        /// <summary>
        /// 可用库位的数据，不可用时为 null
        /// </summary>
        public virtual StorageLocationData GetEffectiveStorageLocationData(double warehouseId, string code)
        {
            return StorageLocationData.From(GetEffectiveLocation(warehouseId, code));
        }

        /// <summary>
        /// 补货用：仓库内的可用库位
        /// </summary>
        public virtual StorageLocation GetEffectiveLocationsForReplensh(double warehouseId, string code)
        {
            return GetEffectiveLocation(warehouseId, code);
        }

        /// <summary>
        /// 仓库内可用的拣货库位；codes 为空时取全部
        /// </summary>
        public virtual EntityList<StorageLocation> GetEffectivePickLocations(double warehouseId, List<string> codes)
        {
            // Only locations flagged IsPick count. A null or empty codes list leaves out the code
            // condition and returns every usable pick location of the warehouse.
            var query = Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.IsPick && p.State == State.Enable && !p.IsFrozen);
            if (codes != null && codes.Count > 0)
            {
                var distinct = codes.Distinct().ToList();
                query.Where(p => distinct.Contains(p.Code));
            }
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 仓库内可用的非拣货库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableNotPickStorageLocations(double warehouseId)
        {
            // Inverts the pick filter: IsPick is false, and the location is enabled and not
            // frozen, ordered by Code.
            return Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && !p.IsPick && p.State == State.Enable && !p.IsFrozen)
                .OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 可用的非拣货库位，不是时为 null
        /// </summary>
        public virtual StorageLocation GetEnableNotPickStorageLocation(double id)
        {
            // Returns null when the Id is missing or the location is a pick location, disabled or
            // frozen.
            return Query<StorageLocation>().Where(p => p.Id == id && !p.IsPick && p.State == State.Enable && !p.IsFrozen).FirstOrDefault();
        }

        /// <summary>
        /// 仓库内可用的库位：按编码或名称（包含）、库区过滤；isEntity 时只取实体库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableStorageLocations(double warehouseId, string keyword, double? areaId = null, PagingInfo pagingInfo = null, bool isEntity = false, EagerLoadOptions eagerLoadOptions = null)
        {
            var query = Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable && !p.IsFrozen);
            // The keyword matches as a substring of either the code or the name.
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            if (areaId.HasValue) query.Where(p => p.AreaId == areaId.Value);
            // isEntity keeps only LibraryType.Physics locations; a null pagingInfo or
            // eagerLoadOptions is passed straight to ToList.
            if (isEntity) query.Where(p => p.LibraryType == LibraryType.Physics);
            return query.OrderBy(p => p.Code).ToList(pagingInfo, eagerLoadOptions);
        }

        /// <summary>
        /// 仓库内可用的某拣货类型的库位（PICKTO：拣货库位），按编码排序
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableStorageLocations(double warehouseId, PickType pickType)
        {
            var query = Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.State == State.Enable && !p.IsFrozen);
            // Only PickType.PICKTO narrows the result to IsPick locations; any other pick type
            // returns every usable location of the warehouse.
            if (pickType == PickType.PICKTO) query.Where(p => p.IsPick);
            return query.OrderBy(p => p.Code).ToList();
        }

        /// <summary>
        /// 仓库内可用的库位（分页）；isEntity 时只取实体库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableStorageLocationDatas(double warehouseId, string keyword, PagingInfo pagingInfo, bool isEntity)
        {
            return GetEnableStorageLocations(warehouseId, keyword, null, pagingInfo, isEntity, null);
        }

        /// <summary>
        /// 仓库内可用的自动化库位，按编码或名称（包含）过滤；isEntity 时只取实体库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetIsAutoMatedEnableStorageLocationDatas(double warehouseId, string keyword, PagingInfo pagingInfo, bool isEntity)
        {
            // Same shape as GetEnableStorageLocations, but requires IsAutomatedStorage and has no
            // area filter.
            var query = Query<StorageLocation>().Where(p => p.WarehouseId == warehouseId && p.IsAutomatedStorage && p.State == State.Enable && !p.IsFrozen);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            if (isEntity) query.Where(p => p.LibraryType == LibraryType.Physics);
            return query.OrderBy(p => p.Code).ToList(pagingInfo);
        }

        /// <summary>
        /// 库区内可用的库位，按编码或名称（包含）过滤
        /// </summary>
        public virtual EntityList<StorageLocation> GetEnableAreaStorageLocations(double areaId, string keyword, PagingInfo pagingInfo = null)
        {
            // Filters by area alone, not by warehouse; the keyword is a substring match on code or
            // name.
            var query = Query<StorageLocation>().Where(p => p.AreaId == areaId && p.State == State.Enable && !p.IsFrozen);
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            return query.OrderBy(p => p.Code).ToList(pagingInfo);
        }

        /// <summary>
        /// 仓库的暂存区库位（编码 STAGE）
        /// </summary>
        public virtual StorageLocation GetStageStorageLocation(double warehouseId)
        {
            // Looks up the location whose code equals StageCode in the given warehouse; returns
            // null when the warehouse has none.
            return GetStorageLocation(warehouseId, StageCode);
        }

        /// <summary>
        /// 各仓库的暂存区库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetStageStorageLocations(List<double> warehouseIds)
        {
            // One query covers all warehouses through GetLocationsByCode; a warehouse without such
            // a location adds nothing to the result.
            return GetLocationsByCode(warehouseIds, StageCode);
        }

        /// <summary>
        /// 仓库的拣货目标库位（编码 PICKTO）
        /// </summary>
        public virtual StorageLocation GetPickToStorageLocation(double warehouseId)
        {
            return GetStorageLocation(warehouseId, PickToCode);
        }

        /// <summary>
        /// 各仓库的拣货目标库位
        /// </summary>
        public virtual EntityList<StorageLocation> GetPickToStorageLocation(List<double> warehouseIds)
        {
            return GetLocationsByCode(warehouseIds, PickToCode);
        }

        /// <summary>
        /// 仓库的拣货目标库位
        /// </summary>
        public virtual StorageLocation GetPickToLoction(double warehouseId)
        {
            return GetPickToStorageLocation(warehouseId);
        }

        private EntityList<StorageLocation> GetLocationsByCode(List<double> warehouseIds, string code)
        {
            // Shared by the stage and pick-to lookups: a null or empty list gives an empty result,
            // duplicates are removed, and every location with exactly this code in those
            // warehouses is returned.
            if (warehouseIds == null || warehouseIds.Count == 0) return new EntityList<StorageLocation>();
            var distinct = warehouseIds.Distinct().ToList();
            return Query<StorageLocation>().Where(p => distinct.Contains(p.WarehouseId) && p.Code == code).ToList();
        }

        /// <summary>
        /// 仓库编码下是否有这个编码的库位
        /// </summary>
        public virtual bool CheckIsExistLoction(string warehouseCode, string locCode)
        {
            // The warehouse is resolved by code first; an unknown warehouse or an empty location
            // code gives false. Any() only tests existence, so a disabled or frozen location still
            // counts.
            var wh = GetWarehouseByCode(warehouseCode);
            if (wh == null || string.IsNullOrEmpty(locCode)) return false;
            return Query<StorageLocation>().Where(p => p.WarehouseId == wh.Id && p.Code == locCode).Any();
        }

        /// <summary>
        /// 校验仓库内的库位存在且可用，返回它；isEntity 时还须是实体库位
        /// </summary>
        public virtual StorageLocation CheckLoctaion(double warehouseId, string locCode, bool isEntity = false)
        {
            // The checks run in order: missing, then disabled or frozen, then not physical when
            // isEntity. The first failure throws, so a missing location never reaches the state
            // message.
            var loc = GetStorageLocation(warehouseId, locCode);
            if (loc == null) throw new ValidationException("库位[{0}]不存在".L10nFormat(locCode));
            if (loc.State != State.Enable || loc.IsFrozen) throw new ValidationException("库位[{0}]已冻结或已禁用".L10nFormat(locCode));
            if (isEntity && loc.LibraryType != LibraryType.Physics) throw new ValidationException("库位[{0}]不是实体库位".L10nFormat(locCode));
            return loc;
        }

        /// <summary>
        /// 按编码取库位并校验存在
        /// </summary>
        public virtual StorageLocation ValidateAndGetLocation(string locCode)
        {
            // Uses GetLocByCode, so the code is searched across all warehouses and the lowest Id
            // wins; state and the frozen flag are not checked.
            var loc = GetLocByCode(locCode);
            if (loc == null) throw new ValidationException("库位[{0}]不存在".L10nFormat(locCode));
            return loc;
        }

        /// <summary>
        /// 目标库位编码不能为空
        /// </summary>
        public virtual void ValidateTargetLocationNotNull(string locCode)
        {
            // A whitespace-only code also fails, because IsNullOrWhiteSpace is used.
            if (string.IsNullOrWhiteSpace(locCode)) throw new ValidationException("目标库位不能为空".L10N());
        }

        /// <summary>
        /// 目标库位须存在且可用
        /// </summary>
        public virtual void ValidateTargetLocationNotNull(StorageLocation location, string locCode)
        {
            // Only null is tested. The message covers missing, frozen and disabled locations, so
            // pass the result of a lookup that returns null in all three cases, such as
            // GetEffectiveLocation.
            if (location == null) throw new ValidationException("目标库位[{0}]不存在或者已冻结或已禁用".L10nFormat(locCode));
        }

        /// <summary>
        /// 库位编码不能为空
        /// </summary>
        public virtual void ValidateLocationNotNull(string locCode)
        {
            if (string.IsNullOrWhiteSpace(locCode)) throw new ValidationException("库位不能为空".L10N());
        }

        /// <summary>
        /// 仓库须有拣货目标库位
        /// </summary>
        public virtual void ValidatePickToLocatopmNotNull(StorageLocation pickToLocation)
        {
            // Throws when the pick-to lookup found nothing; the message includes PickToCode.
            if (pickToLocation == null) throw new ValidationException("仓库没有维护拣货目标库位[{0}]".L10nFormat(PickToCode));
        }

        /// <summary>
        /// 目标库位须是发货暂存（集中）库位：库位本身或它的作业设置标为发货暂存。编码为空时不校验
        /// </summary>
        public virtual void ValidateIsFocusLocation(double warehouseId, string locCode)
        {
            // An empty code skips the check entirely.
            if (string.IsNullOrEmpty(locCode)) return;
            var loc = GetStorageLocation(warehouseId, locCode);
            if (loc == null) throw new ValidationException("库位[{0}]不存在".L10nFormat(locCode));
            // The location's own IsFocus flag is checked first. Only when it is false are the
            // operation settings loaded by location Id, and their IsFocus then decides. Missing
            // settings count as not a shipping-staging location.
            if (loc.IsFocus) return;
            var op = GetStorageLocationOperation(loc.Id);
            if (op == null || !op.IsFocus) throw new ValidationException("库位[{0}]不是发货暂存库位".L10nFormat(locCode));
        }

        /// <summary>
        /// 给出的库位中允许手工上架（所在库区允许）的库位 Id
        /// </summary>
        public virtual List<double> GetIsAllowManualGroundingLocs(List<double> locIds)
        {
            // View properties are loaded before IsAllowManualGrounding is read; Ids with no
            // location are dropped.
            return GetStorageLocations(locIds, new EagerLoadOptions().LoadWithViewProperty())
                .Where(p => p.IsAllowManualGrounding).Select(p => p.Id).ToList();
        }

        /// <summary>
        /// 库位是否允许手工上架（取所在库区的设置）；库位不存在时为 false
        /// </summary>
        public virtual bool GetLocIsAllowManualGrounding(double locId)
        {
            // True only when the location exists and allows manual put-away, because otherwise the
            // filtered list is empty.
            return GetIsAllowManualGroundingLocs(new List<double> { locId }).Any();
        }

        /// <summary>
        /// 给出的库位是否都允许手工上架；一个库位也没找到时为 false
        /// </summary>
        public virtual bool GetLocationsIsAllowManualGrounding(List<double> locIds)
        {
            // Ids with no location are ignored: for Ids [1, 2], where 2 does not exist and 1
            // allows manual put-away, the result is true. An input that matches no location gives
            // false through the Count check.
            var locs = GetStorageLocations(locIds, new EagerLoadOptions().LoadWithViewProperty());
            return locs.Count > 0 && locs.All(p => p.IsAllowManualGrounding);
        }

        /// <summary>
        /// 为每个库位记下一条冻结原因
        /// </summary>
        public virtual void BatchInsertLocFrozenReason(List<double> locationIds, FrozenReason frozenReason, string description)
        {
            if (locationIds == null || locationIds.Count == 0) return;
            var list = new EntityList<StorageLocationFrozenReason>();
            // Duplicate Ids get one record each. All records share the same reason and description
            // and are saved together in one RF.Save call. The locations' IsFrozen flag is not
            // changed here; UpdateLocIsFrozen does that.
            foreach (var id in locationIds.Distinct())
            {
                list.Add(new StorageLocationFrozenReason { StorageLocationId = id, FrozenReason = frozenReason, Description = description });
            }
            RF.Save(list);
        }

        /// <summary>
        /// 库位上的冻结：设为冻结
        /// </summary>
        public virtual void UpdateLocIsFrozen(double locId)
        {
            // Runs a single database update that sets IsFrozen to true for this Id without loading
            // the entity; no freeze reason is recorded.
            DB.Update<StorageLocation>().Set(p => p.IsFrozen, true).Where(p => p.Id == locId).Execute();
        }
    }
}

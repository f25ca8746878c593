/*
 * Data carriers for package assignment: a package with its order, entity type, current and
 * optional previous PackageState and target location code; an assigned quantity tied to assignment
 * detail numbers and a location code; and per-location count, sort, depth and route values.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common.Datas
{
    public class PackAssignData
    {
        public String PackageNo { get; set; }
        public String OrderNo { get; set; }
        public String EntityType { get; set; }
        public PackageState State { get; set; }
        /// <summary>
        /// Nullable, so a package with no recorded previous state differs from one in any real
        /// state.
        /// </summary>
        public PackageState? LastState { get; set; }
        /// <summary>
        /// 目标库位编码
        /// </summary>
        public String TargetStorageLocation { get; set; }
    }
    public class AssignPackageData
    {
        public String PackageNo { get; set; }
        public decimal AssignQty { get; set; }
        public int XPlateQty { get; set; }
        public String AssignDtlNo { get; set; }
        public String AssignSecondDtlNo { get; set; }
        public String LocCode { get; set; }
    }
    public class AssignPackageNoData
    {
        public int ItemCount { get; set; }
        public double LocId { get; set; }
        public int SortNo { get; set; }
        public bool IsMaxDeep { get; set; }
        public int RouteNo { get; set; }
    }
}

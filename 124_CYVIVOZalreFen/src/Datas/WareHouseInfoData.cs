/*
 * Serializable warehouse record with code, name, category, freeze flag, library type, source key
 * and state. It also holds a list of WareEmpleInfoData rows that link employees to the warehouse
 * by id.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class WareHouseInfoData
    {

        public string Code { get; set; }

        public string Name { get; set; }

        public string  Category { get; set; }

        public string SimpleCode { get; set; }

        public bool IsFrozen { get; set; }

        public LibraryType LibraryType { get; set; }

        public string SourceKey { get; set; }

        public State State { get; set; }

        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// The element type is also Serializable, which binary serialization of the parent needs.
        /// The list itself is null until assigned.
        /// </summary>
        public List<WareEmpleInfoData> WareHouseEmpleInfo { get; set; }

    }

    [Serializable]
    public class WareEmpleInfoData
    {

        public double EmployeeId { get; set; }

        public double WareHouseId { get; set; }

        public string EmplyCode { get; set; }


    }
}

/*
 * Values GetDepartInfo returns: a generated code segment, the factory, and the management and use
 * departments as ids and names, left null when not found.
 */
using System;

namespace CYVIVO.EMS.EquipPOs
{
    [Serializable]
    public class EquipPODepartInfo
    {
        public string Code { get; set; }

        public double? FactoryId { get; set; }

        public string FactoryName { get; set; }

        public double? OaManageDepartmentId { get; set; }

        public string OaManageDepartment { get; set; }

        public double? OaUseDepartmentId { get; set; }

        public string OaUseDepartment { get; set; }
    }
}

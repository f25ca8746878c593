/*
 * Serializable shape for resource groups: factory and process type filters, an optional group id,
 * and the group's child Facility list.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Common.Facilitys
{
    [Serializable]
    public class FacilityGroup
    {
        public double FactoryId { get; set; }

        public double ProcessTechTypeId { get; set; }
        /// <summary>
        /// 不为空查询某个资源组；为空，查询工厂下某个模组下的资源组
        /// </summary>
        public double? ResourceGroupID { get; set; }
        /// <summary>
        /// 资源组子节点资源
        /// </summary>
        public List<Facility> GroupDetailList  { get; set; }

    }
}

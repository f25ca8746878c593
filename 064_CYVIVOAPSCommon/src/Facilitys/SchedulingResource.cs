/*
 * Flat serializable copy of a scheduling resource, with mostly the same fields as
 * SchedulingResourceViewModel plus group and factory names. It has no persistence or reference
 * loading. Unlike Facility, it has no permission, visibility or child list.
 */
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.APS.Common.Facilitys
{
    [Serializable]
    public class SchedulingResource
    {
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public int Qty { get; set; }

        public double? WorkShopId { get; set; }

        public string WorkShopName { get; set; }

        public double GroupID { get; set; }

        public String GroupName { get; set; }

        public string GroupCode { get; set; }

        /// <summary>
        /// FactoryId and WorkShopId are nullable here, while Facility stores them as plain doubles;
        /// GroupID is not nullable.
        /// </summary>
        public double? FactoryId { get; set; }

        public string FactoryName { get; set; }

        public double ProcessTechTypeId { get; set; }

        public AlgorithmMarking AlgorithmMarking { get; set; }

        public AutomationType? AutomationType { get; set; }

        public int Sequence { get; set; }

        public bool IsOutMade { get; set; }

        /// <summary>
        /// 父级
        /// </summary>
        public double? ParentResourceId { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string ResourceType { get; set; }


    }
}

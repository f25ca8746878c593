/*
 * Serializable record of a resource's id, factory, process type, outsourcing flag and
 * ResourceState, with no logic of its own.
 */
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.APS.Common.Facilitys
{
    [Serializable]
    public class FacilityVerification
    {
        public double ID { get; set; }

        public double FactoryId { get; set; }

        public double ProcessTechTypeId { get; set; }

        public bool IsOutMade { get; set; }

        public ResourceState State { get; set; }
    }
}

/*
 * Serializable holder of four numeric type identifiers, for fixture, ingot cylinder, partition and
 * stretch film, each stored as a double.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Tech;

namespace CYVIVO.Wpf.MES.ProductionNotes
{
    [Serializable]
    public class AssistData
    {
        public double FixtureTypeId { get; set; }
        public double IngotCylinderTypeId { get; set; }
        public double PartitionTypeId { get; set; }
        public double StretchFilmTypeId { get; set; }
    }
}

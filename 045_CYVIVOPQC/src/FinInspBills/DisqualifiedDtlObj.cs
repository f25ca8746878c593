/*
 * Plain serializable carrier pairing a numeric DataId with an InspectionType string, without
 * managed properties.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.FinInspBills
{
    [Serializable]
    [RootEntity]
    public class DisqualifiedDtlObj
    {
        public double DataId { get; set; }

        public string InspectionType { get; set; }
    }
}

/*
 * ExtInspectionMode adds no members to InspectionMode. It is marked as a root entity shown by Code
 * and is queried through ExtInspectionModeCriteria, an empty query type.
 */
using System;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    [RootEntity]
    [DisplayMember("Code")]
    [ConditionQueryType(typeof(ExtInspectionModeCriteria))]
    [Serializable]
    public class ExtInspectionMode : InspectionMode
    {
    }

    [QueryEntity]
    [Serializable]
    public class ExtInspectionModeCriteria
    {
    }
}

/*
 * Declares a root entity that reuses WipResource unchanged for choosing a back-glue line. It is
 * queried through BackGlueProcWipRescSelCriteria and shows Name as its display text.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Diagnostics;
using System.Linq.Expressions;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System.Data.SqlClient;
using CYVIVO.Common;

namespace CYVIVO.MES.ProductionNotes.ProductNoteShareMachines
{
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(BackGlueProcWipRescSelCriteria))]
    [Label("产线")]
    [DisplayMember("Name")]
    public class BackGlueProcWipRescSelect : WipResource
    {
    }
}

/*
 * Abstract base for import analyses: each subclass turns an import solution and an equipment
 * feeding view model into an AnalyResultBase.
 */
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Elec.MES.FeedingLists.ViewModels;
using System;

namespace CYVIVO.Elec.MES.FeedingLists.Common
{
    [Serializable]
    public abstract class AnalysisBase : IAnalysis
    {
        public abstract AnalyResultBase ExecuteImport(FeedingListImportSolution solution, EquipFeedingListManageViewModel equipFeedingVm);
    }
}

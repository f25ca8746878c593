using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Elec.MES.FeedingLists.ViewModels;

namespace CYVIVO.Elec.MES.FeedingLists.Common
{
    /// <summary>
    ///数据解析
    /// </summary>
    public interface IAnalysis
    {
        /// <summary>
        /// 执行解析
        /// </summary>
        AnalyResultBase ExecuteImport(FeedingListImportSolution solution, EquipFeedingListManageViewModel equipFeedingVm);
    }
}

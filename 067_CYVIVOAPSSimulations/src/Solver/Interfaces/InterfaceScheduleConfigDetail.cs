/*
 * Holds one project's five scheduling handlers, each created by
 * InterfaceScheduleConfig.RegisterRuleParameters through ReflectionHelper.CreateInstance from a
 * type name configured on that project.
 */
namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    /// <summary>
    /// 排程規則各處理器的組合明細
    /// </summary>
    public class InterfaceScheduleConfigDetail
    {

        #region Config Parameters

        public IScheduleAdjusting AdjustingHandle { get; set; }

        public IScheduleChoose ChooseHandle { get; set; }

        public IScheduleGenerating GeneratingHandle { get; set; }

        public IScheduleChooseResult ChooseResultHandle { get; set; }

        public IScheduleUpdating UpdatingHandle { get; set; }

        #endregion

        public InterfaceScheduleConfigDetail()
        {

        }
    }
}

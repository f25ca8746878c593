using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Employees
{
    /// <summary>
    ///   员工状态。
    /// </summary>
    public enum EmployeeStatus
    {
        /// <summary>
        ///   在职。
        /// </summary>
        [Label("在职")] OnTheJob = 0,
        /// <summary>
        ///   离职。
        /// </summary>
        [Label("离职")] Dimission = 1,
        /// <summary>
        ///   同 OnTheJob（有效即在职）。
        /// </summary>
        Valid = OnTheJob
    }
}

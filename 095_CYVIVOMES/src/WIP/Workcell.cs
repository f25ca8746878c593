using System;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 工作单元：采集时的资源、工序、工位与操作员工
    /// </summary>
    [Serializable]
    public class Workcell
    {
        /// <summary>
        /// 员工Id
        /// </summary>
        public double EmployeeId { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public double ResourceId { get; set; }

        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 工位Id
        /// </summary>
        public double StationId { get; set; }
    }
}

/*
 * Describes one process node of a runtime route: its process id, whether it is in countersign, and
 * its materials.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.WIP.Runtime
{
    /// <summary>
    /// 运行时工艺路线上的工序节点
    /// </summary>
    [Serializable]
    public class process
    {
        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessId { get; set; }

        /// <summary>
        /// 是否在会签中（会签工序内的不良为误判，最后要回去返工）
        /// </summary>
        public bool InInning { get; set; }

        private List<bom> _boms;
        /// <summary>
        /// 工序物料
        /// </summary>
        public List<bom> Boms
        {
            // Creates the list on first read, so Boms is never null to readers, even after it has
            // been set to null.
            get { return _boms ?? (_boms = new List<bom>()); }
            set { _boms = value; }
        }
    }
}

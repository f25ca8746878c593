/*
 * Holds the process nodes of a runtime route and the node the product is currently at.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.MES.WIP.Runtime
{
    /// <summary>
    /// 运行时工艺路线：产品要经过的工序与当前所在工序
    /// </summary>
    [Serializable]
    public class routing
    {
        private List<process> _processes;
        /// <summary>
        /// 工序节点
        /// </summary>
        public List<process> Processes
        {
            // Created on first read. Current is not created this way, so it stays null until set,
            // and nothing ties it to an entry of Processes.
            get { return _processes ?? (_processes = new List<process>()); }
            set { _processes = value; }
        }

        /// <summary>
        /// 当前工序
        /// </summary>
        public process Current { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace CYVIVO.MES.WIP.Runtime
{
    /// <summary>
    /// 运行时工序物料：物料、单位用量、是否扣料及替代料
    /// </summary>
    [Serializable]
    public class bom
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 单位用量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否扣料
        /// </summary>
        public bool IsBuckleMaterial { get; set; }

        private List<bom> _altBom;
        /// <summary>
        /// 替代料
        /// </summary>
        public List<bom> AltBom
        {
            get { return _altBom ?? (_altBom = new List<bom>()); }
            set { _altBom = value; }
        }
    }
}

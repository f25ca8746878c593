/*
 * Recursive tree node: a code plus a list of child nodes of the same type.
 */
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis.Base
{
    public class BomTree
    {
        public string Code { get; set; }
        public List<BomTree> List { get; set; }
    }
}

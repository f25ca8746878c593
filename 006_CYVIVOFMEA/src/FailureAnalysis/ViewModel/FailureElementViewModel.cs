/*
 * Carries one failure element object together with its element tree nodes for display.
 */
using CYVIVO.FMEA.Common;
using System.Collections.Generic;

namespace CYVIVO.FMEA.FailureAnalysis.ViewModel
{
    [System.Serializable]
    public class FailureElementViewModel
    {
        public object FailureElement { get; set; }

        public List<ElementTreeNode> LComponentTree { get; set; }
    }
}

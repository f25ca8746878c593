/*
 * Serializable holder that pairs a function element object with a list of element tree nodes.
 */
using System;
using System.Collections.Generic;
using CYVIVO.FMEA.Common;

namespace CYVIVO.FMEA.FunctionAnalysis.ViewModel
{
    [Serializable]
    public class FunctionElementViewModel
    {
        public object FunctionElement { get; set; }

        public List<ElementTreeNode> LComponentTree { get; set; }
    }
}

/*
 * Serializable tree node whose child nodes are nested in children. It holds display, state and
 * position fields for one node, and parentId links it to its parent by id.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.FMEA.Common
{
    [Serializable]
   public class TreeModel
    {
        /// <summary>
        /// children starts as an empty list, so a new node has no children, and the leaf flag is
        /// not derived from it.
        /// </summary>
        public List<TreeModel> children { get; set; }=new List<TreeModel>();
        public string cls { get; set; } = "";
        public int depth { get; set; }
        public bool expandable { get; set; } = true;
        public bool expanded { get; set; } = false;
        public string glyph { get; set; } = "";
        public double id { get; set; }
        public string href { get; set; } = "";
        public string hrefTarget { get; set; } = "";
        public string icon { get; set; } = "";
        public string iconCls { get; set; } = "";
        public int index { get; set; }
        /// <summary>
        /// A new node defaults to first and last among its siblings, a root, expandable, visible
        /// and droppable, but collapsed and not draggable; callers set these fields wherever a
        /// node's place in the tree differs.
        /// </summary>
        public bool isFirst { get; set; } = true;
        public bool isLast { get; set; } = true;
        public bool leaf { get; set; }
        public bool loaded { get; set; }
        public bool loading { get; set; }
        public double parentId { get; set; }
        public string qtip { get; set; } = "";
        public int qshowDelay { get; set; }
        public string qtitle { get; set; } = "";
        public bool root { get; set; }=true;
        public string text { get; set; }
        public bool visible { get; set; } = true;
        public bool allowDrop { get; set; } = true;

        public bool Checked { get; set; }

        public bool allowDrag { get; set; }

        public string model { get; set; }
    }
}

/*
 * Describes one detail-table column by field name, display label and unsigned width.
 */
using System;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    [Serializable]
    public class CutomListField
    {
        public string FieldName { get; set; }
        public string FieldLabel { get; set; }
        public uint FieldWidth { get; set; }
    }
}

/*
 * Holds one cell of a detail-table row: a field name and its value.
 */
using System;

namespace CYVIVO.WorkFlow.Base.CustomForms
{
    [Serializable]
    public class CutomListValue
    {
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }
}

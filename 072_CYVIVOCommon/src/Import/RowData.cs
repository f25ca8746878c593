/*
 * Pairs a domain entity with the index of the row it came from.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Common.Import
{
    [Serializable]
    public class RowData
    {
        public int RowIndex { set; get; }
        public Entity Entity { set; get; }
    }
}

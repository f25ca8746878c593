/*
 * Attribute storing an integer column order, fixed at construction and read-only afterwards.
 */
using System;

namespace CYVIVO.PQC.ViewModels
{
    public class ColumnOrderAttribute : System.Attribute
    {

        public int Order { get; }
        public ColumnOrderAttribute(int order) => Order = order;
    }
}

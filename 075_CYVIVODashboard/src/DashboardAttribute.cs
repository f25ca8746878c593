/*
 * Attribute that can carry an optional Type, given either to its constructor or through
 * ParameterType.
 */
using System;

namespace CYVIVO.Dashboard
{
    public class DashboardAttribute : Attribute
    {
        public Type ParameterType { get; set; }

        public DashboardAttribute() { }

        public DashboardAttribute(Type type)
        {
            this.ParameterType = type;
        }
    }
}

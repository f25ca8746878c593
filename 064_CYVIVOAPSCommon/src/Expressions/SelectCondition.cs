/*
 * Plain data for one filter condition: property name, OperatorType, Logic string, compared value,
 * and the property's type both as text and as a Type.
 */
using CYVIVO.APS.Common.Schedulings;
using System;

namespace CYVIVO.APS.Common.Expressions
{
    public class SelectCondition
    {
        public string Property { get; set; }
        public OperatorType Action { get; set; }
        public string Logic { get; set; }
        public object Value { get; set; }
        public string DataType { get; set; }
        public Type PropertyType { get; set; }
    }
}

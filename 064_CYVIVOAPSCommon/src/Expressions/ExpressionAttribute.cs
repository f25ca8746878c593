/*
 * Marks properties for use in expression building and reads those marks back by reflection.
 * GetExpressionProperty scans a type's public properties and keeps those whose ExpressionAttribute
 * shares a flag with the requested ExpressionConfig. For each match it returns the sort index,
 * property name, caption and property type.
 */
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.APS.Common.Expressions
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class ExpressionAttribute : Attribute
    {
        public static List<Tuple<int, string, string, Type>> GetExpressionProperty(Type taskType=null, ExpressionConfig expressionConfig=ExpressionConfig.Where)
        {
            var list = new List<Tuple<int, string, string, Type>>();
            // A null type gives an empty list, not an exception.
            if (taskType == null) return list;
            var curObjAttributes = taskType.GetProperties();

            //Filter Attribute
            foreach (var item in curObjAttributes)
            {
                var attributes = item.GetCustomAttributes().ToList();
                ExpressionAttribute expressionAttribute = attributes.OfType<ExpressionAttribute>().FirstOrDefault();
                // The match is a bitwise AND, so a property marked with several flags is returned
                // for a request naming any one of them.
                if (expressionAttribute!=null && (expressionAttribute.ExpressionConfig & expressionConfig) != 0) {
                    // Entries follow reflection order, not SortIndex, so callers sort by the first
                    // tuple item themselves.
                    list.Add(Tuple.Create(expressionAttribute.SortIndex, item.Name, expressionAttribute.Caption, item.PropertyType));
                }
            }
            return list;
        }
        public ExpressionAttribute(string caption, int sortIndex=1, ExpressionConfig expressionConfig= ExpressionConfig.Where)
        {
            Caption = caption;
            SortIndex = sortIndex;
            ExpressionConfig = expressionConfig;
        }
        public string Caption { get; set; }
        public int SortIndex { get; set; }
        public ExpressionConfig ExpressionConfig { get; set; }
    }
}

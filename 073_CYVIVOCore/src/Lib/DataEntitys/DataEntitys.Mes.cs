using System;

namespace CYVIVO.Core.Lib.DataEntitys
{
    /// <summary>
    /// Marks a property whose old and new values are compared when a change log is written;
    /// <see cref="Compare"/> is the label of the property in that log.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class CompareAttribute : Attribute
    {
        public CompareAttribute(string compare)
        {
            Compare = compare;
        }

        /// <summary>
        /// The label of the property in the change log.
        /// </summary>
        public string Compare { get; }
    }
}

// Stand-in for the Elsa workflow engine, which is not served here: the attributes that describe activities.
using System;

namespace Elsa.Attributes
{
    /// <summary>Describes an activity class for the designer: category, names and outcomes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Type { get; set; }

        public string Category { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string[] Outcomes { get; set; }
    }

    /// <summary>Marks an activity property that the designer lets the user set.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ActivityInputAttribute : Attribute
    {
        public string Label { get; set; }

        public string Hint { get; set; }

        /// <summary>The editor the designer shows, one of <see cref="ActivityInputUIHints"/> or a custom name.</summary>
        public string UIHint { get; set; }

        /// <summary>Fixed choices, e.g. a string array.</summary>
        public object Options { get; set; }

        /// <summary>A type whose GetOptions gives the choices.</summary>
        public Type OptionsProvider { get; set; }

        public object DefaultValue { get; set; }

        public int Order { get; set; }
    }

    /// <summary>Names of the designer editors for activity inputs.</summary>
    public static class ActivityInputUIHints
    {
        public const string SingleLine = "single-line";
        public const string Checkbox = "checkbox";
        public const string CheckBox = Checkbox;
        public const string Dropdown = "dropdown";
        public const string OrgTree = "org-tree";
    }
}

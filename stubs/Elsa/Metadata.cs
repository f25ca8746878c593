// Stand-in for the Elsa workflow engine, which is not served here: activity metadata.
using System;
using System.Reflection;

namespace Elsa.Metadata
{
    /// <summary>Gives the choices of an activity input property.</summary>
    public interface IActivityPropertyOptionsProvider
    {
        object GetOptions(PropertyInfo property);
    }

    /// <summary>Tells the designer how to show an activity.</summary>
    public class ActivityDescriptor
    {
        public string Type { get; set; }

        public string DisplayName { get; set; }

        public string Category { get; set; }

        public string Description { get; set; }

        public string[] Outcomes { get; set; }
    }

    /// <summary>An activity type known by name.</summary>
    public class ActivityType
    {
        public string TypeName { get; set; }

        public Type Type { get; set; }
    }
}

/*
 * Marks a check algorithm class with a name and its matching configuration type; both are set only
 * through the constructor.
 */
using System;

namespace CYVIVO.Common.CheckAlgorithms
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CheckAlgorithmAttribute : Attribute
    {
        public string Name { get; private set; }

        public Type ConfigType { get; private set; }
        public CheckAlgorithmAttribute(string name, Type configType)
        {
            Name = name;
            ConfigType = configType;
        }
    }
}

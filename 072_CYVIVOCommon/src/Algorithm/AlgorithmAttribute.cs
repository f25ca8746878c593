/*
 * Class-level attribute that tags an algorithm class with a display name, the type of its
 * configuration class and an AlgorithmType. The constructor sets all three, and they cannot be
 * changed from outside afterwards.
 */
using System;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;

namespace CYVIVO.Common.Algorithm
{
	[AttributeUsage(AttributeTargets.Class)]
    public class AlgorithmAttribute : Attribute
    {
        public String Name { get; private set; }
        public Type ConfigType { get; private set; }
        public AlgorithmType AlgorithmType { get; private set; }

        public AlgorithmAttribute(String name, Type configType, AlgorithmType algorithmType)
        {
            this.Name = name;
            this.ConfigType = configType;
            this.AlgorithmType = algorithmType;
        }
    }
}

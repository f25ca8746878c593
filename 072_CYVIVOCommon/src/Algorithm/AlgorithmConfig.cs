/*
 * Abstract serializable root-entity base for algorithm configs, which subclasses fill from text
 * through Initialize.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.Common.Algorithm
{
    [Serializable, RootEntity]
    public abstract class AlgorithmConfig : DataEntity
    {
        public abstract void Initialize(string value);
    }
}

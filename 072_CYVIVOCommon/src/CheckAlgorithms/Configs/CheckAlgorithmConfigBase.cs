/*
 * Abstract base for check algorithm settings entities; each subclass must implement Initialize to
 * load its values from a string.
 */
namespace CYVIVO.Common.CheckAlgorithms.Configs
{
    using System;
    using CYVIVO.Domain;

    [Serializable]
    [RootEntity]
    public abstract class CheckAlgorithmConfigBase : DataEntity
    {
        protected CheckAlgorithmConfigBase()
        {
        }

        public abstract void Initialize(string value);
    }
}

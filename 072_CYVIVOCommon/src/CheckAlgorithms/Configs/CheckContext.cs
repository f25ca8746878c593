/*
 * Holds the CheckAlgorithmConfig that a check algorithm reads when placing its check bit.
 */
namespace CYVIVO.Common.CheckAlgorithms.Configs
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;

    [Serializable]
    [RootEntity, DisplayMember(nameof(Config))]
    public class CheckContext : ICheckContext
    {
        public CheckAlgorithmConfig Config { get; set; }
    }
}

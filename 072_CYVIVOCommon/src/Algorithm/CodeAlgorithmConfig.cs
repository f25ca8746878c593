/*
 * Concrete algorithm config whose Initialize ignores its input, so it carries no settings.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Common.Algorithm
{
    [Serializable, RootEntity]
    public class CodeAlgorithmConfig : AlgorithmConfig
    {
        public override void Initialize(string value)
        {
        }
    }
}

/*
 * Input model carrying workflow variables as one JSON string.
 */
namespace CYVIVO.WorkFlow.Core
{
    public class GetEntityListInput
    {
        public string VariablesJson { get; set; }
    }
}

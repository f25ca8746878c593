/*
 * Maps ProofTask to the MES_PROOF_TASK table with all its properties and turns on phantoms, as
 * ProofTaskHisConfig also does.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// 打样任务映射到 MES_PROOF_TASK（其成员、设备、物料、历史表为 MES_PROOF_TASK_*）；伪删除与这些表一致
    /// </summary>
    internal class ProofTaskConfig : EntityConfig<ProofTask>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_PROOF_TASK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

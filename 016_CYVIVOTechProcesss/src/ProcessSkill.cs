/*
 * Root link entity listing the skills a process requires, one row per process and skill pair.
 * IsEmpHasProcessSkill reads these rows and requires an employee to hold every listed skill; a
 * process with no rows requires none.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Skills;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序技能要求
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序技能要求")]
    public class ProcessSkill : DataEntity
    {
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessSkill>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable Normal reference, so every requirement row names a process without being a
        /// child of it.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessSkill>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("技能")]
        public static readonly IRefIdProperty SkillIdProperty = P<ProcessSkill>.RegisterRefId(e => e.SkillId, ReferenceType.Normal);
        /// <summary>
        /// Required skill id; repeated rows for the same skill are harmless because the skill check
        /// takes distinct ids.
        /// </summary>
        public double SkillId
        {
            get { return (double)GetRefId(SkillIdProperty); }
            set { SetRefId(SkillIdProperty, value); }
        }
        public static readonly RefEntityProperty<Skill> SkillProperty = P<ProcessSkill>.RegisterRef(e => e.Skill, SkillIdProperty);
        public Skill Skill
        {
            get { return GetRefEntity(SkillProperty); }
            set { SetRefEntity(SkillProperty, value); }
        }
    }

    /// <summary>
    /// MapTable() without an argument, so the table name comes from the framework default.
    /// </summary>
    internal class ProcessSkillConfig : EntityConfig<ProcessSkill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

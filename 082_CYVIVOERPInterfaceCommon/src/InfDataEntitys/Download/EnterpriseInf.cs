/*
 * Staging row for one department downloaded from the ERP, inheriting the shared download fields
 * from DownloadBaseEntity. A department points to its parent only through ParentCode, which is a
 * code string, so any tree is rebuilt by matching codes rather than by object references.
 * EnterpriseInfConfig sets up its metadata the same way the employee staging row's config does.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 组织中间表：从 ERP 下载的部门
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("组织中间表")]
    public class EnterpriseInf : DownloadBaseEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<EnterpriseInf>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EnterpriseInf>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 上级编码
        /// </summary>
        [Label("上级编码")]
        public static readonly Property<string> ParentCodeProperty = P<EnterpriseInf>.Register(e => e.ParentCode);
        /// <summary>
        /// Holds the parent's Code as text, not an entity reference, so a parent that is missing or
        /// arrives later is not detected here.
        /// </summary>
        public string ParentCode { get => GetProperty(ParentCodeProperty); set => SetProperty(ParentCodeProperty, value); }

        /// <summary>
        /// 部门分类
        /// </summary>
        [Label("部门分类")]
        public static readonly Property<string> LevelProperty = P<EnterpriseInf>.Register(e => e.Level);
        /// <summary>
        /// Level holds the department category as a string. The numeric depth is kept separately in
        /// EnterpriseLevelNum, so the two must not be mixed.
        /// </summary>
        public string Level { get => GetProperty(LevelProperty); set => SetProperty(LevelProperty, value); }

        /// <summary>
        /// 层级
        /// </summary>
        [Label("层级")]
        public static readonly Property<int> EnterpriseLevelNumProperty = P<EnterpriseInf>.Register(e => e.EnterpriseLevelNum);
        /// <summary>
        /// An int depth with no range check, and it is not derived from ParentCode, so the two can
        /// disagree.
        /// </summary>
        public int EnterpriseLevelNum { get => GetProperty(EnterpriseLevelNumProperty); set => SetProperty(EnterpriseLevelNumProperty, value); }
    }

    internal class EnterpriseInfConfig : EntityConfig<EnterpriseInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.FixtureAccounts
{
    /// <summary>
    /// 工治具编码（一类工治具，台账按它登记每一件），表 EMS_FIXTURE_ENCODE（映射见 FixtureEncodeConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工治具编码")]
    [DisplayMember(nameof(Code))]
    public class FixtureEncode : DataEntity
    {
        /// <summary>
        /// 工治具编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("工治具编码")]
        public static readonly Property<string> CodeProperty = P<FixtureEncode>.Register(e => e.Code);
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 工治具名称
        /// </summary>
        [MaxLength(200)]
        [Label("工治具名称")]
        public static readonly Property<string> NameProperty = P<FixtureEncode>.Register(e => e.Name);
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        #region 数量统计（按台账汇总，不存库）

        /// <summary>
        /// 总数
        /// </summary>
        [Label("总数")]
        public static readonly Property<int> TotalNumProperty = P<FixtureEncode>.Register(e => e.TotalNum);
        public int TotalNum
        {
            get { return this.GetProperty(TotalNumProperty); }
            set { this.SetProperty(TotalNumProperty, value); }
        }

        /// <summary>
        /// 可用数
        /// </summary>
        [Label("可用数")]
        public static readonly Property<int> CanUseNumProperty = P<FixtureEncode>.Register(e => e.CanUseNum);
        public int CanUseNum
        {
            get { return this.GetProperty(CanUseNumProperty); }
            set { this.SetProperty(CanUseNumProperty, value); }
        }

        /// <summary>
        /// 已验收在库数
        /// </summary>
        [Label("已验收在库数")]
        public static readonly Property<int> AcceptedInWHNumProperty = P<FixtureEncode>.Register(e => e.AcceptedInWHNum);
        public int AcceptedInWHNum
        {
            get { return this.GetProperty(AcceptedInWHNumProperty); }
            set { this.SetProperty(AcceptedInWHNumProperty, value); }
        }

        /// <summary>
        /// 在库数
        /// </summary>
        [Label("在库数")]
        public static readonly Property<int> InWarehouseNumProperty = P<FixtureEncode>.Register(e => e.InWarehouseNum);
        public int InWarehouseNum
        {
            get { return this.GetProperty(InWarehouseNumProperty); }
            set { this.SetProperty(InWarehouseNumProperty, value); }
        }

        /// <summary>
        /// 报废数
        /// </summary>
        [Label("报废数")]
        public static readonly Property<int> ScrapNumProperty = P<FixtureEncode>.Register(e => e.ScrapNum);
        public int ScrapNum
        {
            get { return this.GetProperty(ScrapNumProperty); }
            set { this.SetProperty(ScrapNumProperty, value); }
        }
        #endregion
    }
}

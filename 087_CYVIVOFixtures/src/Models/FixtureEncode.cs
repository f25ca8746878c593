using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures.Models
{
    /// <summary>
    /// 工治具编码（工治具管理），与核心的工治具编码同表（映射见 FixtureEncodeConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工治具编码")]
    [DisplayMember(nameof(Code))]
    public class FixtureEncode : CYVIVO.Core.FixtureAccounts.FixtureEncode
    {
    }
}

using CYVIVO.Domain;
using CYVIVO.Services;
using System;

namespace CYVIVO.ReportServerCore.Documents
{
    /// <summary>
    /// 仪表盘模板
    /// </summary>
    [Serializable]
    [RootEntity]
    public class Dashboard : DocumentBase
    {
    }
}

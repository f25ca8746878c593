using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.SPC.SpcNavMenus
{
    /// <summary>
    /// SPC功能向导实体类
    /// </summary>
    [Serializable]
    [Label("SPC功能向导")]
    [RootEntity]
    public class SpcNavMenu : Entity<double>
    {
    }
}

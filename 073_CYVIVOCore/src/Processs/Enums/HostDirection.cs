using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Processs.Enums
{
    /// <summary>
    /// 主机方向
    /// </summary>
    public enum HostDirection
    {
    }
}

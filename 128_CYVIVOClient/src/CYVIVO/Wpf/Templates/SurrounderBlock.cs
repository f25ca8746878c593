using System;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 环绕主块的块：它的视图与主视图互相关联（主视图的 Relations 按 SurrounderType 找到它，它的 Relations 按 "mainView" 找到主视图）
    /// </summary>
    public class SurrounderBlock : Block
    {
        public SurrounderBlock(Type entityType, string viewGroup, string surrounderType) : base(entityType, viewGroup)
        {
            this.SurrounderType = surrounderType;
        }

        /// <summary>关联的类型名</summary>
        public string SurrounderType { get; }
    }
}

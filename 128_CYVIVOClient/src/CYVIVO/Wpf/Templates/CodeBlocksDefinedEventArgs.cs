/*
 * Hands BlocksDefined handlers the aggregate that CreateUI builds next, so changes made to it take
 * effect.
 */
using System;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 模板定义好聚合块之后（生成界面之前）的事件参数：处理者可以改动这些块
    /// </summary>
    public class CodeBlocksDefinedEventArgs : EventArgs
    {
        public CodeBlocksDefinedEventArgs(AggtBlocks blocks)
        {
            this.Blocks = blocks;
        }

        /// <summary>定义好的聚合块</summary>
        public AggtBlocks Blocks { get; }
    }
}

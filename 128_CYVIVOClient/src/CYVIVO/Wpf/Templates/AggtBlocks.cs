/*
 * A tree of blocks: a main block with child and surrounder aggregates, each an AggtBlocks itself,
 * and an optional layout, which UITemplate.CreateUI walks recursively.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 聚合块：一个界面的主块、它的子块（子列表）与环绕块（查询条件、关联的列表…），以及排放它们的布局
    /// </summary>
    public class AggtBlocks
    {
        public AggtBlocks(Block mainBlock)
        {
            // A null main block throws, while the implicit conversion maps a null Block to a null
            // aggregate instead.
            this.MainBlock = mainBlock ?? throw new ArgumentNullException(nameof(mainBlock));
        }

        /// <summary>主块</summary>
        public Block MainBlock { get; }

        /// <summary>子块</summary>
        public List<AggtBlocks> Children { get; } = new List<AggtBlocks>();

        /// <summary>环绕块</summary>
        public List<AggtBlocks> Surrounders { get; } = new List<AggtBlocks>();

        /// <summary>布局（为空时用模板的默认布局）</summary>
        public LayoutMeta Layout { get; set; }

        /// <summary>只有主块的聚合块</summary>
        public static implicit operator AggtBlocks(Block block) => block == null ? null : new AggtBlocks(block);
    }
}

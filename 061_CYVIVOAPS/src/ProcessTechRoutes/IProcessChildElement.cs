/*
 * Shared contract for nodes, rules and notes: a hosting control, label text, stacking order and a
 * Delete operation.
 */
namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线图中的子元素（节点、连线、注释）
    /// </summary>
    public interface IProcessChildElement : IProcessElement
    {
        object Control { get; set; }

        string Text { get; set; }

        int ZIndex { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        void Delete();
    }
}

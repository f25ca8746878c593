namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线图中连接两个节点的连线
    /// </summary>
    public interface IProcessRule : IProcessChildElement
    {
        /// <summary>
        /// 起始节点
        /// </summary>
        IProcess BeginActivity { get; set; }

        /// <summary>
        /// 结束节点
        /// </summary>
        IProcess EndActivity { get; set; }

        /// <summary>
        /// 箭头位置（横坐标、纵坐标）
        /// </summary>
        double EndLeft { get; set; }

        double EndTop { get; set; }
    }
}

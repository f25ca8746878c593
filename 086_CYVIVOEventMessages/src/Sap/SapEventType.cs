namespace CYVIVO.EventMessages.Sap
{
    /// <summary>
    /// SAP 推送类型（事件的 EventType）
    /// </summary>
    public static class SapEventType
    {
        /// <summary>过账</summary>
        public const int POST = 1;

        /// <summary>冲销</summary>
        public const int UNDO = 2;
    }
}

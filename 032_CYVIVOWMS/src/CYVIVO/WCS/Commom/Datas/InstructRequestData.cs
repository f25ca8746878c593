/*
 * Two serializable carriers: optional weight and dimensions for an instruction request, and a task
 * id with its Lpn and integer WMS status.
 */
using System;

namespace CYVIVO.WCS.Commom.Datas
{
    [Serializable]
    public class InstructRequestData
    {
        /// <summary>
        /// Nullable, so a value that was not supplied stays distinct from zero.
        /// </summary>
        public decimal? Weight { get; set; }

        public decimal? Length { get; set; }

        public decimal? Width { get; set; }

        public decimal? Height { get; set; }
    }

    [Serializable]
    public class TaskInstructData
    {
        public double TaskId { get; set; }

        public string Lpn { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public int WmsStatus { get; set; }
    }
}

namespace CYVIVO.WMS.Warehouses.Shelves
{
    /// <summary>
    /// 波次播种：按箱码取得的下层标签（唯一的拣选计划）
    /// </summary>
    public class LowLabelDataByWaveSow
    {
    }
}

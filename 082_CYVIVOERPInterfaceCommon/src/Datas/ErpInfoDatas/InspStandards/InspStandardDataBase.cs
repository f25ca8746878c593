namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas.InspStandards
{
    /// <summary>
    /// ERP 检验标准数据的基类（物料检验标准、品类检验标准）
    /// </summary>
    [System.Serializable]
    public abstract class InspStandardDataBase
    {
    }

    /// <summary>
    /// ERP 检验标准明细数据的基类
    /// </summary>
    [System.Serializable]
    public abstract class InspStandardDataDetailBase
    {
    }
}

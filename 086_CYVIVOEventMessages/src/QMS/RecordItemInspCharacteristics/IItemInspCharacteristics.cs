namespace CYVIVO.EventMessages.QMS.RecordItemInspCharacteristics
{
    /// <summary>
    /// 物料检验特性服务（由QMS模块实现并登记）
    /// </summary>
    public interface IItemInspCharacteristics
    {
    }
}

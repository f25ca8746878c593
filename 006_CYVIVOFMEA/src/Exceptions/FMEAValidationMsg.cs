/*
 * Numbered FMEA validation messages whose labels are the display texts; the 1002 label takes two
 * placeholders, an FMEA standard and a focus element.
 */
namespace CYVIVO.FMEA.Exceptions
{
    [LabelOfClass("FMEA")]
    public enum FmeaValidationMsg
    {
        [LabelOfField("节点还未保存，不允许编辑！")]
        NodeNotSave = 1001,
        [LabelOfField("已存在FMEA标准[{0}]的聚焦元素[{1}]。")]
        FmeaElementNotDuplicate =1002,
        [LabelOfField("没有查询Fmea数据权限。")]
        NoDataQueryPower = 1003,
    }

}

namespace CYVIVO.WorkFlow.Core.ActivityProperty
{
    /// <summary>
    /// 组织单元
    /// <para>
    /// 简易的属性项，可以用于节点的Options，可以根据Select选择框的值传入不同的值并响应相应的操作<br></br>
    /// 暂时不用。要注意和IActivityPropertyOptionsProvider的GetOption方法的关系<br></br>
    /// 注意！：如果定义IActivityPropertyOptionsProvider的GetOption方法，此简易的属性值将被替换掉
    /// </para>
    /// </summary>
    public class OrganizationalUnit
    {
        /// <summary>
        /// A double holds integer ids exactly only up to 2^53.
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 组织数据类型
        /// </summary>
        public OrganizationalUnitType DataType { get; set; }
    }
}

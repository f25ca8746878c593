using System;

namespace CYVIVO.Warehouses.AddressBooks
{
    /// <summary>
    /// 地址簿数据（接口传输用）的基类：具体的地址（如供应商地址）在子类中加上所属对象
    /// </summary>
    [Serializable]
    public class AddressData
    {
    }
}

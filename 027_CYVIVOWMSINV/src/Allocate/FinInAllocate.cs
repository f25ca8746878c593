/*
 * Declares two entity subclasses with no members of their own. Each is mapped onto an existing
 * table with all properties mapped: INV_ALLOCATE for the transfer order and INV_REQUIREMENT for
 * its requirement.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 成品入库调拨单：调拨单（INV_ALLOCATE）的一种，主类型为成品入库/成品上架
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("成品入库调拨单")]
    public class FinInAllocate : InventoryAllocate
    {
    }

    /// <summary>
    /// 成品入库调拨需求（INV_REQUIREMENT）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("成品入库调拨需求")]
    public class RequirementFinIn : Requirement
    {
    }

    internal class FinInAllocateConfig : EntityConfig<FinInAllocate>
    {
        protected override void ConfigMeta() { Meta.MapTable("INV_ALLOCATE").MapAllProperties(); }
    }

    internal class RequirementFinInConfig : EntityConfig<RequirementFinIn>
    {
        protected override void ConfigMeta() { Meta.MapTable("INV_REQUIREMENT").MapAllProperties(); }
    }
}

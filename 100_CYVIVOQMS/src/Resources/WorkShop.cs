/*
 * Declares the workshop root entity as an Enterprise subclass with no members of its own, and sets
 * its metadata so it is not treated as a tree entity.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;

namespace CYVIVO.QMS.Resources
{
    /// <summary>
    /// 车间扩展类
    /// </summary>
    [RootEntity]
    [DisplayMember("Name")]
    [Label("资源")]
    [Serializable]
    public class WorkShop : Enterprise
    {

    }

    class WorkShopConfig : EntityConfig<WorkShop>
    {
                protected override void ConfigMeta()
                {
                   base.Meta.IsTreeEntity = false;
                }
    }
}

/*
 * Exposes two API operations that recycle a container identified by its code. RecycleContainerData
 * resolves the container and accepts only the in-use, delivered or repaired states. For an in-use
 * container with type 0 it returns only a confirmation tip and changes nothing, so the caller must
 * call again with another type value to force recycling. RecycleContainerPile first tries a pile
 * with the code and recycles it, or else falls back to a turnover box and unbinds it. Every failed
 * check throws ValidationException before the recycle or unbind call is reached.
 */
namespace CYVIVO.WMS.Interfaces
{
    using System;
    using System.Linq;
    using CYVIVO.Api;
    using CYVIVO.Common.Catalogs;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Inventory.Piles;
    using CYVIVO.Packages.Boxs;
    using CYVIVO.WMS.Containers;
    using CYVIVO.WMS.Interfaces.Datas;

    public class IFContainerController : DomainController
    {
        [ApiService("容器回收")]
        [return: ApiReturn("返回回收记录:ContainerData")]
        public virtual ContainerData RecycleContainerData([ApiParameter("容器编码")]string code,[ApiParameter("是否继续回收")]int type)
        {
            var data = new ContainerData();

            // A null result means no container has this code, and the request is rejected below.
            var container = AppRuntime.Service.Resolve<ContainerController>().GetContainer(code);
            if (container == null)
            {
                throw new ValidationException("容器编码:{0}不存在".L10nFormat(code));
            }

            if (container.State != ContainerState.BeUsed && container.State != ContainerState.Delivered && container.State != ContainerState.Repaired)
            {
                throw new ValidationException("容器的状态需要是“使用中、发货、维修”之一".L10N());
            }

            // Only this combination stops early, and the returned data carries just Tips with
            // Code, Name and the time unset. Any other type, for example 1, forces recycling of an
            // in-use container, and delivered or repaired containers are recycled whatever the
            // type.
            if (container.State == ContainerState.BeUsed && type == 0)
            {
                data.Tips = "当前容器使用中，是否强制回收?".L10N();
                return data;
            }

            // Code, Name and Type below are read from the container object fetched before this
            // recycle call.
            AppRuntime.Service.Resolve<ContainerController>().RecycleContainer(container.Id);
            data.Code = container.Code;
            data.Name = container.Name;
            // Records only local hour and minute, for example "14:05", with no date.
            data.RecycleDateTime = DateTime.Now.ToString("HH:mm");
            // Maps the container's Type value to its catalog name, and ContainerType stays unset
            // when no catalog entry matches.
            var cat = AppRuntime.Service.Resolve<CatalogController>().GetCatalog("CONTAINER_TYPE", container.Type);
            if (cat != null)
            {
                data.ContainerType = cat.Name;
            }

            return data;
        }

        [ApiService("容器回收(垛相关)")]
        public virtual string RecycleContainerPile([ApiParameter("容器编码")]string code)
        {
            // The code is tried as a pile first, and a turnover box is used only when no pile has
            // it.
            var pile = AppRuntime.Service.Resolve<PileController>().GetPile(code);

            // 垛表存在
            if (pile != null)
            {
                if (pile.PileState != PileState.Using)
                {
                    throw new ValidationException("LPN在垛表状态不是使用中".L10N());
                }

                var piledetail = AppRuntime.Service.Resolve<PileController>().GetPileDetailViewModels(pile.Id);
                // Any detail not yet picked out blocks recycling, while a pile with no details
                // passes this check.
                if (piledetail.Any(f => f.ItemState != ItemState.PickOut))
                {
                    throw new ValidationException("LPN在垛表关联的明细不是出库状态".L10N());
                }

                // Stays empty when no turnover box shares the code, so the caller then receives an
                // empty string.
                var boxtype = string.Empty;
                var turnoverbox = AppRuntime.Service.Resolve<BoxController>().GetTurnoverBox(code);
                if (turnoverbox != null)
                {
                    if (!(turnoverbox.State == BoxState.Idle || turnoverbox.State == BoxState.Using))
                    {
                        throw new ValidationException("LPN在周转箱模块的状态不是“闲置、使用中”之一".L10N());
                    }

                    boxtype = turnoverbox.Type;
                }

                // Runs only after the pile, detail and box checks all pass, and this branch does
                // not change the box.
                AppRuntime.Service.Resolve<PileController>().RecyclePile(pile);
                return boxtype;
            }

            // 垛表不存在，周转箱存在
            var box = AppRuntime.Service.Resolve<BoxController>().GetTurnoverBox(code);
            if (box == null)
            {
                throw new ValidationException("LPN在垛表、周转箱都不存在".L10N());
            }

            // Unlike the pile branch, an idle box is rejected here.
            if (box.State != BoxState.Using)
            {
                throw new ValidationException("LPN在周转箱状态不是使用中".L10N());
            }

            // Returns the box type after unbinding, reading it from the box fetched above.
            AppRuntime.Service.Resolve<BoxController>().UnbindTurnoverBoxBinding(box);
            return box.Type;
        }
    }
}

/*
 * Root entity for an item group, with a code and a name stored in managed properties. The code is
 * its display member. Neither property declares a Required attribute, so no required check is set
 * up here for either one.
 */
using CYVIVO.Domain;
using System;

using CYVIVO.ObjectModel;


namespace CYVIVO.Items.ItemGroups
{
    /// <summary>
    /// 实体类--物料组
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料组")]
    [DisplayMember(nameof(Code))]
    [Serializable]
    public class ItemGroup : DataEntity
    {

        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        public static readonly Property<String> CodeProperty =
            P<ItemGroup>.Register(e => e.Code);
        /// <summary>
        /// 编码 
        /// </summary>
        public String Code
        {
            // Plain forwarding accessor, and the value is stored through CodeProperty.
            get { return GetProperty( CodeProperty ); }
            set { SetProperty( CodeProperty, value) ;  }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        public static readonly Property<String> NameProperty =
            P<ItemGroup>.Register(e => e.Name);
        /// <summary>
        /// 名称 
        /// </summary>
        public String Name
        {
            get { return GetProperty( NameProperty ); }
            set { SetProperty( NameProperty, value) ;  }
        }



    }

}

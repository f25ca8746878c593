using CYVIVO.ObjectModel;


namespace CYVIVO.Items.ItemInbounds.Enums
{
	/// <summary>
	/// ScrapSilk and HardLump are implicitly 0 and 1; DirtyItem and Miscellaneous are pinned at 30
	/// and 40, so inserting a new member before them does not renumber them.
	/// </summary>
	public enum InboundType
	{
		/// <summary>
		/// 废丝入库
		/// </summary>
		[Label("废丝入库")]
		ScrapSilk,
		/// <summary>
		/// 硬块入库
		/// </summary>
		[Label("硬块入库")]
		HardLump,
		/// <summary>
		/// 脏料入库
		/// </summary>
		[Label("脏料入库")]
		DirtyItem=30,
		/// <summary>
		/// 杂料入库
		/// </summary>
		[Label("杂料入库")]
		Miscellaneous=40,
		/// <summary>
		/// 关键件入库
		/// </summary>
		[Label("关键件入库")]
		Key
	}

}

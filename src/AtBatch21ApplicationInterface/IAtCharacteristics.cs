/*
 * Declares a COM-imported, enumerable collection of characteristics whose default member is Item.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace AtBatch21ApplicationInterface
{
	#region IAtCharacteristics ------------------------------------------
	[TypeIdentifierAttribute()]
	[Guid("00097820-D41D-11D2-9220-3078302c2030")]
	[DefaultMemberAttribute("Item")]
	[ComImport()]
	public interface IAtCharacteristics : System.Collections.IEnumerable
	{
		/// <summary>
		/// DispId 0 with DefaultMember "Item" makes this the indexer. Index is any VARIANT, and
		/// Instance defaults to 0.
		/// </summary>
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Characteristic Item(
			[MarshalAs(UnmanagedType.Struct), In()] Object Index, 
			[In()] Int32 Instance = 0
		);
	}
	#endregion  IAtCharacteristics
}

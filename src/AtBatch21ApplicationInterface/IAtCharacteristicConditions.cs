/*
 * Declares a COM-imported, enumerable collection of characteristic conditions. Callers add
 * conditions one at a time with Add and read or write the string Clause property. TypeIdentifier
 * lets this interface stand in for the matching type-library type by GUID.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace AtBatch21ApplicationInterface
{
	#region IAtCharacteristicConditions ----------------------------------
	[TypeIdentifierAttribute()]
	[Guid("00097822-D41D-11D2-9220-3078302c2030")]
	[DefaultMemberAttribute("Item")]
	[ComImport()]
	public interface IAtCharacteristicConditions : System.Collections.IEnumerable
	{
		/// <summary>
		/// Each condition names a characteristic instance, an operator and a VARIANT value,
		/// optionally narrowed by subbatch name/instance pairs for levels two to five. Every
		/// omitted instance defaults to 1.
		/// </summary>
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Interface)]
		CharacteristicCondition Add([MarshalAs(UnmanagedType.BStr), In()] String CharacteristicName, 
			[Optional, DefaultParameterValue(1), In()] Int32 Instance, 
			[Optional, In()] atOperatorEnum Op, 
			[MarshalAs(UnmanagedType.Struct), Optional, In()] Object Value, 
			[MarshalAs(UnmanagedType.BStr), Optional, In()] String SubbatchLevel2Name,
			[Optional, DefaultParameterValue(1), In()] Int32 SubbatchLevel2Instance, 
			[MarshalAs(UnmanagedType.BStr), Optional, In()] String SubbatchLevel3Name, 
			[Optional, DefaultParameterValue(1), In()] Int32 SubbatchLevel3Instance, 
			[MarshalAs(UnmanagedType.BStr), Optional, In()] String SubbatchLevel4Name, 
			[Optional, DefaultParameterValue(1), In()] Int32 SubbatchLevel4Instance, 
			[MarshalAs(UnmanagedType.BStr), Optional, In()] String SubbatchLevel5Name, 
			[In()] Int32 SubbatchLevel5Instance = 1
		);

		/// <summary>
		/// Both accessors marshal the string as a BSTR.
		/// </summary>
		[DispId(5)]
		String Clause
		{
			[param: MarshalAs(UnmanagedType.BStr), In()]
			set;
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

	}
	#endregion  IAtCharacteristicConditions
}

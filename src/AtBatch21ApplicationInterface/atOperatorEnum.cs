/*
 * Lists the comparison operators a characteristic condition can use, numbered 0 to 6.
 */
using System.Runtime.InteropServices;

namespace AtBatch21ApplicationInterface
{
	#region atOperatorEnum
	/// <summary>
	/// The scope GUID and name tie this enum to its type-library counterpart.
	/// </summary>
	[TypeIdentifierAttribute("00090000-d41d-11d2-9220-3078302c2030", 
		"AtBatch21ApplicationInterface.atOperatorEnum")]
	public enum atOperatorEnum
	{
		atLessThan = 0,
		atGreaterThan = 1,
		atLessThanOrEqual = 2,
		atGreaterThanOrEqual = 3,
		atEqual = 4,
		atNotEqual = 5,
		atLike = 6
	}
	#endregion  atOperatorEnum
}

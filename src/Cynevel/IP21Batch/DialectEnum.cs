/*
 * Lists two dialects, Standard and ExitStatus, with implicit values 0 and 1.
 */
namespace Cynevel.IP21Batch
{
	public enum DialectEnum
	{
		Standard,
		ExitStatus
	}
}

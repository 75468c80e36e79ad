/*
 * Tag contract: a name plus an update time.
 */
using System;

namespace Cynevel.IP21Batch
{
	public interface ITag
	{
		String GetName();

		DateTime GetUpdateTime();
		
	}
}

/*
 * Describes a tree node exposing its name, indexed child nodes and tags, and batch lookups by
 * time.
 */
using System;

namespace Cynevel.IP21Batch
{

	public interface INode
	{
		String GetName();

		int GetNumNodes();

		INode GetNode(int nodeIndex);

		int GetNumTags();

		ITag GetTag(int tagIndex);

		String[] GetActiveBatches(DateTime begin, DateTime end);

		BatchTimes GetBatchTimes(String batchId, DateTime hint);
	}
}

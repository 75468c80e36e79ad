/*
 * Holds a tag name and its owning Node, both fixed at construction.
 */
using System;

namespace Cynevel.IP21Batch
{
	public class Tag : ITag
	{
		private String name;
		private Node node;
		public Tag( String name, Node node ) {
			this.name = name;
			this.node = node;
		}

		public String GetName() {
			return this.name;
		}

		public Node GetNode() {
			return this.node;
		}

		/// <summary>
		/// Returns the current UTC time on every call.
		/// </summary>
		public DateTime GetUpdateTime() {
			return DateTime.UtcNow;
		}
	}
}

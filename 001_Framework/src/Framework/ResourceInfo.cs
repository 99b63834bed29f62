/*
 * Plain holder of a resource's id, type and amount, with no behaviour.
 */
using Framework;

namespace Framework
{
	public class ResourceInfo
	{
		public int resourceID;
		public int resourceType;
		public int resourceNumber;
	}
}

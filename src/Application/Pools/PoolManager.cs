/*
 * Declares an internal sealed class with no members.
 */
namespace LannoLor.Application.Pools
{
	internal sealed class PoolManager
	{
	}
}

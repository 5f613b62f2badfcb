/*
 * Records which Pool set up this object; Pool assigns itself while building its members.
 */
using UnityEngine;

namespace LannoLor.Application.Pools
{
	public sealed class PoolMember : MonoBehaviour
	{
		public Pool Pool { get; private set; }

		internal void Initialize(Pool pool)
		{
			Pool = pool;
		}
	}
}

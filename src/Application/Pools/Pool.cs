/*
 * Reuses PoolMember objects by activating them in Spawn and deactivating them in DeSpawn, instead
 * of creating and destroying them. Setup runs once, on Awake or on the first Spawn, whichever
 * comes first. It either instantiates maxCount copies of the prefab or gathers the PoolMember
 * children already under the pool, and queues all of them inactive. When the queue is empty, Type
 * decides whether Spawn returns null or takes back the oldest or the newest spawned member.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Pools
{
	public sealed class Pool : MonoBehaviour
	{
		[SerializeField, UsedImplicitly] private int maxCount = 3;
		[SerializeField, UsedImplicitly] private bool shouldInstantiate = true;

		[SerializeField, UsedImplicitly]
		private PoolMember prefab;

		public PoolType Type;

		/// <summary>
		/// Starts as the setup routine, which swaps itself for a no-op, so the calls from both
		/// Awake and Spawn set up only once.
		/// </summary>
		private Action<Pool> initialize = InitializePool;

		private List<PoolMember> spawned;

		private Queue<PoolMember> inactive;

		private PoolMember NextPoolMember
		{
			get
			{
				if(inactive.Count > 0)
				{
					return inactive.Dequeue();
				}
				switch(Type)
				{
					case PoolType.Fixed:
						return null;
					case PoolType.RecyclingQueue:
						// Spawn appends, so index 0 is the oldest spawned member; it is
						// deactivated and handed out again.
						return GetSpawnedAtIndex(0);
					case PoolType.RecyclingStack:
						return GetSpawnedAtIndex(spawned.Count - 1);
					default: throw new ArgumentOutOfRangeException();
				}
			}
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation)
		{
			initialize(this);

			var poolMember = NextPoolMember;
			if(poolMember == null)
			{
				// A Fixed pool with no inactive members spawns nothing and returns null.
				return null;
			}
			poolMember.transform.SetPositionAndRotation(position, rotation);
			poolMember.gameObject.SetActive(true);
			spawned.Add(poolMember);

			return poolMember.gameObject;
		}
		public void DeSpawn(PoolMember poolMember)
		{
			poolMember.gameObject.SetActive(false);
			spawned.Remove(poolMember);
			inactive.Enqueue(poolMember);
		}

		private PoolMember GetSpawnedAtIndex(int index)
		{
			var poolMember = spawned[index];
			spawned.RemoveAt(index);
			poolMember.gameObject.SetActive(false);
			return poolMember;
		}

		private static readonly Action<Pool> InitializedPoolAction = pool => { };

		private static void InitializePool(Pool pool)
		{
			pool.initialize = InitializedPoolAction;

			if(pool.shouldInstantiate)
			{
				pool.spawned = new List<PoolMember>(pool.maxCount);
				pool.inactive = new Queue<PoolMember>(pool.maxCount);
				for(var i = 0; i < pool.maxCount; i++)
				{
					var member = Instantiate(pool.prefab.gameObject).GetComponent<PoolMember>();
					member.Initialize(pool);
					member.gameObject.SetActive(false);
					member.transform.SetParent(pool.transform);
					pool.inactive.Enqueue(member);
				}
			}
			else
			{
				pool.spawned = new List<PoolMember>();
				pool.inactive = new Queue<PoolMember>();
				// Only children that carry a PoolMember join, and maxCount plays no part in this
				// branch.
				for(var i = 0; i < pool.transform.childCount; i++)
				{
					var member = pool.transform.GetChild(i).GetComponent<PoolMember>();
					if(member != null)
					{
						member.Initialize(pool);
						member.gameObject.SetActive(false);
						member.transform.SetParent(pool.transform);
						pool.inactive.Enqueue(member);
					}
				}
			}
		}
		private void Awake()
		{
			initialize(this);
		}

		public enum PoolType
		{
			Fixed,
			RecyclingQueue,
			RecyclingStack
		}
	}
}

/*
 * Polls the device battery level and status on awake and on every ApplicationManager update, and
 * raises an event only when a value changes.
 */
using System;
using UnityEngine;

namespace LannoLor.Application.Systems
{
	public sealed class BatteryMonitor : Monitor
	{
		internal const float BatteryChangedTolerance = 0.001f;

		private float level;
		private BatteryStatus status;

		/// <summary>
		/// The empty delegates let the setters raise events without null checks.
		/// </summary>
		public event Action<float> OnLevelChanged = delegate { };
		public event Action<BatteryStatus> OnStatusChanged = delegate { };

		public float Level 
		{
			get { return level; }
			set
			{
				// Changes under 0.001 are ignored and level stays unchanged; e.g. going from 0.5
				// to 0.5005 raises no event.
				if(Math.Abs(level - value) < BatteryChangedTolerance)
				{
					return;
				}
				OnLevelChanged(level = value);
			}
		}

		public BatteryStatus Status
		{
			get { return status; }
			private set
			{
				if(status == value)
				{
					return;
				}
				OnStatusChanged(status = value);
			}
		}

		protected override void DoOnDestroy()
		{
			// Unsubscribes before the base cleanup so polling stops with the monitor.
			ApplicationManager.OnUpdate -= OnUpdate;
			base.DoOnDestroy();
		}

		internal override void OnAwake(ApplicationManager applicationManager)
		{
			base.OnAwake(applicationManager);

			ApplicationManager.OnUpdate += OnUpdate;

			UpdateBatteryStatus();
		}

		private void OnUpdate()
		{
			UpdateBatteryStatus();
		}
		private void UpdateBatteryStatus()
		{
			Level = SystemInfo.batteryLevel;
			Status = SystemInfo.batteryStatus;
		}
	}
}

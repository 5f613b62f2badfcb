/*
 * On awake, finds the ClockController among the ApplicationManager's children, including inactive
 * ones, and hands it out cast to a requested subclass.
 */
using System;

namespace LannoLor.Application.Time
{
	[Serializable]
	public sealed class TimeManager : BaseManager
	{
		internal ClockController Controller { get; private set; }

		public TClockController GetClockController<TClockController>() where TClockController : ClockController
		{
			// A wrong type throws InvalidCastException; if no controller was found, this returns
			// null.
			return (TClockController)Controller;
		}
		
		internal override void OnAwake(ApplicationManager applicationManager)
		{
			base.OnAwake(applicationManager);
			Controller = ApplicationManager.GetComponentInChildren<ClockController>(true);
		}
	}
}

using System;

namespace LannoLor.Application
{
	/// <summary>
	/// Base of the managers that the ApplicationManager starts.
	/// </summary>
	[Serializable]
	public abstract class BaseManager
	{
		protected ApplicationManager ApplicationManager { get; private set; }

		internal virtual void OnAwake(ApplicationManager applicationManager)
		{
			// Overrides must call this base method first, or ApplicationManager stays null for
			// that manager.
			ApplicationManager = applicationManager;
		}
	}
}

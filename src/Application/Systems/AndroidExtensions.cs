using UnityEngine;

namespace LannoLor.Application.Systems
{
	// ReSharper disable InconsistentNaming
	// ReSharper disable FieldCanBeMadeReadOnly.Local
	// ReSharper disable Unity.IncorrectMethodSignature
	public class AndroidExtensions : Monitor
	{
		/// <summary>
		/// Handle to the native Java class that all permission calls go through.
		/// </summary>
		private AndroidJavaClass jniExtensionManager;
		private AndroidJavaClass unityPlayerAndroidJavaClass;
		/// <summary>
		/// The running Unity activity, which is handed to the Java side when it initializes.
		/// </summary>
		private AndroidJavaObject activity;

		/// <summary>
		/// Set from the Java initialize result; when it is false, every later call logs an error
		/// instead of calling Java.
		/// </summary>
		private bool initialized;

		internal override void OnAwake(ApplicationManager applicationManager)
		{
			base.OnAwake(applicationManager);

			jniExtensionManager = new AndroidJavaClass("com.lannolor.androidextensions.ExtensionManager");
			unityPlayerAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			// currentActivity is the static field on Unity's player class that holds the running
			// Android activity.
			activity = unityPlayerAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
			// Passes the activity and a name string; a false result leaves the bridge unusable for
			// the rest of this object's life.
			initialized = jniExtensionManager.CallStatic<bool>("InitializeExtensions", activity, "ApplicationManager");
		}

		public bool CheckPermission(ManifestPermissions permission)
		{
			if(initialized)
			{
				// Sends the enum's numeric value, not its name, so the Java side must read the
				// numbers in the same order.
				return jniExtensionManager.CallStatic<bool>("HavePermission", (int) permission);
			}
			Debug.LogError("Android Extensions not Initialized.");
			// Not initialized is reported as not granted, the same as a real denial.
			return false;
		}
		public void RequestPermission(ManifestPermissions permission)
		{
			if(initialized)
			{
				// Returns at once without waiting; the user's answer does not come back through
				// this method.
				jniExtensionManager.CallStatic("RequestPermission", (int) permission);
				return;
			}
			Debug.LogError("Android Extensions not Initialized.");
		}

		// ReSharper disable InconsistentNaming - Naming convention from Google.
		public enum ManifestPermissions
		{
			/// <summary>
			/// Values are implicit and count up from 0 in declaration order:
			/// ACCESS_CHECKIN_PROPERTIES is 0, ACCESS_COARSE_LOCATION 1, ACCESS_FINE_LOCATION 2.
			/// Inserting, removing or reordering a member shifts every later number sent to Java.
			/// </summary>
			ACCESS_CHECKIN_PROPERTIES,
			ACCESS_COARSE_LOCATION,
			ACCESS_FINE_LOCATION,
			ACCESS_LOCATION_EXTRA_COMMANDS,
			ACCESS_NETWORK_STATE,
			ACCESS_NOTIFICATION_POLICY,
			ACCESS_WIFI_STATE,
			ACCOUNT_MANAGER,
			ADD_VOICEMAIL,
			ANSWER_PHONE_CALLS,
			BATTERY_STATS,
			BIND_ACCESSIBILITY_SERVICE,
			BIND_APPWIDGET,
			BIND_AUTOFILL_SERVICE,
			BIND_CARRIER_MESSAGING_SERVICE,
			BIND_CARRIER_SERVICES,
			BIND_CHOOSER_TARGET_SERVICE,
			BIND_CONDITION_PROVIDER_SERVICE,
			BIND_DEVICE_ADMIN,
			BIND_DREAM_SERVICE,
			BIND_INCALL_SERVICE,
			BIND_INPUT_METHOD,
			BIND_MIDI_DEVICE_SERVICE,
			BIND_NFC_SERVICE,
			BIND_NOTIFICATION_LISTENER_SERVICE,
			BIND_PRINT_SERVICE,
			BIND_QUICK_SETTINGS_TILE,
			BIND_REMOTEVIEWS,
			BIND_SCREENING_SERVICE,
			BIND_TELECOM_CONNECTION_SERVICE,
			BIND_TEXT_SERVICE,
			BIND_TV_INPUT,
			BIND_VISUAL_VOICEMAIL_SERVICE,
			BIND_VOICE_INTERACTION,
			BIND_VPN_SERVICE,
			BIND_VR_LISTENER_SERVICE,
			BIND_WALLPAPER,
			/// <summary>
			/// Worked example of the numbering: BLUETOOTH is 37, since 37 members come before it.
			/// </summary>
			BLUETOOTH,
			BLUETOOTH_ADMIN,
			BLUETOOTH_PRIVILEGED,
			BODY_SENSORS,
			BROADCAST_PACKAGE_REMOVED,
			BROADCAST_SMS,
			BROADCAST_STICKY,
			BROADCAST_WAP_PUSH,
			CALL_PHONE,
			CALL_PRIVILEGED,
			CAMERA,
			CAPTURE_AUDIO_OUTPUT,
			CAPTURE_SECURE_VIDEO_OUTPUT,
			CAPTURE_VIDEO_OUTPUT,
			CHANGE_COMPONENT_ENABLED_STATE,
			CHANGE_CONFIGURATION,
			CHANGE_NETWORK_STATE,
			CHANGE_WIFI_MULTICAST_STATE,
			CHANGE_WIFI_STATE,
			CLEAR_APP_CACHE,
			CONTROL_LOCATION_UPDATES,
			DELETE_CACHE_FILES,
			DELETE_PACKAGES,
			DIAGNOSTIC,
			DISABLE_KEYGUARD,
			DUMP,
			EXPAND_STATUS_BAR,
			FACTORY_TEST,
			GET_ACCOUNTS,
			GET_ACCOUNTS_PRIVILEGED,
			GET_PACKAGE_SIZE,
			GET_TASKS,
			GLOBAL_SEARCH,
			INSTALL_LOCATION_PROVIDER,
			INSTALL_PACKAGES,
			INSTALL_SHORTCUT,
			INSTANT_APP_FOREGROUND_SERVICE,
			INTERNET,
			KILL_BACKGROUND_PROCESSES,
			LOCATION_HARDWARE,
			MANAGE_DOCUMENTS,
			MANAGE_OWN_CALLS,
			MEDIA_CONTENT_CONTROL,
			MODIFY_AUDIO_SETTINGS,
			MODIFY_PHONE_STATE,
			MOUNT_FORMAT_FILESYSTEMS,
			MOUNT_UNMOUNT_FILESYSTEMS,
			NFC,
			PACKAGE_USAGE_STATS,
			PERSISTENT_ACTIVITY,
			PROCESS_OUTGOING_CALLS,
			READ_CALENDAR,
			READ_CALL_LOG,
			READ_CONTACTS,
			READ_EXTERNAL_STORAGE,
			READ_FRAME_BUFFER,
			READ_INPUT_STATE,
			READ_LOGS,
			READ_PHONE_NUMBERS,
			READ_PHONE_STATE,
			READ_SMS,
			READ_SYNC_SETTINGS,
			READ_SYNC_STATS,
			READ_VOICEMAIL,
			REBOOT,
			RECEIVE_BOOT_COMPLETED,
			RECEIVE_MMS,
			RECEIVE_SMS,
			RECEIVE_WAP_PUSH,
			RECORD_AUDIO,
			REORDER_TASKS,
			REQUEST_COMPANION_RUN_IN_BACKGROUND,
			REQUEST_COMPANION_USE_DATA_IN_BACKGROUND,
			REQUEST_DELETE_PACKAGES,
			REQUEST_IGNORE_BATTERY_OPTIMIZATIONS,
			REQUEST_INSTALL_PACKAGES,
			RESTART_PACKAGES,
			SEND_RESPOND_VIA_MESSAGE,
			SEND_SMS,
			SET_ALARM,
			SET_ALWAYS_FINISH,
			SET_ANIMATION_SCALE,
			SET_DEBUG_APP,
			SET_PREFERRED_APPLICATIONS,
			SET_PROCESS_LIMIT,
			SET_TIME,
			SET_TIME_ZONE,
			SET_WALLPAPER,
			SET_WALLPAPER_HINTS,
			SIGNAL_PERSISTENT_PROCESSES,
			STATUS_BAR,
			SYSTEM_ALERT_WINDOW,
			TRANSMIT_IR,
			UPDATE_DEVICE_STATS,
			USE_FINGERPRINT,
			USE_SIP,
			VIBRATE,
			WAKE_LOCK,
			WRITE_APN_SETTINGS,
			WRITE_CALENDAR,
			WRITE_CALL_LOG,
			WRITE_CONTACTS,
			WRITE_EXTERNAL_STORAGE,
			WRITE_GSERVICES,
			WRITE_SECURE_SETTINGS,
			WRITE_SETTINGS,
			WRITE_SYNC_SETTINGS,
			/// <summary>
			/// Last member, value 144; the enum holds 145 members in all.
			/// </summary>
			WRITE_VOICEMAIL
		}
		// ReSharper restore InconsistentNaming
	}
	// ReSharper restore InconsistentNaming
	// ReSharper restore FieldCanBeMadeReadOnly.Local
	// ReSharper restore Unity.IncorrectMethodSignature
}

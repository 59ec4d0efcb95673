/*
 * Notification codes as plain integers, not flags; the numbering skips 3, 5 to 7 and 11, so those
 * codes have no name.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("8E4A112D-3C89-48AC-B293-E411AE944DCB")]
	public enum eRPRM_NotificationCodes
	{
		/// <summary>
		/// Error is zero, the enum's default value, so an unset field of this type reads as Error.
		/// </summary>
		RPRM_Notification_Error = 0,
		RPRM_Notification_DeviceDisconnected = 1,
		RPRM_Notification_DocumentReady = 2,
		RPRM_Notification_Scanning = 4,
		RPRM_Notification_Calibration = 8,
		/// <summary>
		/// The values 9 and 10 follow 8 directly, which shows 2, 4 and 8 above are not a bit set.
		/// </summary>
		RPRM_Notification_CalibrationProgress = 9,
		RPRM_Notification_CalibrationStep = 10,
		RPRM_Notification_EnumeratingDevices = 12,
		RPRM_Notification_ConnectingDevice = 13,
		RPRM_Notification_DocumentCanBeRemoved = 14,
		RPRM_Notification_LidOpen = 15,
		RPRM_Notification_Processing = 16,
		RPRM_Notification_DownloadingCalibrationInfo = 17,
		RPRM_Notification_LicenseExpired = 18,
		RPRM_Notification_OperationProgress = 19,
		RPRM_Notification_LatestAvailableSDK = 20,
		RPRM_Notification_LatestAvailableDatabase = 21,
		RPRM_Notification_VideoFrame = 22
	} ;
}

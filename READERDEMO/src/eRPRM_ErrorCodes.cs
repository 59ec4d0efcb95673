/*
 * Gives names to integer status codes: casting a raw code to this enum yields its member, and a
 * code with no member still casts but prints as its number.
 */
namespace READERDEMO
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The fixed Guid gives the enum a stable type identity for COM interop; changing it changes
	/// the identity seen through COM.
	/// </summary>
	[Guid("467A9DC1-8B4C-4019-9B60-6B6B518DDBE9")]
	public enum eRPRM_ErrorCodes
	{
		/// <summary>
		/// Zero is the only success value and also the enum's default, so an unset code reads as
		/// NoError.
		/// </summary>
		RPRM_Error_NoError = 0,
		RPRM_Error_AlreadyDone = 1,
		RPRM_Error_NoGraphManager = 2,
		RPRM_Error_CantRegisterMessages = 3,
		RPRM_Error_NoServiceManager = 4,
		/// <summary>
		/// The numbering has gaps, such as 5, 7 and 8 around here and 79 before the camera code, so
		/// a code in a gap has no name.
		/// </summary>
		RPRM_Error_CantConnectServiceManager = 6,
		RPRM_Error_CantCreateDeviceLibraryEvent = 9,
		RPRM_Error_InvalidParameter = 12,
		RPRM_Error_NotInitialized = 13,
		RPRM_Error_Busy = 14,
		RPRM_Error_NotEnoughMemory = 17,
		RPRM_Error_BadVideo = 20,
		RPRM_Error_ScanAborted = 21,
		RPRM_Error_CantRecognizeDocumentType = 22,
		RPRM_Error_CantSetupSensor = 24,
		RPRM_Error_NotTrueColorDesktop = 25,
		RPRM_Error_NotAvailable = 26,
		RPRM_Error_DeviceError = 27,
		RPRM_Error_DeviceDisconnected = 32,
		RPRM_Error_WrongThreadContext = 48,
		RPRM_Error_COMServers = 49,
		RPRM_Error_NoDocumentReadersFound = 50,
		RPRM_Error_NoTranslationMngr = 51,
		RPRM_Error_NoActiveDevice = 52,
		RPRM_Error_ConnectingDevice = 53,
		RPRM_Error_Failed = 54,
		RPRM_Error_LightIsNotAllowed = 55,
		RPRM_Error_ImageIOError = 56,
		RPRM_Error_CantStoreCalibrationData = 57,
		RPRM_Error_DeviceNotCalibrated = 58,
		RPRM_Error_CantCompensateDistortion = 59,
		RPRM_Error_OperationCancelled = 60,
		RPRM_Error_CantLocateDocumentBounds = 61,
		RPRM_Error_CantRefineImages = 62,
		RPRM_Error_CantCropRotateImages = 63,
		RPRM_Error_IncompleteImagesList = 64,
		RPRM_Error_CantReadMRZ = 65,
		RPRM_Error_CantFindBarcodes = 66,
		RPRM_Error_DeviceIDNotSupported = 67,
		RPRM_Error_DeviceIDNotStored = 68,
		RPRM_Error_DeviceDriver = 69,
		/// <summary>
		/// Calibration failures form the unbroken block 70 through 78, so a range check on those
		/// values selects just them.
		/// </summary>
		RPRM_Error_Calibration_OpenLid = 70,
		RPRM_Error_Calibration_Brightness = 71,
		RPRM_Error_Calibration_WhiteBalance = 72,
		RPRM_Error_Calibration_TargetPosition = 73,
		RPRM_Error_Calibration_LightBlank = 74,
		RPRM_Error_Calibration_LightDistortion = 75,
		RPRM_Error_Calibration_LightLevel = 76,
		RPRM_Error_Calibration_LightLevelHigh = 77,
		RPRM_Error_Calibration_LightLevelLow = 78,
		RPRM_Error_8305CameraAbsent = 80,
		RPRM_Error_NotImplemented = 81,
		RPRM_Error_RemoveDocument = 82,
		RPRM_Error_BadDataFile = 83,
		RPRM_Error_BadInputImage = 84
	} ;
}

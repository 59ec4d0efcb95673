using System;
using MMM.Readers;
using MMM.Readers.FullPage;
using MMM.Readers.Modules.Camera;
using DalviVia.Readers.Core;
using DalviVia.WF.Logging;
using SdkReader = MMM.Readers.FullPage.Reader;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk
{
    /// <summary>
    /// Holds the reader type in a static field, so calibration applies to whichever reader
    /// connected last.
    /// </summary>
    internal class ReaderCalibration
    {
        private const int SmartCardFlag = 8192;
        private const int ColourPortraitFlag = 8;

        private static ReaderType reader;

        internal static void SetReaderType(ReaderType type)
        {
            reader = type;
        }

        /// <summary>
        /// //Calibration lands bit base upon type 
        /// Calibration not allways success first attempt only second, so make a second attemt
        /// </summary>
        /// <param name="mode"></param>
        internal static void CalibrateReader(string mode, Boolean checkRfid)
        {
            // A failed or undetected connection leaves the type as None, so nothing is sent to the
            // SDK.
            if (reader == ReaderType.None)
            {
                GlobalLogger.Instance?.Warning("Do not calibrate the reader");
                return;
            }
            // An unknown mode string falls back to ECalibration.None instead of throwing.
            ECalibration _mode = ECalibration.None;
            if(Enum.TryParse(mode, out ECalibration ecal))
            {
                _mode = ecal;
            }
            GlobalLogger.Instance?.Info($"Calibration: {_mode} Check Rfid = {checkRfid}");
            
            // One retry follows; if the second attempt also fails, it is only logged and not
            // passed to onError.
            var err = Calibrate(_mode, checkRfid);
            if (err == ErrorCode.eNone) return;
            GlobalLogger.Instance?.Warning($"Calibration: CalibrateReader: first attempt failed; error {err}");
            err = Calibrate(_mode, checkRfid);
            if (err == ErrorCode.eNone) return;
            ErrorHandler.NonCriticalError(err, "Calibration: CalibrateReader: second attempt failed");
        }

        /// <summary>
        /// Reads the current SDK settings, changes them and writes them back; any exception is
        /// returned as eError.
        /// </summary>
        private static ErrorCode Calibrate(ECalibration mode, bool checkRfid)
        {
            ErrorCode err;
            ReaderSettings settings;
            var is8bit = mode == ECalibration._8_bit;
            var isUv = mode == ECalibration._uv;
            try
            {
                GlobalLogger.Instance?.Info("Calibrate " + mode.ToString());
                err = SdkReader.GetSettings(out settings);
                if (err != ErrorCode.eNone)
                {
                    return err;
                }
                // The smart-card bit is set only for UV mode on the listed models with RFID
                // checking on; in every other case it is cleared if set.
                if (checkRfid && isUv &&
                    (reader == ReaderType.e_pr1_green ||
                     reader == ReaderType.e_pr1_blue ||
                     reader == ReaderType.e_prIR_ProxOnly ||
                     reader == ReaderType.e_prIR_Prog))
                {
                    GlobalLogger.Instance?.Info("add SMARTCARD");
                    settings.puDataToSend.send |= SmartCardFlag;
                }
                else if (((settings.puDataToSend.send & SmartCardFlag) == SmartCardFlag))
                {
                    // Subtraction is used only after the bit test confirms the bit is set, so it
                    // acts as a bit clear.
                    settings.puDataToSend.send -= SmartCardFlag;
                    GlobalLogger.Instance?.Info("remove SMARTCARD");
                }
                settings.puImageSettings.faceFind = false;              //Esta parte desactiva la detección de caras al no necesitarlas
                settings.puImageSettings.faceFindPassport = false;      //Esta parte desactiva la detección de caras al no necesitarlas
                // 8-bit mode uses compression 50, all other modes 100.
                settings.puDataToSend.compression = (is8bit ? 50 : 100);//Establece la compresión de imagen de dichos lectores
                if (reader == ReaderType.e_pr300Bundle_Blue ||
                    reader == ReaderType.e_pr300Bundle_Green)
                {
                    settings.puCameraSettings.scaleFactor = (is8bit ? 80 : 73);
                    settings.puCameraSettings.vis.exp = 42;
                    settings.puCameraSettings.ir.exp = 132.6f;
                    settings.puCameraSettings.uv.exp = (is8bit ? 120 : 310);
                    settings.puCameraSettings.vis.scaleBrightness = 1.0f;
                    settings.puCameraSettings.ir.scaleBrightness = 1.0f;
                    settings.puCameraSettings.uv.scaleBrightness = 0.72f;
                }
                settings.puCameraSettings.vis.puAmbientRemoval = AmbientRemovalMethod.eAR_Default;
                settings.puCameraSettings.uv.puAmbientRemoval = AmbientRemovalMethod.eAR_Default;
                settings.puCameraSettings.vis.puUseSequentialImaging = false;
                settings.puCameraSettings.ir.puUseSequentialImaging = false;
                settings.puCameraSettings.uv.puUseSequentialImaging = false;
                settings.puCameraSettings.vis.gamma = 0.600f;
                settings.puCameraSettings.uv.gamma = 1;
                settings.puCameraSettings.cropImages = 1;
                settings.puImageSettings.allowGlareDetection = true;
                settings.puImageSettings.maxBlack = 1;
                settings.puImageSettings.debarrelImages = 0;// DEBARREL SETTING...!!!0 to turn off, 4 is what we shoot to use which balances image size vs. read rate. 8 is max for 600px images.
                settings.puCameraSettings.puUseTrueColour = true; //FYI: extra colors in metafile data are not used anyway.. there are only extra 256 colors in the barrel map so color portrait looks a bit better
                if (is8bit)
                {
                    settings.puCameraSettings.zeroBlack = 1; // target max ignored, so this is like setting exp to null
                }
                // The listed green models drop the colour-portrait bit; all other models always
                // ask for it.
                if (reader == ReaderType.e_pr1_green || reader == ReaderType.e_pr_iii_green || reader == ReaderType.e_pr_ii_green)
                {
                    if (((settings.puDataToSend.send & ColourPortraitFlag) == ColourPortraitFlag))
                    {
                        settings.puDataToSend.send -= ColourPortraitFlag;
                    }
                }
                else
                {
                    settings.puDataToSend.send |= ColourPortraitFlag;
                }
                return SdkReader.UpdateSettings(settings);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Exception(ex);
                return ErrorCode.eError;
            }
        }
    }
}

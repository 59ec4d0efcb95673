/*
 * Holds the scanned page images of one scan, one byte array per image kind, in a single shared
 * instance, and decides which of them get written out. Callers fill the store with Add, set the
 * user's choices through RefreshImageSettings, then call Save. Save filters the images by those
 * choices and the front and back save switches, then turns the kept images upright using the
 * orientation found on the Normal image. It may show a preview and passes what remains to the
 * image saver under reader-specific names. SaveFront, SaveAsUnrecognized and SaveSignaute are
 * other ways out of the same store, and Refresh empties it between scans.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using SELVARIA.Shared;
using DalviVia.Configuration;
using DalviVia.Configuration.WizzForms;
using ImageProcessing;
using ImageProcessing.DocTemplates;
using DalviVia.Readers.Core;
using DalviVia.UI;
using DalviVia.UI.Utils;
using DalviVia.Utils;
using DalviVia.WF.Logging;
using Tesseract;

namespace DalviVia.ImageProcessing
{
    public class ScanImagesKeeper
    {
        private static AssemblySettings _cfg = AssemblySettings.Default;
        /// <summary>
        /// GetImages returns this dictionary itself, so whatever callers do to it changes the store
        /// directly.
        /// </summary>
        private Dictionary<ImagesType, byte[]> Images;
        private static ScanImagesKeeper _instance;
        /// <summary>
        /// Set only by RefreshImageSettings and left false until then. With EnableFrontSave on,
        /// that means Save drops Normal, Ir and Uv, except that Normal is kept for the
        /// AdditionalHandMRZ reader.
        /// </summary>
        private bool ShowSaveImageDlg, AutoImagePassport, AutoSave, Normal, Ir, Uv;
        private ReaderType Reader;
        public static ScanImagesKeeper Instance
        {
            // Built on the first read of Instance and reused afterwards, so images and settings
            // last across scans until Refresh or a Save step removes them.
            get { return _instance ?? (_instance = new ScanImagesKeeper()); }
        }

        private ScanImagesKeeper()
        {
            Images = new Dictionary<ImagesType, byte[]>();
        }

        public void RefreshImageSettings(bool showSaveImageDlg, bool autoImagePassport, bool autoSave, bool normal, bool ir, bool uv)
        {
            ShowSaveImageDlg = showSaveImageDlg;
            AutoImagePassport = autoImagePassport;
            AutoSave = autoSave;
            Normal = normal;
            Ir = ir;
            Uv = uv;
        }

        public Dictionary<ImagesType, byte[]> GetImages()
        {
            return Images;
        }

        public void Refresh()
        {
            Images.Clear();
        }        

        public bool IsEmpty()
        {
            return Images.Count == 0;
        }

        /// <summary>
        /// Replaces an existing entry, so a second scan of the same kind overwrites the first
        /// instead of throwing as Dictionary.Add would.
        /// </summary>
        public void Add(ImagesType key, byte[] data)
        {
            if (ContainsKey(key))
            {
                Images[key] = data;
                return;
            }

            Images.Add(key, data);
        }

        public bool ContainsKey(ImagesType key)
        {
            return Images.ContainsKey(key);
        }
        
        /// <summary>
        /// Does nothing on an empty store. When needSave is set, it stamps the scan time and works
        /// out the target paths before any filtering. The reader is kept in a field so that the
        /// rotation code can check it.
        /// </summary>
        public void Save(bool isMrz, bool waitAddImage, ReaderType reader, bool needSave = false)
        {
            if (Images.Count == 0) return;
            Reader = reader;
            if (needSave)
            {
                ExternalConfig.ScanTime = DateTime.Now;
                PathUtilities.SavePathsToImages();
            }

            // Taken before filtering so the close-up can be added back after the settings or the
            // clear below remove it. These are the bytes from before orientation correction.
            byte[] autoPass = null;
            if (AutoImagePassport && isMrz && Images.ContainsKey(ImagesType.Normal))
                autoPass = Images[ImagesType.Normal];
            
            if (ExternalConfig.EnableFrontSave)
            {
                // Normal survives if the user asked for it, if the passport close-up is on, or if
                // the reader is AdditionalHandMRZ. On the back side only the Normal flag governs
                // NormalBack.
                if (!Normal && !AutoImagePassport && Reader != ReaderType.AdditionalHandMRZ)
                    Images.Remove(ImagesType.Normal); 
                if (!Ir) Images.Remove(ImagesType.Ir);
                if (!Uv) Images.Remove(ImagesType.Uv);
            }
            else
            {
                Images.Remove(ImagesType.Normal); 
                Images.Remove(ImagesType.Ir);
                Images.Remove(ImagesType.Uv);
            }
      
            if (ExternalConfig.EnableBackSave)
            {
                if (!Normal) Images.Remove(ImagesType.NormalBack);
                if (!Ir) Images.Remove(ImagesType.IrBack);
                if (!Uv) Images.Remove(ImagesType.UvBack); 
            }
            else
            {
                Images.Remove(ImagesType.NormalBack);
                Images.Remove(ImagesType.IrBack);
                Images.Remove(ImagesType.UvBack);       
            }
   
            // Unless one of these flags is set, nothing is rotated, previewed or saved. The
            // exception is the close-up, which may still be restored below.
            if (!(AutoSave | waitAddImage | needSave)) Images.Clear();
            // Runs after filtering, so only kept images are rotated. If Normal was removed, no
            // orientation is found and nothing turns.
            CorrectOrientation();
            if (Images.Count > 0 && ShowSaveImageDlg)
            {
                var prev = new ImagesPreviewHelper(Reader, Images);
                prev.HandleImages();
            }

            // Checked only after the preview, so the user can review images and still get this
            // warning. On return the images stay in the store.
            if (!NetworkUtils.ConnectNetworkDrive(_cfg.PathSaveImage))
            {
                MessageService.Warning("Unable to save scanned images. The path is no longer available.", "Warning");
                return;
            }
            
            // Added only after the preview, and from the unrotated bytes, so a removed close-up is
            // saved without having been shown.
            if (AutoImagePassport && isMrz && !Images.ContainsKey(ImagesType.Normal) && autoPass != null)
                Images.Add(ImagesType.Normal, autoPass);
            
            if (Images.Count == 0) return;
            // Each image kind becomes a file key that depends on the current reader.
            var toSave = new Dictionary<string, byte[]>();
            foreach (var image in Images)
                toSave.Add(ImageTypeCorresponding.GetCorrespondString(Reader, image.Key), image.Value);
            
            global::ImageProcessing.Save.ImageSaver.Save(toSave, Reader, true);
            
            // Cropping the signature needs parsing to have succeeded; a null Success counts as
            // failure. It is skipped while more images are still expected, or when a Signature
            // image already exists.
            if (!waitAddImage && ExternalConfig.EnableSaveSignature && Parsing.Success != null
                && Parsing.Success.Value && !Images.ContainsKey(ImagesType.Signature))
                SaveSignaute();
        }

        /// <summary>
        /// Detection runs on the Normal image only, and its result is applied to every other image.
        /// Any exception is logged and swallowed, so Save goes on with whatever rotation had
        /// already been written back.
        /// </summary>
        private void CorrectOrientation()
        {
            try
            {
                if (!Images.ContainsKey(ImagesType.Normal)) return;
                using (var bmp = Images[ImagesType.Normal].ToBitmap())
                {
                    var tesOrientDetector = new OrientationDetector();
                    Orientation ori = tesOrientDetector.DetectOrientation(bmp);
                    Rotate(bmp, ori);

                    if (ori != Orientation.PageUp)
                        Images[ImagesType.Normal] = bmp.ToByteArray();

                    RotateCollection(ori);
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "",
                    MethodBase.GetCurrentMethod().Name);
            }
        }

        private void RotateCollection(Orientation orientation)
        {
            if (orientation == Orientation.PageUp) return;
            // The keys are copied first because assigning Images[key] while looping over
            // Images.Keys would break the enumeration.
            foreach (var key in new List<ImagesType>(Images.Keys)) 
            {
                if (key == ImagesType.Normal) continue;
                // For the FingerprintSignature reader, the signature and fingerprint images keep
                // their own orientation.
                if (Reader == ReaderType.FingerprintSignature && (key == ImagesType.Signature || key == ImagesType.Fingerprint)) continue;
                using (var bmp = Images[key].ToBitmap())
                {
                    Rotate(bmp, orientation);
                    if (orientation != Orientation.PageUp)
                        Images[key] = bmp.ToByteArray();
                }   
            }   
        }

        /// <summary>
        /// Turns the bitmap in place against the detected direction: PageRight by 270 degrees,
        /// PageDown by 180 and PageLeft by 90. PageUp and any other value leave it unchanged.
        /// </summary>
        private void Rotate(Bitmap bmp, Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.PageRight:
                    bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
                case Orientation.PageDown:
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case Orientation.PageLeft:
                    bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
            }
        }
        
        /// <summary>
        /// Saves only the Normal bytes as a front-only ScanSave. If a Save call ran earlier, these
        /// bytes may already be rotated.
        /// </summary>
        public void SaveFront()
        {
            if (!Images.ContainsKey(ImagesType.Normal)) return;
            ExternalConfig.ScanTime = DateTime.Now;
            PathUtilities.SavePathsToImages();
            global::ImageProcessing.Save.ImageSaver.Save(Images[ImagesType.Normal], ReaderType.ScanSave, false, ESaveState.FrontOnly);
        }
        
        /// <summary>
        /// The infrared and ultraviolet images are removed from the store itself, not just from
        /// this save. The remaining kinds go to the saver unrenamed, in the Unknown state.
        /// </summary>
        public void SaveAsUnrecognized()
        {
            ExternalConfig.ScanTime = DateTime.Now;
            PathUtilities.SavePathsToImages();
            if (Images.ContainsKey(ImagesType.Ir)) Images.Remove(ImagesType.Ir);
            if (Images.ContainsKey(ImagesType.IrBack)) Images.Remove(ImagesType.IrBack);
            if (Images.ContainsKey(ImagesType.Uv)) Images.Remove(ImagesType.Uv);
            if (Images.ContainsKey(ImagesType.UvBack)) Images.Remove(ImagesType.UvBack);
            if (Images.Count > 0)
                global::ImageProcessing.Save.ImageSaver.Save(Images, ReaderType.ScanSave, false, ESaveState.Unknown);
        }

        /// <summary>
        /// The capturer steps must run in this order: load the Normal image, choose templates, then
        /// crop and save. A failure is logged and reported to the user instead of being thrown.
        /// </summary>
        public void SaveSignaute()
        {
            try
            {
                if (Images.ContainsKey(ImagesType.Signature)) return;
                if (!Images.ContainsKey(ImagesType.Normal)) return;
                using (var capturer = new SignatureCapturer())
                {
                    capturer.LoadImage(Images[ImagesType.Normal]);
                    capturer.SelectTemplates();
                    capturer.CropAndSaveSignatures();
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", MethodBase.GetCurrentMethod().Name);
                MessageService.Error("Cannot save signature.", "Error");
            }
        }
    }
}

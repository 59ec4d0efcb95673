/*
 * Writes scanned document images to disk and posts notifications about them. Save picks a handler
 * from the runtime type of data: string-keyed dictionaries go to SaveImages, ImagesType-keyed ones
 * to SaveImagesAsUnrecognized, and a lone byte array to the private Save. Each handler sets the
 * NameScan of a FileHelper, and ActualSaver.Save uses that value to build the target path, encodes
 * the bitmap in the configured format and checks that the file exists. In SaveImages, when face
 * saving is on and no Face image came with the scan, candidate images go to face detection and its
 * crop is saved. RemoveOldScan clears files from an earlier scan saved under the custom name
 * format.
 */
using System.Windows.Forms;
using DalviVia.Utils;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System;
using System.Linq;
using DalviVia.Readers.Core;
using DalviVia.Configuration.WizzForms;
using SELVARIA.Shared;
using DalviVia.Utils.Saving;
using static DalviVia.WF.Logging.GlobalLogger;
using System.Drawing.Imaging;
using Tesseract;
using DalviVia.UI.Notifications;
using DalviVia.UI.Utils;

namespace ImageProcessing.Save
{
    public class ImageSaver
    {
        /// <summary>
        /// Library settings read by SaveImages, for the custom name format of Scan_Front, and by
        /// RemoveOldScan.
        /// </summary>
        private static AssemblyUtilsSettings _cfg = AssemblyUtilsSettings.Default;

        /// <summary>
        /// One-shot name set by SetNameFile; SaveImages gives it to the next regular image as a
        /// Scan_Hotkey save and then clears it.
        /// </summary>
        static string _nameFile = String.Empty;

        public static void SetNameFile(string name)
        {
            _nameFile = name;
        }
        /// <summary>
        /// The order of the checks matters: a string-keyed dictionary is tried first, then an
        /// ImagesType-keyed one, then a single byte array. Any other object, including null, is
        /// ignored.
        /// </summary>
        public static void Save(object data, ReaderType reader = ReaderType.SDCOM, bool isChangeResolution = false, ESaveState saveState = ESaveState.Decimal)
        {
            string fromat = Saver.GetFileName(saveState);
            // fromat comes from Saver.GetFileName, and the same FileHelper instance is shared by
            // every image of this call.
            var path = new FileHelper(ExternalConfig.PathSaveImage, fromat) { ESaveStateScan = saveState };

            if ((data is not Dictionary<string, byte[]> images))
            {
                if ((data is not Dictionary<ImagesType, byte[]> imgs))
                {
                    if (!(data is byte[] image))
                        return;

                    Save(image, reader, path);
                }
                else
                {
                    // ImagesType-keyed images are saved only when saveState is not Decimal; with
                    // Decimal they are dropped without a notification.
                    if (saveState != ESaveState.Decimal)
                    {
                        path.NameScan = "Unrecognize";
                        SaveImagesAsUnrecognized(imgs, path);
                    }
                }
            }
            else
                SaveImages(images, path);
        }

        /// <summary>
        /// Contains no await, so the body runs to completion synchronously inside Save. Face and
        /// Signature entries go to their own locations; every other non-null entry shares path,
        /// whose NameScan is rewritten for each entry.
        /// </summary>
        private static async void SaveImages(
            Dictionary<string, byte[]> images,
            FileHelper path)
        {
            string name = string.Empty;
            var potentialFaceImages = new List<byte[]>(); // because mistakes are posible on receiving 1st face
            // A Face entry supplied by the reader turns off the later face detection.
            bool enoughFaceBytes = images.ContainsKey("Face");

            int index = 0;
            int countSaved = 0;

            var pathToFace = ExternalConfig.PathSaveFace;
            var pathToSignature = ExternalConfig.PathSaveSignature;

            foreach (var imageDict in images)
            {
                if (imageDict.Value != null)
                {
                    // index counts every non-null entry, Face and Signature included, and only
                    // decides whether a separator is added.
                    if (index != 0)
                        name += ", ";

                    index++;
                    // Both usings end with each iteration, including the continue branches below,
                    // so each bitmap is disposed before the next is decoded.
                    using var imgStream = new MemoryStream(imageDict.Value);
                    using var image = new Bitmap(imgStream);

                    if (imageDict.Key == "Face")
                    {
                        // NameScan Face makes ActualSaver use path.NameFile as the full path and
                        // refuse the save when PathToFace is empty.
                        var facePath = new FileHelper(pathToFace, ExternalConfig.PathToFace) { NameScan = imageDict.Key };
                        if (ActualSaver.Save(image, facePath))
                            countSaved++;

                        continue;
                    }

                    if (imageDict.Key == "Signature")
                    {
                        var signaturePath = new FileHelper(pathToSignature, ExternalConfig.PathToSignature) { NameScan = imageDict.Key };
                        if (ActualSaver.Save(image, signaturePath))
                            countSaved++;

                        continue;
                    }

                    // The hotkey name applies to one image only, because _nameFile is cleared
                    // here; path.NameFile keeps that value for later entries.
                    if (!string.IsNullOrEmpty(_nameFile))
                    {
                        path.NameFile = _nameFile;
                        path.NameScan = "Scan_Hotkey";
                        _nameFile = string.Empty;
                    }
                    else
                    {
                        // With the custom format, Scan_Front gets an empty NameScan, which
                        // ActualSaver's default case formats into PathToImage.
                        if (_cfg.EnableCustomFileFormat && imageDict.Key == "Scan_Front")
                            path.NameScan = string.Empty;
                        else
                            path.NameScan = imageDict.Key;
                    }

                    if (ExternalConfig.EnableSaveFace)
                    {
                        // Candidates are Front, Back, Normal_Front and any key containing Scan.
                        // They are collected before the save and whatever its result.
                        if (!enoughFaceBytes && path.NameScan != "Scan_Hotkey")
                        {
                            if (imageDict.Key == "Front" || imageDict.Key == "Back" || //dual
                            imageDict.Key == "Normal_Front"/*OnlyFront*/ || imageDict.Key.Contains("Scan")/*Bacode scan*/)
                                potentialFaceImages.Add(imageDict.Value);
                        }
                    }

                    if (ActualSaver.Save(image, path))
                        countSaved++;

                    name += imageDict.Key;
                }
            }

            // If the last regular entry was the hotkey image, the notification and face detection
            // are both skipped.
            if (path.NameScan == "Scan_Hotkey")
                return;

            if (countSaved > 0)
            {
                if (ExternalConfig.EnableFrontSave || ExternalConfig.EnableBackSave)
                {
                    // Two saves with name "Scan_Front, Scan_Back" give "Images Scan_Front,
                    // Scan_Back have been saved in" plus the directory. countSaved includes Face
                    // and Signature saves, but name does not list them.
                    string notify = (countSaved == 1 ? "Image " + name + " has " : "Images " + name + " have ") +
                    "been saved in " + path.Directory + ".";
                    NotificationManager.Instance.NotifyInfo(notify, "Scan completed");
                }
            }

            if (potentialFaceImages.Count == 0)
                return;

            var fhPath = new FileHelper(pathToFace, ExternalConfig.PathToFace) { NameScan = "Face" };
            DetectAndSaveFace(potentialFaceImages, fhPath);
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so a failing detector or save never reaches the
        /// caller. A null crop is reported as no face detected.
        /// </summary>
        private static void DetectAndSaveFace(List<byte[]> potentialFaceImages, FileHelper path)
        {
            try
            {
                Instance.Info("DetectAndSaveFace: Start face capturing");

                var faceRecognizing = new FaceRecognizingManager();
                var faceBytes = faceRecognizing.TryFaceCropper(potentialFaceImages);
                if (faceBytes == null)
                {
                    var notify = "A face was not detected!";
                    Instance.Error($"DetectAndSaveFace: {notify}");
                    NotificationManager.Instance.NotifyInfo(notify);
                }
                else
                {
                    using var imgStream = new MemoryStream(faceBytes);
                    using var image = new Bitmap(imgStream);

                    // Success here means a file exists at the target path after saving.
                    if (ActualSaver.Save(image, path))
                    {
                        var notify = "A Face Image with name " + path.GetFullPath() + " has been saved.";

                        Instance.Info($"DetectAndSaveFace: {notify}");
                        NotificationManager.Instance.NotifyInfo(notify, "Scan face completed");
                    }
                    else
                    {
                        var notify = "A Face Image with name " + path.GetFullPath() + " has been not saved.";
                        Instance.Info($"DetectAndSaveFace: {notify}");
                        NotificationManager.Instance.NotifyWarn(notify);
                    }
                }
            }
            catch (Exception ex)
            {
                Instance.Exception(ex, "DetectAndSaveFace", nameof(DetectAndSaveFace));
            }
        }

        #region Old Scan Deleting

        /// <summary>
        /// Deletes files with custom format for next iteration, because custom format override equal names
        /// </summary>
        public static void RemoveOldScan()
        {
            if (string.IsNullOrEmpty(_cfg.CustomFileNameFormat))
                return;

            if (!_cfg.EnableCustomFileFormat)
                return;

            // Face, signature and keyed images each use their own configured directory, so each
            // type is cleared separately.
            RemoveOldFile(EOutputFileType.FaceImage);
            RemoveOldFile(EOutputFileType.SignatureImage);
            RemoveOldFile(EOutputFileType.ImagesByKey);
        }

        private static void RemoveOldFile(EOutputFileType type)
        {
            // One formatter is reused; only key changes between the keyed deletions, so directory
            // and type stay as set for ImagesByKey.
            var formatter = new FileNameFormatter();

            switch (type)
            {
                case EOutputFileType.FaceImage:
                    {
                        formatter.directory = ExternalConfig.PathSaveFace;
                        formatter.type = type;
                        RemoveFile(formatter);
                        break;
                    }

                case EOutputFileType.SignatureImage:
                    {
                        formatter.directory = ExternalConfig.PathSaveSignature;
                        formatter.type = type;
                        RemoveFile(formatter);
                        break;
                    }

                case EOutputFileType.ImagesByKey:
                    {
                        formatter.directory = ExternalConfig.PathSaveImage;
                        formatter.type = type;

                        // Only these five keys are deleted; other keys saved under the custom
                        // format are left in place.
                        List<string> keys = new List<string>() { "Scan_Back", "UV_Front", "UV_Back", "IR_Front", "IR_Back" };

                        foreach (var key in keys)
                        {
                            formatter.key = key;
                            RemoveFile(formatter);
                        }

                        break;
                    }
            }
        }

        private static void RemoveFile(FileNameFormatter formatter)
        {
            string filePath = formatter.GetFileName();

            // Errors are logged and swallowed, so one file that cannot be deleted does not stop
            // the remaining deletions.
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Instance.Exception(ex);
            }
        }

        #endregion

        /// <summary>
        /// Receives the FileHelper whose NameScan Save set to Unrecognize. ActualSaver treats
        /// NameFile as a format string, filling its placeholder with "_Back" for Unrecognize_Back
        /// and with an empty string for Unrecognize.
        /// </summary>
        private static void SaveImagesAsUnrecognized(Dictionary<ImagesType, byte[]> images, FileHelper path)
        {
            string notify = String.Empty;
            string name = String.Empty;

            // If CheckPath runs the fallback, both this FileHelper's directory and the configured
            // PathSaveImage switch to the default path.
            if (PathAccessChecker.CheckPath(path.Directory, ExternalConfig.DefaultImagePath, () => { path.Directory = ExternalConfig.PathSaveImage = ExternalConfig.DefaultImagePath; }))
            {
                // These removals change the caller's dictionary. They happen before the count, so
                // PDF and CompFront never count toward multiple images.
                images.Remove(ImagesType.PDF);
                images.Remove(ImagesType.CompFront);

                int index = 0;
                // Counted after the removals; a single remaining image keeps the Unrecognize name
                // that Save gave it.
                bool IsMoreTreeImage = images.Count != 1;
                foreach (var image in images)
                {
                    if (image.Value != null)
                    {
                        using (var imgStream = new MemoryStream(image.Value))
                        {
                            using (var img = new Bitmap(imgStream))
                            {
                                // With several images, Back is saved as Unrecognize_Back and Front
                                // and other keys as Unrecognize. Each side is skipped when its save flag
                                // is off.
                                if (IsMoreTreeImage)
                                {
                                    path.NameScan = "Unrecognize";
                                    switch (image.Key)
                                    {
                                        case ImagesType.NormalBack:
                                            {
                                                if (!ExternalConfig.EnableBackSave)
                                                    continue;

                                                path.NameScan = "Unrecognize_Back";
                                                break;
                                            }
                                        case ImagesType.Normal:
                                            {
                                                if (!ExternalConfig.EnableFrontSave)
                                                    continue;

                                                break;
                                            }
                                    }
                                }
                                else if (path.NameScan != "Unrecognize")
                                    path.NameScan = String.Empty;

                                // index counts only successful saves and decides both the
                                // separator and the singular or plural wording.
                                if (ActualSaver.Save(img, path))
                                {
                                    name += (index == 0 ? String.Empty : ", ") + path.GetName();
                                    index++;
                                }
                            }
                        }
                    }
                }

                if (index == 0)
                    return;

                notify = index == 1 ?
                 "Image " + name + " has " :
                 "Images " + name + " have ";
                notify += "been saved in " + path.Directory + ".";
                NotificationManager.Instance.NotifyInfo(notify, "Scan completed");
            }
            else
                NotificationManager.Instance.NotifyInfo(notify, "Scan completed");
        }

        /// <summary>
        /// Handles a single image. For the CANADA, CROSSMATCH, CANADA_BC and SCAN_COMP readers the
        /// caller's NameScan is kept; otherwise NameScan Scan sends ActualSaver to its default
        /// case, which formats PathToImage with "Scan".
        /// </summary>
        private static void Save(byte[] image, ReaderType reader, FileHelper path)
        {
            if (image == null)
                return;

            bool IsPDF = reader == ReaderType.CANADA || reader == ReaderType.CROSSMATCH || reader == ReaderType.CANADA_BC || reader == ReaderType.SCAN_COMP;

            if (!IsPDF)
                path.NameScan = "Scan";

            using (var imgStream = new MemoryStream(image))
            {
                using (var _image = new Bitmap(imgStream))
                {
                    // The save result is ignored here; a failed save still leads to the ID_2
                    // notification below.
                    ActualSaver.Save(_image, path);
                }
            }

            if (!IsPDF)
            {
                if (reader == ReaderType.ID_2)
                {
                    string notify = "Image with name " + path.GetFullPath() + " has been saved.";
                    NotificationManager.Instance.NotifyInfo(notify, "Scan completed");

                    // Face detection reuses the original bytes, because the decoded bitmap has
                    // already been disposed at this point.
                    if (ExternalConfig.EnableSaveFace)
                        DetectAndSaveFace(new List<byte[]> { image }, new FileHelper(ExternalConfig.PathSaveFace, ExternalConfig.PathToFace) { NameScan = "Face" });
                }
            }
        }

        /// <summary>
        /// Writes the bytes as they are, with no decoding or re-encoding, using each key as the
        /// file name under the image directory. The directory may be replaced by the default
        /// through CheckPath's fallback.
        /// </summary>
        public static void SaveImageByCreditCardInterface(Dictionary<string, byte[]> images)
        {
            if (images == null) return;

            string imagePath = ExternalConfig.PathSaveImage;

            if (!PathAccessChecker.CheckPath(imagePath, ExternalConfig.DefaultImagePath, () => { imagePath = ExternalConfig.PathSaveImage = ExternalConfig.DefaultImagePath; })) return;

            string names = string.Empty;
            int counter = 0;

            foreach (var item in images)
            {
                if (item.Value != null)
                {
                    if (counter != 0) names += ", ";
                    File.WriteAllBytes(Path.Combine(imagePath, item.Key), item.Value);
                    names += item.Key;
                    counter++;
                }
            }

            if (counter == 0) return;

            string notify = counter == 1 ? "Image " + names + " has " : "Images " + names + " have ";
            // Unlike the other notifications, this one names no directory.
            NotificationManager.Instance.NotifyInfo(notify + "been saved.", "Scan completed");
        }
    }

    public class ActualSaver
    {
        private static AssemblyUtilsSettings _cfgutils = AssemblyUtilsSettings.Default;

        #region Methods

        /// <summary>
        /// Linear search of the installed GDI+ encoders by MIME type; returns null when none
        /// matches.
        /// </summary>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            int j;
            var encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// NameScan chooses how the target path is built, and each case returns false before saving
        /// when the config value it needs is empty. The bitmap is then encoded according to
        /// TypeSaveFormat; exceptions from encoding are not caught here and reach the caller.
        /// </summary>
        public static bool Save(Bitmap image, FileHelper path)
        {
            string fullPath = String.Empty;

            switch (path.NameScan)
            {
                case "Face":
                    {
                        // Face and Signature take NameFile as the complete path, without combining
                        // it with Directory.
                        fullPath = path.NameFile;

                        if (string.IsNullOrEmpty(ExternalConfig.PathToFace))
                            return false;

                        break;
                    }
                case "Signature":
                    {
                        if (string.IsNullOrEmpty(ExternalConfig.PathToSignature))
                            return false;

                        fullPath = path.NameFile;

                        break;
                    }
                case "Unrecognize_Back":
                    {
                        if (string.IsNullOrEmpty(ExternalConfig.PathToImage))
                            return false;

                        fullPath = Path.Combine(path.Directory, string.Format(path.NameFile, "_Back"));

                        break;
                    }
                case "Unrecognize":
                    {
                        if (string.IsNullOrEmpty(ExternalConfig.PathToImage))
                            return false;

                        fullPath = Path.Combine(path.Directory, string.Format(path.NameFile, string.Empty));

                        break;
                    }
                case "Scan_Hotkey":
                    {
                        if (string.IsNullOrEmpty(path.Directory))
                            return false;

                        // Hotkey saves append TypeSaveFormat to NameFile themselves; only an empty
                        // Directory blocks them.
                        fullPath = Path.Combine(path.Directory, path.NameFile + ExternalConfig.TypeSaveFormat);

                        break;
                    }
                default:
                    {
                        if (string.IsNullOrEmpty(ExternalConfig.PathToImage))
                            return false;

                        // PathToImage acts as a format string; with NameScan "Scan_Back", its
                        // placeholder becomes Scan_Back.
                        fullPath = string.Format(ExternalConfig.PathToImage, path.NameScan);

                        break;
                    }
            }

            var check = false;
            var typeSave = ExternalConfig.TypeSaveFormat;

            // Builds the MIME subtype from the extension, so ".jpg" gives image/jpeg and ".png"
            // gives image/png.
            var typeSaveImage = typeSave.Replace(".", "");
            if (typeSaveImage == "jpg")
            {
                typeSaveImage = "jpeg";
            }

            if (typeSave != ".pjpg")
            {
                var imageCodecInfo = GetEncoderInfo("image/" + typeSaveImage);

                var encoder = System.Drawing.Imaging.Encoder.Quality;
                EncoderParameters encoderParameters = new EncoderParameters(1);

                EncoderParameter encoderParameter = new EncoderParameter(encoder, 95L);
                encoderParameters.Param[0] = encoderParameter;

                // BMP is written by copying into a new Bitmap and using the built-in format, so
                // the encoder lookup and quality parameter are not used.
                if (typeSave == ".bmp")
                {
                    using (var b = new Bitmap(image))
                        b.Save(fullPath, ImageFormat.Bmp);
                }
                else
                    image.Save(fullPath, imageCodecInfo, encoderParameters);

                check = CheckSaveFile(fullPath);
            }
            else
            {
                if (typeSave == ".pjpg")
                {
                    // Progressive JPEG uses quality 95 with the interlaced scan and progressive
                    // render parameters. First throws if no JPEG encoder is installed.
                    var jpgEncoder = ImageCodecInfo.GetImageEncoders().First(c => c.MimeType == "image/jpeg");

                    EncoderParameters Params = new EncoderParameters(3);

                    Params.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
                    Params.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.ScanMethod, (byte)EncoderValue.ScanMethodInterlaced);
                    Params.Param[2] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (byte)EncoderValue.RenderProgressive);

                    image.Save(fullPath, jpgEncoder, Params);

                    check = CheckSaveFile(fullPath);
                }
            }

            return check;
        }

        private static void SetStatus()
        {
        }
        #endregion
        /// <summary>
        /// Reports whether a file exists at the path; any exception is treated as not saved.
        /// </summary>
        internal static bool CheckSaveFile(string _path)
        {
            bool checker = false;
            try
            {
                checker = File.Exists(_path);
            }
            catch (Exception)
            {
                checker = false;
            }
            return checker;
        }
    }
}

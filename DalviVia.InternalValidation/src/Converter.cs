/*
 * Translates between the image, status and test-type enums of the scanning library and those of
 * the validation library, so that results from one side can be handed to the other. Four
 * ConvertImages overloads re-key image dictionaries, and each delegates the per-key work to one of
 * the two ConvertImageType switches. The overloads differ on empty input: some return null and
 * some return an empty dictionary. Every conversion is a stateless static switch, and none of them
 * depends on another being called first.
 */
using SELVARIA.Shared;
using global::DalviVia.Readers.Core;
using DalviVia.Validation.Common;
using SolvaRio.Authentication;
using SolvaRio.Authentication.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DalviVia.InternalValidation
{
    internal class Converter
    {
        /// <summary>
        /// Looks up each ImagesType value by its string key in the concurrent dictionary and keeps
        /// only entries whose byte array is not null. A null input returns null, while a non-null
        /// input with no matching keys returns an empty dictionary.
        /// </summary>
        public static Dictionary<ImageType, byte[]> ConvertImages(ConcurrentDictionary<string, byte[]> scanImages)
        {
            Dictionary<ImageType, byte[]> images = null;
            if (scanImages != null)
            {
                images = new Dictionary<ImageType, byte[]>();
                // Entries whose keys match no ImagesType value's string are silently ignored,
                // because the loop walks the enum rather than the dictionary.
                foreach (ImagesType type in Enum.GetValues(typeof(ImagesType)))
                {
                    string sTypeKey = ImageTypeCorresponding.GetCorrespondString(type);
                    if (scanImages.ContainsKey(sTypeKey))
                    {
                        var imageData = scanImages[sTypeKey];
                        if (imageData != null)
                        {
                            // Uses indexer assignment rather than Add, so a repeated target key
                            // overwrites the earlier entry instead of throwing.
                            images[ConvertImageType(type)] = imageData;
                        }
                    }
                }
            }
            return images;
        }

        /// <summary>
        /// Unlike the string-keyed overload above, a null input here yields an empty dictionary,
        /// not null.
        /// </summary>
        public static Dictionary<ImageType, byte[]> ConvertImages(Dictionary<ImagesType, RawImage> scanImages)
        {
            var images = new Dictionary<ImageType, byte[]>();
            if (scanImages == null)
            {
                return images;
            }
            foreach (ImagesType type in Enum.GetValues(typeof(ImagesType)))
            {
                if (scanImages.ContainsKey(type))
                {
                    // Only the RawImage's ImageData is carried over. An entry whose RawImage is
                    // present but whose ImageData is null is skipped.
                    var imageData = scanImages[type].ImageData;
                    if (imageData != null)
                    {
                        images[ConvertImageType(type)] = imageData;
                    }
                }
            }
            return images;
        }

        /// <summary>
        /// Both null and empty input return null, so callers must check for null rather than for an
        /// empty result.
        /// </summary>
        public static Dictionary<ImageType, byte[]> ConvertImages(Dictionary<ImagesType, byte[]> scanImages)
        {
            if (scanImages == null || scanImages.Count == 0)
            {
                return null;
            }

            var images = new Dictionary<ImageType, byte[]>();
            foreach (KeyValuePair<ImagesType, byte[]> pair in scanImages)
            {
                if (pair.Value != null)
                {
                    images[ConvertImageType(pair.Key)] = pair.Value;
                }
            }
            return images;
        }

        /// <summary>
        /// Reverse direction of the overload above. It uses the same null-on-null-or-empty rule and
        /// the same skipping of null byte arrays.
        /// </summary>
        public static Dictionary<ImagesType, byte[]> ConvertImages(Dictionary<ImageType, byte[]> scanImages)
        {
            if (scanImages == null || scanImages.Count == 0)
            {
                return null;
            }

            var images = new Dictionary<ImagesType, byte[]>();
            foreach (KeyValuePair<ImageType, byte[]> pair in scanImages)
            {
                if (pair.Value != null)
                {
                    images[ConvertImageType(pair.Key)] = pair.Value;
                }
            }
            return images;
        }

        /// <summary>
        /// Covers seven ImagesType values. For example, Normal becomes ColorFront and NormalBack
        /// becomes ColorBack.
        /// </summary>
        public static ImageType ConvertImageType(ImagesType imgType)
        {
            switch (imgType)
            {
                case ImagesType.UvBack:
                    return ImageType.UVBack;
                case ImagesType.IrBack:
                    return ImageType.IRBack;
                case ImagesType.NormalBack:
                    return ImageType.ColorBack;
                case ImagesType.Normal:
                    return ImageType.ColorFront;
                case ImagesType.Ir:
                    return ImageType.IRFront;
                case ImagesType.Uv:
                    return ImageType.UVFront;
                case ImagesType.Face:
                    return ImageType.Face;
                default:
                    // Any ImagesType not listed above, such as MainBarcode or Barcode2D, ends
                    // here.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Covers nine ImageType values, two more than the opposite switch, because PDF and Raw2D
        /// also have ImagesType counterparts.
        /// </summary>
        public static ImagesType ConvertImageType(ImageType imgType)
        {
            switch (imgType)
            {
                case ImageType.ColorBack:
                    return ImagesType.NormalBack;
                case ImageType.ColorFront:
                    return ImagesType.Normal;
                case ImageType.UVBack:
                    return ImagesType.UvBack;
                case ImageType.UVFront:
                    return ImagesType.Uv;
                case ImageType.IRBack:
                    return ImagesType.IrBack;
                case ImageType.IRFront:
                    return ImagesType.Ir;
                // PDF maps to MainBarcode and Raw2D to Barcode2D. The opposite switch has no cases
                // for these two targets.
                case ImageType.PDF:
                    return ImagesType.MainBarcode;
                case ImageType.Face:
                    return ImagesType.Face;
                case ImageType.Raw2D:
                    return ImagesType.Barcode2D;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Maps the test outcome onto the validation result code. Any TestStatus without a case
        /// throws ArgumentException.
        /// </summary>
        public static ValidationResultCode ConvertStatus(TestStatus testStatus)
        {
            switch (testStatus)
            {
                case TestStatus.Passed:
                    return ValidationResultCode.Passed;
                case TestStatus.Failed:
                    return ValidationResultCode.Failed;
                case TestStatus.NotAvailable:
                    return ValidationResultCode.NotAvailable;
                case TestStatus.Inconclusive:
                // Unsupported is folded into Inconclusive, so the two cannot be told apart after
                // conversion.
                case TestStatus.Unsupported:
                    return ValidationResultCode.Inconclusive;
                case TestStatus.Exception:
                    return ValidationResultCode.Error;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Produces the display name of a test. Three types take the name of a ValidationType
        /// member, two get fixed strings, and the rest fall through to their own enum name.
        /// </summary>
        public static String ConvertTestType(AuthenticationTestType validationTestType)
        {
            switch (validationTestType)
            {
                case AuthenticationTestType.UVFluorescence:
                    return ValidationType.UV.ToString();
                case AuthenticationTestType.IRFluorescence:
                    return ValidationType.IR.ToString();
                case AuthenticationTestType.VoidPattern:
                    return ValidationType.Void.ToString();
                case AuthenticationTestType.DocumentCrossmatch:
                    return "OCR Crossmatch";
                case AuthenticationTestType.InvalidData:
                    return "InvalidData";
                // Unlike the other switches here, an unlisted value does not throw; it falls back
                // to its enum name.
                default:
                    return validationTestType.ToString();
            }
        }

        /// <summary>
        /// Only the two listed scan types are accepted. SolvaRioOcrResult reports Barcode2D, so its
        /// results map to OCR, and any other TypeScan throws InvalidOperationException.
        /// </summary>
        public static RawDataSource GetRawDataSource(TypeScan type)
        {
            switch (type)
            {
                case TypeScan.Barcode2D:
                    return RawDataSource.OCR;
                case TypeScan.PDF417:
                    return RawDataSource.Barcode;
                default:
                    throw new InvalidOperationException("Unsupported scan type");
            }
        }


        /// <summary>
        /// Returns the side word padded with a space on each side. Face, PDF, Raw2D and any other
        /// type without a side return a single space.
        /// </summary>
        public static string GetSideNameByImageType(ImageType imgType)
        {
            switch (imgType)
            {
                case ImageType.ColorBack:
                case ImageType.UVBack:
                case ImageType.IRBack:
                    return " back ";
                case ImageType.ColorFront:
                case ImageType.UVFront:
                case ImageType.IRFront:
                    return " front ";
                default:
                    return " ";
            }
        }
    }
}

/*
 * Contract for handing a handler the scan result, the reader type and raw images keyed by image
 * type, and for clearing them.
 */
using System.Collections.Generic;
using DalviVia.Readers.Core;

namespace DalviVia.Validation.Common.Abstractions
{

    public interface IRawDataHandler
    {
        void SetData(ScanResult data);
        void SetReader(ReaderType reader);
        void AddRawImages(Dictionary<ImagesType, RawImage> images);
        void Clear();
    }
}

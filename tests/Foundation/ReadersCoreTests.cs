/*
 * Tests the scan result types that carry reader images: swapping front and back, dropping image
 * slots left empty, mapping image types to file names and to their other side, and restoring a
 * typed payload from JSON by its key. Picture makes the small images, and Sorted with Order puts
 * dictionary keys in a fixed order so the expected arrays do not depend on enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DalviVia.Readers.Core;
using DalviVia.Readers.Core.Interaction;
using Newtonsoft.Json;
using Xunit;

namespace WizzForms.Tests.Foundation
{
    public class ReadersCoreTests
    {
        /// <summary>
        /// Each call returns a new RawImage, so Assert.Same tells the sides apart by reference.
        /// </summary>
        private static RawImage Picture(Color color)
        {
            using (var bitmap = new Bitmap(8, 8))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                }

                return new RawImage(bitmap);
            }
        }

        [Fact]
        public void ARawScanSwapsItsSidesAndDropsTheEmptyImagesBeforeItIsSent()
        {
            var raw = new ScanRawResult();
            // Refresh prepares the slots that PrepareImages works on; a result that was never
            // refreshed throws KeyNotFoundException, as checked below.
            raw.Refresh();
            RawImage front = Picture(Color.Red), back = Picture(Color.Blue), ir = Picture(Color.Gray);
            raw.RawImages[ImagesType.Normal] = front;
            raw.RawImages[ImagesType.NormalBack] = back;
            raw.RawImages[ImagesType.Ir] = ir;
            Assert.True(raw.TwoSides);

            raw.Swap = true;
            // With Swap set, PrepareImages trades front and back, moves Ir to IrBack, and removes
            // the slots from Refresh that are still empty, leaving three keys.
            raw.PrepareImages();

            Assert.Equal(new[] { ImagesType.Normal, ImagesType.NormalBack, ImagesType.IrBack }, Sorted(raw.RawImages.Keys));
            Assert.Same(back, raw.RawImages[ImagesType.Normal]);
            Assert.Same(front, raw.RawImages[ImagesType.NormalBack]);
            Assert.Same(ir, raw.RawImages[ImagesType.IrBack]);

            var unprepared = new ScanRawResult();
            Assert.Throws<KeyNotFoundException>(() => unprepared.PrepareImages());
        }

        [Fact]
        public void AScanResultSwapsSidesAndRemovesOnlyEmptySideImages()
        {
            var scan = new ScanResult(ReaderType.M500);
            byte[] front = { 1 }, uvBack = { 2 }, face = { 3 };
            scan.Images[ImagesType.Normal] = front;
            scan.Images[ImagesType.UvBack] = uvBack;
            scan.Images[ImagesType.Face] = face;
            var onlyFront = Picture(Color.Red);
            scan.RawImages[ImagesType.Normal] = onlyFront;

            // Swap comes before remove: the front moves to NormalBack and UvBack moves to Uv in
            // both Images and RawImages, Face has no side and stays, and RemoveEmptyImages then
            // drops the slots left empty.
            scan.SwapImages();
            scan.RemoveEmptyImages();

            Assert.Equal(new[] { ImagesType.Uv, ImagesType.NormalBack, ImagesType.Face }, Sorted(scan.Images.Keys));
            Assert.Same(front, scan.Images[ImagesType.NormalBack]);
            Assert.Same(uvBack, scan.Images[ImagesType.Uv]);
            Assert.Equal(new[] { ImagesType.NormalBack }, Sorted(scan.RawImages.Keys));
            Assert.Same(onlyFront, scan.RawImages[ImagesType.NormalBack]);
            Assert.Equal(ReaderType.M500, scan.ReaderType);

            // With those slots removed, a second swap is expected to throw KeyNotFoundException,
            // so swapping has to come before RemoveEmptyImages.
            Assert.Throws<KeyNotFoundException>(() => scan.SwapImages());
        }

        [Fact]
        public void ImageTypesGiveTheirFileNamesAndTheirOtherSide()
        {
            // Front types give the bare name and back types add _Back, while RfidFace gives an
            // empty string. The overload with a reader type can differ: for M280, IrBack gives
            // Scan, while another reader keeps IR_Back.
            Assert.Equal("Scan_Front", ImageTypeCorresponding.GetCorrespondString(ImagesType.Normal));
            Assert.Equal("UV_Back", ImageTypeCorresponding.GetCorrespondString(ImagesType.UvBack));
            Assert.Equal("Face", ImageTypeCorresponding.GetCorrespondString(ImagesType.Face));
            Assert.Equal(string.Empty, ImageTypeCorresponding.GetCorrespondString(ImagesType.RfidFace));
            Assert.Equal("Scan", ImageTypeCorresponding.GetCorrespondString(ReaderType.M280, ImagesType.IrBack));
            Assert.Equal("IR_Back", ImageTypeCorresponding.GetCorrespondString(ReaderType.Regula, ImagesType.IrBack));

            Assert.Equal(ImagesType.IrBack, ImageTypeCorresponding.GetOtherSideType(ImagesType.Ir));
            Assert.Equal(ImagesType.Uv, ImageTypeCorresponding.GetOtherSideType(ImagesType.UvBack));
            Assert.Throws<InvalidOperationException>(() => ImageTypeCorresponding.GetOtherSideType(ImagesType.Signature));
        }

        [Fact]
        public void TheTransferConverterChoosesTheDataTypeByTheKey()
        {
            var converter = new ReaderTransferJsonConverter();
            var raw = new ScanRawResult { Reader = ReaderType.PV50C, Pdf417 = "@ANSI 636000", Mrz = new MrzData { DocNumber = "L898902C3" } };
            raw.Refresh();
            // Pdf417 is set again after Refresh, so the value sent does not rest on what Refresh
            // leaves in it.
            raw.Pdf417 = "@ANSI 636000";
            raw.RawImages[ImagesType.Normal] = Picture(Color.Red);
            raw.PrepareImages();

            // The object is written without the converter and read with it; the ScanReady key
            // makes the converter build a ScanRawResult for Data, images included.
            string sent = JsonConvert.SerializeObject(new ReaderTransferObject { Key = DataSignals.ScanReady, Data = raw });
            var ready = JsonConvert.DeserializeObject<ReaderTransferObject>(sent, converter);
            var received = Assert.IsType<ScanRawResult>(ready.Data);
            Assert.Equal(ReaderType.PV50C, received.Reader);
            Assert.Equal("@ANSI 636000", received.Pdf417);
            Assert.Equal(new[] { ImagesType.Normal }, Sorted(received.RawImages.Keys));
            Assert.Equal(raw.RawImages[ImagesType.Normal].ImageData, received.RawImages[ImagesType.Normal].ImageData);

            // ConnectedToReader reads Data as a ReaderType, so 0 becomes None; ScanStarted keeps a
            // string; a Calibrate key gives a null object.
            var connected = JsonConvert.DeserializeObject<ReaderTransferObject>("{\"Key\":\"ConnectedToReader\",\"Data\":0}", converter);
            Assert.Equal(ReaderType.None, connected.Data);
            var started = JsonConvert.DeserializeObject<ReaderTransferObject>("{\"Key\":\"ScanStarted\",\"Data\":\"x\"}", converter);
            Assert.Equal("x", started.Data);
            Assert.Null(JsonConvert.DeserializeObject<ReaderTransferObject>("{\"Key\":\"Calibrate\",\"Data\":\"x\"}", converter));
            Assert.Throws<NullReferenceException>(() => JsonConvert.DeserializeObject<ReaderTransferObject>("{\"Data\":1}", converter));
        }

        private static ImagesType[] Sorted(IEnumerable<ImagesType> keys)
        {
            var list = new List<ImagesType>(keys);
            // Order maps a negative value v to 3 - v, so -1 becomes 4 and sorts after 3.
            list.Sort((a, b) => Order(a).CompareTo(Order(b)));
            return list.ToArray();
        }

        // Fronts before backs, each light in the order Normal, Ir, Uv, then the other images.
        private static int Order(ImagesType type) => (int)type < 0 ? 3 - (int)type : (int)type;
    }
}

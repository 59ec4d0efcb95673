/*
 * Runs face extraction on one or two encoded images in parallel and returns the encoded crop of
 * the first image that yields a face. Each attempt orients the bitmap with Orientator, asks
 * Filtrator to detect the face, then rotates and crops a clone. The shared cancellation source is
 * checked between steps and is cancelled once one result is chosen, so the other attempt abandons
 * its work. Any failure or cancellation comes back as a null result rather than an exception.
 */
using FaceDetector.ImageProcessing;
using SolvaRio.ML.Validation.Photo;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace FaceDetector
{
    internal class ImageHandler
    {
        private readonly CancellationTokenSource cancelTokenSource;
        private Task<byte[]> t1;
        private Task<byte[]> t2;

        internal ImageHandler(CancellationTokenSource token)
        {
            this.cancelTokenSource = token;
        }

        internal byte[] GetFace(byte[] img1, byte[] img2)
        {
            this.InitTasks(img1, img2);

            // With a single image only t1 exists; it is started and its Result is read, which
            // blocks until it finishes.
            if (img2 == null)
            {
                this.t1.Start();
                return this.t1.Result;
            }

            Task[] tasks = new Task[] { this.t1, this.t2 };
            this.t1.Start();
            this.t2.Start();

            // Whichever task ends first is inspected. If its result is null, the other task is
            // awaited, so a null from one image does not hide a face found in the other.
            Task.WaitAny(tasks);

            var result = this.GetTaskResult();

            // Cancelling after the result is fixed stops the slower task early. WaitAll then
            // ensures neither task is still running when the method returns.
            this.cancelTokenSource.Cancel(false);

            Task.WaitAll(tasks);

            return result;
        }

        private void InitTasks(byte[] img1, byte[] img2)
        {
            this.t1 = new Task<byte[]>(() =>
            {
                return this.GetFace(img1);
            });

            if (img2 == null)
            {
                return;
            }

            this.t2 = new Task<byte[]>(() =>
            {
                // The second image waits up to 20 x 100 ms, about two seconds, which gives the
                // first image a head start. It returns null at once if cancelled during that wait.
                for (int i = 0; i < 20; i++)
                {
                    if (this.cancelTokenSource.Token.IsCancellationRequested)
                    {
                        return null;
                    }
                    Thread.Sleep(100);
                }

                return this.GetFace(img2);
            });
        }

        private byte[] GetTaskResult()
        {
            // This is called after WaitAny, so when t1 is not complete t2 is, and reading
            // t2.Result does not block.
            if (this.t1.IsCompleted)
            {
                if (this.t1.Result != null)
                {
                    return this.t1.Result;
                }
                this.t2.Wait();
                return this.t2.Result;
            }
            else
            {
                if (this.t2.Result != null)
                {
                    return this.t2.Result;
                }
                this.t1.Wait();
                return this.t1.Result;
            }
        }

        /// <summary>
        /// Every exception is turned into null, so callers cannot tell a failed decode from a
        /// cancelled or faceless image.
        /// </summary>
        private byte[] GetFace(byte[] data)
        {
            try
            {
                using (var ms = new System.IO.MemoryStream(data))
                {
                    using (var bmp = new Bitmap(ms))
                    {
                        using (var result = this.GetFaceInner(bmp))
                        {
                            if (result == null)
                            {
                                return null;
                            }
                            return result.ToArray();
                        }
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (AggregateException) { }
            catch (Exception) {}
            return null;
        }

        private Bitmap GetFaceInner(Bitmap bmp)
        {
            CancellationToken cancellationToken = this.cancelTokenSource.Token;

            using (var filtrator = new Filtrator(cancellationToken))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                filtrator.OrientationSuccess = Orientator.Orientate(bmp);
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
                // The crop is taken from a clone made after orientation, and that clone is rotated
                // by the angle the filtrator reports.
                using (var result = (Bitmap)bmp.Clone())
                {
                    if (filtrator.DetectFace(bmp))
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }
                        result.Rotate(filtrator.Angle);
                        // Cancellation and Result.IsSuccess are both checked again before
                        // cropping; otherwise the method falls through to null.
                        if (!cancellationToken.IsCancellationRequested && filtrator.Result.IsSuccess)
                            return result.CropImage(filtrator.Result);
                    }
                }
            }
            return null;
        }
    }
}

/*
 * Reads one or two images from standard input, sized by the command-line arguments, and finds a
 * face in them through ImageHandler. It then passes the resulting bytes to Sender, unless the
 * watched external process has exited in the meantime.
 */
using System;
using System.IO;
using System.Threading;
using FaceDetector.ImageProcessing;

namespace FaceDetector
{
    class Program
    {
        /// <summary>
        /// Set from the process-exit callback, which can run on another thread.
        /// </summary>
        private static bool Exit; 

        //first param - flag of argument, second param - first img size, third param - second img size
        static void Main(string[] args)
        {
            try
            {
                if (args.Length < 2)
                {
                    Console.Error.WriteLine("Args are not valid");
                    return;
                }

                var tupleArgs = ParseArgs(args);

                var flag = tupleArgs.Item1;
                var size1 = tupleArgs.Item2;
                var size2 = tupleArgs.Item3;

                byte[] img1 = null;
                byte[] img2 = null;

                using (var reader = new BinaryReader(Console.OpenStandardInput()))
                {
                    // ReadBytes returns fewer bytes if input ends early. The second image is read
                    // only for flag 2, directly after the first.
                    img1 = reader.ReadBytes(size1);
                    if (flag == 2)
                    {
                        img2 = reader.ReadBytes(size2);
                    }
                }

                CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

                // The exit callback also cancels the token shared with ImageHandler, which stops
                // work in progress.
                MainProcess.OnExit(() => { Exit = true; cancelTokenSource?.Cancel(); });

                var imgHandler = new ImageHandler(cancelTokenSource);

                var result = imgHandler.GetFace(img1, img2);

                // Once the watched process has exited, no result is sent.
                if (Exit)
                {
                    return;
                }

                using (var sender = new Sender())
                {
                    sender.Init();
                    sender.SendFace(result);
                }

                cancelTokenSource.Dispose();
                cancelTokenSource = null;
            }
            catch (Exception ex)
            {
                // Newlines in the stack trace become dashes so each error stays on one line of
                // standard error.
                Console.Error.WriteLine(ex.Message + "|" + ex.StackTrace.Replace('\n', '-'));
            }
        }

        static Tuple<int, int, int> ParseArgs(string[] args)
        {
            int flag;
            int size1 = 0, size2 = 0;
            // If the flag is not a number, all three values stay 0, so no second image is read.
            // Sizes that cannot be parsed also become 0.
            if (int.TryParse(args[0], out flag))
            {
                int.TryParse(args[1], out size1);
                if (flag == 2)
                {
                    int.TryParse(args[2], out size2);
                }
            }
            return new Tuple<int, int, int>(flag, size1, size2);
        }
    }
}

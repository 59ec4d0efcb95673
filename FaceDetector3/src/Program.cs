/*
 * Reads image sizes and a score threshold from the command line and the image bytes from standard
 * input. It then finds and crops the best face and sends the result over a named pipe. If the
 * watched process exits while detection runs, the Exit flag stops the send.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace FaceDetector
{
    class Program
    {
        static bool Exit;

        static void Main(string[] args)
        {
            try
            {

                // The expected argument order is image count, first length, second length, score.
                // All four must be present even when only one image is sent.
                if (args.Length < 4)
                {
                    Console.Error.WriteLine("Args are not valid");
                    return;
                }

                float score = Convert.ToSingle(args[3]);
                var parsedArgs = ParseArgs(args);
                int count = parsedArgs.Item1;
                int length1 = parsedArgs.Item2;
                int length2 = parsedArgs.Item3;

                byte[] img1 = null;
                byte[] img2 = null;

                using (BinaryReader b = new BinaryReader(Console.OpenStandardInput()))
                {
                    // Images arrive back to back on standard input: with count 2 and lengths 1000
                    // and 2000, the first 1000 bytes become img1 and the next 2000 become img2.
                    img1 = b.ReadBytes(length1);
                    if (count == 2)
                    {
                        img2 = b.ReadBytes(length2);
                    }
                }

                CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

                MainProcess.OnExit(() =>
                {
                    Exit = true;
                    cancelTokenSource?.Cancel();
                });

                var handler = new ImageHandler(cancelTokenSource, score);

                var data = handler.GetFace(img1, img2);

                if (Exit)
                    return;

                using (var sender = new Sender())
                {
                    sender.Init();
                    sender.SendFace(data);
                }

                cancelTokenSource.Dispose();
                cancelTokenSource = null;
            }
            catch (Exception ex)
            {
                // Newlines in the stack trace are replaced so the whole error stays on one line of
                // standard error.
                Console.Error.WriteLine($"{ex.Message}|{ex.StackTrace.Replace('\n', '-')}");
            }
        }

        private static Tuple<int, int, int> ParseArgs(string[] args)
        {
            int count;
            int length1 = 0;
            int length2 = 0;
            // If the count does not parse, it is 0 and both lengths stay 0, so only an empty img1
            // is read.
            if (int.TryParse(args[0], out count))
            {
                int.TryParse(args[1], out length1);
                if (count == 2)
                    int.TryParse(args[2], out length2);
            }
            return new Tuple<int, int, int>(count, length1, length2);
        }
    }
}

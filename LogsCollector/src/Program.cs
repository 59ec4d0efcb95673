/*
 * Entry point taking exactly three arguments: the output path, which gets .zip appended if it
 * lacks it (out becomes out.zip), the base directory and comma-separated names; it returns
 * CreateSample's result, or 1 on a wrong argument count.
 */
using System;

namespace DalviVia.LogsCollector
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
                return 1; //wrong arguments 
            string out_path = args[0];
            if (! out_path.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase))
                out_path += ".zip";

            string base_dir = args[1];
            string[] names = args[2].Split(',');
            return new Compressor().CreateSample(out_path, base_dir, names);
        }
    }
}

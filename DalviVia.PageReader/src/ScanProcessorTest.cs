/*
 * Declares an empty class with only a parameterless constructor.
 */
using Cntrl = DalviVia.Readers.Core;

namespace DalviVia.PageReader
{
    public class ScanProcessorTest
    {
        public ScanProcessorTest()
        {
        }
    }
}

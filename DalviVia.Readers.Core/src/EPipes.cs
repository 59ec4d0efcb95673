/*
 * Names for the named pipes: a command pipe and a data pipe each for the reader and for the demo
 * reader.
 */
namespace DalviVia.Readers.Core {
    public static class EPipes {
        public const string ReaderCommand = "SolvaRio.Reader.Command";
        public const string ReaderData = "SolvaRio.Reader.Data";
        public const string DemoReaderCommand = "SolvaRio.DemoReader.Command";
        public const string DemoReaderData = "SolvaRio.DemoReader.Data";
    }
}

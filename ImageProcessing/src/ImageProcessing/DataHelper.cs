/*
 * Holds an input path, an output path and a flag for deleting the source image, all set through
 * the constructor.
 */
namespace ImageProcessing
{
    class DataHelper
    {
        public string pathIN;
        public string pathOUT;
        public bool _IsDeleteSourceImage;

        public DataHelper(string _in,string _out,bool isDeleteSourcePhote)
        {
            pathIN = _in;
            pathOUT = _out;
            _IsDeleteSourceImage = isDeleteSourcePhote;
        }
    }
}

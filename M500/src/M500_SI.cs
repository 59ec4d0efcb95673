using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace M500
{
    public class M500_SI
    {
        public SI_RES Res;

		//
		// Summary:
		//     Save SI(sensor image) to file
		//
		// Parameters:
		//   strFileName:
		//     File name to save
		public void Save(string strFileName)
        {
            // Arrays are written in this order and Restore reads them in the same order, so both
            // methods must change together.
            Stream strm = File.Open(strFileName, FileMode.Create);
            BinaryFormatter fmt = new BinaryFormatter();

            fmt.Serialize(strm, Ary50L);//3 bytes for color
            fmt.Serialize(strm, AryCCD);//2 bytes for line sensor
            fmt.Serialize(strm, AryPad);//2 bytes for line sensor
            strm.Close();

        }

        //
        // Summary:
        //     Restore SI(sensor image) from file
        //
        // Parameters:
        //   strFileName:
        //     File name to restore
        public void Restore(string strFileName)
        {
            // Only Ary50L and AryCCD are read back, so AryPad keeps its current contents; array
            // sizes come from the file.
            Stream strm = File.Open(strFileName, FileMode.Open);
            BinaryFormatter fmt = new BinaryFormatter();
            // Any type other than a byte array in the file ends in SerializationException.
            fmt.Binder = new ByteArrayOnlyBinder();

            Ary50L = (byte[,,])fmt.Deserialize(strm);
            AryCCD = (byte[,])fmt.Deserialize(strm);
            strm.Close();

        }
        /// <summary>
		///      SI file structure:
		///</summary>
		public byte[,,] Ary50L = new byte[3, 50, 8160];//3bytes for TOD colors
        public byte[,] AryCCD = new byte[6, 2700];
        public byte[] AryPad = new byte[1024];
        public M500_SI()
        {
        }
    }

    //only byte arrays may be read back from an SI file
    internal sealed class ByteArrayOnlyBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unresolvable name yields null and also reaches the throw.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == typeof(byte[,,]) || type == typeof(byte[,]) || type == typeof(byte[]))
                return type;
            throw new SerializationException("Unexpected type in SI file: " + typeName);
        }
    }
}

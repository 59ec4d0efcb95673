namespace SELVARIA.Shared
{
    /// <summary>
    /// A serial port found on the machine. Sibling is the device path of the E-Seek M280 behind the
    /// port, where there is one; None stands for "no port".
    /// </summary>
    public class SerialPortInfo
    {
        public static readonly SerialPortInfo None = new SerialPortInfo(string.Empty, "None");

        public SerialPortInfo(string name, string description, string sibling = "")
        {
            Name = name;
            Description = description;
            Sibling = sibling;
        }

        public string Name { get; }
        public string Description { get; }
        public string Sibling { get; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return Description;
            }

            return string.IsNullOrEmpty(Description) ? Name : Name + " (" + Description + ")";
        }
    }
}

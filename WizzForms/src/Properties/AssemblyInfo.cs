using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The product name is shown by the trial message (System.Windows.Forms.Application.ProductName);
// the version is logged at start.
[assembly: AssemblyTitle("WizzForms")]
[assembly: AssemblyDescription("WizzForms: reads ID documents and types their fields into other programs")]
[assembly: AssemblyCompany("Nautilus")]
[assembly: AssemblyProduct("WizzForms")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("WizzForms.Tests")]

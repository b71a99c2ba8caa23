using System.Reflection;

[assembly: AssemblyTitle("AFVWindowsService")]
[assembly: AssemblyProduct("AFV Connector")]
[assembly: AssemblyVersion("31.14.11.0")]
[assembly: AssemblyFileVersion("31.14.11.0")]

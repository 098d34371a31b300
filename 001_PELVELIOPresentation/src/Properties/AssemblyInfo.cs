using System.Reflection;
using System.Windows;

[assembly: AssemblyTitle("PELVELIO")]
// The release date, which the About page shows.
[assembly: AssemblyDescription("2026-12-18")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

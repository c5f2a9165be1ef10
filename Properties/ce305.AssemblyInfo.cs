using System.Reflection;
using System.Runtime.CompilerServices;
using System;
using System.Runtime.Versioning;

[assembly: AssemblyTitleAttribute("ce305")]
[assembly: AssemblyVersionAttribute("0.0.0.0")]
[assembly: TargetFrameworkAttribute(".NETFramework,Version=v4.0", FrameworkDisplayName = ".NET Framework 4")]

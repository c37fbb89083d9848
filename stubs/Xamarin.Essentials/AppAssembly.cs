// Part of the Xamarin.Essentials stand-in: finds the app's own assembly (TorneVex.MobileApp), which on a
// phone is the installed app whose version and data folders Essentials reports.
using System;
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    static class AppAssembly
    {
        const string AppAssemblyName = "TorneVex.MobileApp";

        public static Assembly Get() =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == AppAssemblyName)
            ?? Assembly.GetEntryAssembly();
    }
}

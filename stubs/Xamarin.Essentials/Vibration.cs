// Stand-in for Xamarin.Essentials' Vibration (the package's portable build throws off a device): the phone
// stand-in has no motor, so the vibration is printed on the console.
using System;

namespace Xamarin.Essentials
{
    public static class Vibration
    {
        public static void Vibrate(double duration) => Console.WriteLine($"[Vibrate] {duration} ms");
    }
}

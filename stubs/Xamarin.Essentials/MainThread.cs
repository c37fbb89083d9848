// Stand-in for Xamarin.Essentials' MainThread (the package's portable build throws off a device): hands the
// action to Xamarin.Forms' main-thread queue, which the phone stand-in runs.
using System;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
    }
}

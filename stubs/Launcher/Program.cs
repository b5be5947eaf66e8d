// The phone's part: puts the given SIM numbers in the phone, starts the licence sheet stand-in, points the
// app at it (preference urlSheet), launches MainActivity as the home screen does, then waits for the app's
// process to be killed.
using System;
using Android.App;
using Android.Content;
using Android.Telephony;
using RalriTix.Droid;
using Stubs;

namespace Launcher
{
    public static class Program
    {
        public static LicenceSheet Launch(params string[] simNumbers)
        {
            var subscriptions = (SubscriptionManager)Application.Context.GetSystemService(Context.TelephonySubscriptionService);
            foreach (var number in simNumbers)
                subscriptions.ActiveSubscriptionInfoList.Add(new SubscriptionInfo(number));
            var sheet = new LicenceSheet();
            Xamarin.Essentials.Preferences.Set("urlSheet", sheet.Url);
            var home = new Context();
            home.StartActivity(new Intent(home, typeof(MainActivity)));
            return sheet;
        }

        public static void Main(string[] args)
        {
            Launch(args);
            Android.OS.Process.Killed.Wait();
            Console.WriteLine($"Process {Android.OS.Process.KilledPid} killed by the app.");
            Environment.Exit(0);
        }
    }
}

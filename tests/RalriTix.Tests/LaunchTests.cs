using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using RalriTix.Droid;
using Xamarin.Essentials;
using Xunit;
using Process = Android.OS.Process;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class LaunchTests
    {
        readonly LaunchedApp app;

        public LaunchTests(LaunchedApp app) => this.app = app;

        [Fact]
        public void LaunchKeepsTheScreenOnAndAsksForPermissions()
        {
            var activity = Assert.IsType<MainActivity>(Xamarin.Forms.Forms.Context);
            Assert.True(activity.Window.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            Assert.Equal(Permission.Granted, activity.CheckSelfPermission("android.permission.CALL_PHONE"));
            // Launch requested permissions while UserAllows was true, so CALL_PHONE is granted and
            // the grant toast was shown last.
            Assert.Equal("Các quyền đặc biệt đã được cấp", Toast.LastShown);

            Activity.UserAllows = false;
            activity.RequestPermissions(new[] { "android.permission.CALL_PHONE" }, 0);
            Assert.Equal("Các quyền đặc biệt bị từ chối", Toast.LastShown);
            // After one denial ShouldShowRequestPermissionRationale is true; the test expects no
            // toast for this second refusal.
            Toast.LastShown = null;
            activity.RequestPermissions(new[] { "android.permission.CALL_PHONE" }, 1);
            Assert.Null(Toast.LastShown);
            // UserAllows is static and shared across the collection, so it must go back to true.
            Activity.UserAllows = true;
        }

        [Fact]
        public void LicenceCheckKillsTheProcessWhenTheSheetLacksItsKey()
        {
            // The licence check runs after launch; this waits up to 10 seconds for it.
            Assert.True(Process.Killed.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(Process.MyPid(), Process.KilledPid);
            // The key written to the sheet is MD5Key, a dash, then the stored RandomString.
            Assert.Equal(new myLocationService().MD5Key() + "-" + Preferences.Get("RandomString", ""), app.Sheet.LastKey);
        }
    }
}

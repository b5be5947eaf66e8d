using Plugin.Messaging;
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.InputMethodServices;
using Android.OS;
using Android.Runtime;
using Android.Telecom;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using RalriTix.Droid;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace RalriTix.Droid
{
    /// <summary>
    /// These configuration changes keep the activity alive on rotation and screen-size changes, so
    /// the Forms app loaded in OnCreate is not rebuilt.
    /// </summary>
    [Activity(Label = "TAT Telesale", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        const int RequestPermissionsId = 0;
        [Obsolete]
        readonly string[] SpecialPermissions =
                    {

                        "android.permission.ACCESS_NETWORK_STATE",
                       "android.permission.CALL_PHONE",
            "android.permission.CALL_PRIVILEGED",
            "android.permission.MODIFY_PHONE_STATE",
            "android.permission.PROCESS_OUTGOING_CALLS",
            "android.permission.READ_PHONE_STATE",
           "android.permission.READ_PHONE_NUMBERS",
            "android.permission.ACCESS_WIFI_STATE",
               "android.permission.INTERNET",
               "android.permission.WAKE_LOCK",
                       "android.permission.READ_EXTERNAL_STORAGE",
                      "android.permission.WRITE_EXTERNAL_STORAGE",
           "android.permission.ANSWER_PHONE_CALLS",
                   "android.permission.GET_TASKS",
                   "android.permission.REORDER_TASKS",
             "android.permission.MODIFY_AUDIO_SETTINGS",
                    };

        /// <summary>
        /// This is async void because it overrides OnCreate. The permission request starts only
        /// after the Forms app is loaded, and exceptions from it reach no caller.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
            // The screen stays on while this activity is in front.
            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
            await TryToGetPermissions();
        }

        [Obsolete]
        async Task TryToGetPermissions()
        {

            // Runtime permission requests exist only from API 23. Below that nothing is asked
            // here.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                await GetPermissionsAsync();
                return;
            }
        }
        [Obsolete]
        async Task GetPermissionsAsync()
        {

            // Fine location being granted is the only check here. When it holds,
            // SpecialPermissions is not requested at all.
            if (CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
            {
                Toast.MakeText(this, "Special permissions granted", ToastLength.Short).Show();
                return;
            }

            // This is true only after an earlier denial. Then nothing is requested until the
            // positive button is tapped, and Cancel leaves the permissions unrequested.
            if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation))
            {
                var alert = new AlertDialog.Builder(this);
                alert.SetTitle("Quyền cần thiết");
                alert.SetMessage("Ứng dụng cần có quyền đặc biệt để tiếp tục");
                alert.SetPositiveButton("Yêu cầu quyền", (senderAlert, args) =>
                {
                    RequestPermissions(SpecialPermissions, RequestPermissionsId);
                });

                alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                {
                    Toast.MakeText(this, "Cancelled!", ToastLength.Short).Show();
                });

                Dialog dialog = alert.Create();
                dialog.Show();
                return;
            }

            RequestPermissions(SpecialPermissions, RequestPermissionsId);

        }

        /// <summary>
        /// Only the first result decides the toast, which is the first entry of SpecialPermissions.
        /// The other grants are not looked at.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            switch (requestCode)
            {
                case RequestPermissionsId:
                    {
                        // An empty array means the request was interrupted, and it is treated as a
                        // denial.
                        if (grantResults != null && grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                        {
                            //Permission granted
                            Toast.MakeText(this, "Các quyền đặc biệt đã được cấp", ToastLength.Short).Show();
                        }
                        else
                        {
                            //Permission Denied
                            Toast.MakeText(this, "Các quyền đặc biệt bị từ chối", ToastLength.Short).Show();
                        }
                    }
                    break;
            }
        }
    }
}

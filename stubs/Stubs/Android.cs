// Stand-in for Mono.Android (Android.*, Java.Lang, Java.Net): no Android device runs here, so this plays
// the phone's part for the types and members the app calls: its activities, services, permissions,
// telephony, audio and screen, kept as the phone's state in this process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Telecom;
using Android.Telephony;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
    public class Bundle { }

    public interface IBinder { }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at 30 here; on a real phone it is the device's API level.
            /// </summary>
            public static int SdkInt = 30;
        }
    }

    public static class Process
    {
        // Records the pid as killed and signals it; the launcher ends the program on that signal.
        public static int? KilledPid;
        public static readonly ManualResetEventSlim Killed = new ManualResetEventSlim();

        public static int MyPid() => Environment.ProcessId;

        /// <summary>
        /// Only records the pid and signals the launcher; the real call ends the process, so code
        /// after it keeps running here.
        /// </summary>
        public static void KillProcess(int pid)
        {
            KilledPid = pid;
            Killed.Set();
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { ReorderToFront = 0x20000, NewTask = 0x10000000 }

    public class ComponentName
    {
        public string PackageName { get; }

        public ComponentName(string packageName) => PackageName = packageName;
    }

    public class Intent
    {
        public const string ActionCall = "android.intent.action.CALL";
        public Type Component;
        public string Action;
        public Android.Net.Uri Data;
        public ActivityFlags Flags;
        public readonly Dictionary<string, int> Extras = new Dictionary<string, int>();
        public readonly List<string> Categories = new List<string>();

        public Intent(Context context, Type type) => Component = type;
        public Intent(Context context, Java.Lang.Class cls) : this(context, cls.Type) { }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent PutExtra(string name, int value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }
    }

    public class Context
    {
        public const string TelephonyService = "phone", TelephonySubscriptionService = "telephony_subscription_service", AudioService = "audio", TelecomService = "telecom", ActivityService = "activity";

        // The phone: one system service of each kind, the app's activities and services, the foreground task.
        static readonly Dictionary<string, object> systemServices = new Dictionary<string, object>
        {
            [TelephonyService] = new TelephonyManager(),
            [TelephonySubscriptionService] = new SubscriptionManager(),
            [AudioService] = new AudioManager(),
            [TelecomService] = new TelecomManager(),
            [ActivityService] = new ActivityManager(),
        };
        static readonly Dictionary<Type, object> components = new Dictionary<Type, object>();
        static readonly Lazy<string> appPackage = new Lazy<string>(() =>
            (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root.Attribute("package"));
        internal static string ForegroundPackage;
        static int startIds;

        public object GetSystemService(string name) => systemServices[name];

        public void StartActivity(Intent intent)
        {
            // Dials with no CALL_PHONE check; on Android, ACTION_CALL without that permission
            // throws a SecurityException.
            if (intent.Action == Intent.ActionCall)
            {
                ForegroundPackage = "com.android.dialer";
                ((TelephonyManager)systemServices[TelephonyService]).CallState = CallState.Offhook;
                Console.WriteLine($"Dialler: calling {intent.Data.SchemeSpecificPart} on SIM slot {intent.Extras.GetValueOrDefault("com.android.phone.extra.slot", 0)}");
                return;
            }
            ForegroundPackage = appPackage.Value;
            if (components.ContainsKey(intent.Component))
                return;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            components[intent.Component] = activity;
            // Runs OnCreate and OnStart synchronously inside StartActivity; on Android the
            // activity starts later, on the main thread.
            activity.OnCreate(null);
            activity.OnStart();
        }

        public void StartService(Intent intent)
        {
            if (!components.TryGetValue(intent.Component, out var service))
                components[intent.Component] = service = Activator.CreateInstance(intent.Component);
            ((Service)service).OnStartCommand(intent, 0, ++startIds);
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        public string SchemeSpecificPart { get; private set; }

        public static Uri Parse(string uriString) => new Uri { SchemeSpecificPart = uriString.Substring(uriString.IndexOf(':') + 1) };
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80 }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast
    {
        public static string LastShown;
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show()
        {
            LastShown = text;
            Console.WriteLine("Toast: " + text);
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label, Icon, Theme;
        public bool MainLauncher;
        public ConfigChanges ConfigurationChanges;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        // The phone's permission table, and what its user answers to a request (a test may make the user deny).
        static readonly Dictionary<string, Permission> permissions = new Dictionary<string, Permission>();
        static readonly HashSet<string> deniedBefore = new HashSet<string>();
        public static bool UserAllows = true;

        public Window Window { get; } = new Window();
        public Java.Lang.Class Class => new Java.Lang.Class(GetType());

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public Permission CheckSelfPermission(string permission) => permissions.GetValueOrDefault(permission, Permission.Denied);

        public bool ShouldShowRequestPermissionRationale(string permission) => deniedBefore.Contains(permission);

        /// <summary>
        /// Answers at once, inside this call, with no system dialog; on Android the result arrives
        /// later, asynchronously.
        /// </summary>
        public void RequestPermissions(string[] requested, int requestCode)
        {
            var results = new Permission[requested.Length];
            for (int i = 0; i < requested.Length; i++)
            {
                permissions[requested[i]] = results[i] = UserAllows ? Permission.Granted : Permission.Denied;
                if (!UserAllows)
                    deniedBefore.Add(requested[i]);
            }
            OnRequestPermissionsResult(requestCode, requested, results);
        }
    }

    public enum StartCommandFlags { }

    public enum StartCommandResult { StickyCompatibility = 0 }

    public abstract class Service : Context
    {
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.StickyCompatibility;
        public abstract IBinder OnBind(Intent intent);
    }

    public class Dialog
    {
        internal string Title, Message;
        internal EventHandler Positive, Negative;

        // The phone's user taps the positive button, or the negative one when a test makes the user deny.
        public void Show()
        {
            Console.WriteLine($"Dialog: {Title}: {Message}");
            (Activity.UserAllows ? Positive : Negative)?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AlertDialog : Dialog
    {
        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public void SetTitle(string title) => dialog.Title = title;
            public void SetMessage(string message) => dialog.Message = message;
            public void SetPositiveButton(string text, EventHandler handler) => dialog.Positive = handler;
            public void SetNegativeButton(string text, EventHandler handler) => dialog.Negative = handler;
            public AlertDialog Create() => dialog;
        }
    }

    public class ActivityManager
    {
        public class RunningTaskInfo
        {
            public ComponentName BaseActivity;
        }

        public IList<RunningTaskInfo> GetRunningTasks(int maxNum) =>
            new List<RunningTaskInfo> { new RunningTaskInfo { BaseActivity = new ComponentName(Context.ForegroundPackage) } };
    }
}

namespace Android.Telephony
{
    public enum CallState { Idle, Ringing, Offhook }

    public class SubscriptionInfo
    {
        public string Number { get; }

        public SubscriptionInfo(string number) => Number = number;
    }

    public class SubscriptionManager
    {
        public IList<SubscriptionInfo> ActiveSubscriptionInfoList { get; } = new List<SubscriptionInfo>();
    }

    public class TelephonyManager
    {
        static readonly Random random = new Random();
        public CallState CallState { get; internal set; }
        /// <summary>
        /// Random and new on each run here, unlike a real phone's fixed IMEI.
        /// </summary>
        public string Imei { get; } = random.NextInt64(100000000000000, 999999999999999).ToString();
        public string DeviceId => Imei;

        public string Line1Number
        {
            get
            {
                var sims = ((SubscriptionManager)Application.Context.GetSystemService(Context.TelephonySubscriptionService)).ActiveSubscriptionInfoList;
                return sims.Count > 0 ? sims[0].Number : null;
            }
        }
    }
}

namespace Android.Telecom
{
    public class TelecomManager
    {
        public bool EndCall()
        {
            var telephony = (TelephonyManager)Application.Context.GetSystemService(Context.TelephonyService);
            bool wasInCall = telephony.CallState != CallState.Idle;
            telephony.CallState = CallState.Idle;
            return wasInCall;
        }
    }
}

namespace Android.Media
{
    public enum Mode { Normal = 0, InCall = 2 }

    public class AudioManager
    {
        public Mode Mode { get; set; }
        public bool SpeakerphoneOn { get; set; }
        public bool WiredHeadsetOn { get; }
    }
}

namespace Android.InputMethodServices
{
    public class InputMethodService { }
}

namespace Android.Webkit
{
    public class WebView { }
}

namespace Android.Util
{
    public static class Log { }
}

namespace Java.Lang
{
    public class Class
    {
        public Type Type { get; }

        public Class(Type type) => Type = type;
    }
}

namespace Java.Net
{
    public class InetAddress { }
}

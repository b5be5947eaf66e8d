// Stand-in for Xam.Plugins.Messaging (not served here): the phone dialler, through the Android stand-in.
using Android.App;
using Android.Content;
using Android.Telephony;

namespace Plugin.Messaging
{
    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number);
    }

    public class PhoneCallTask : IPhoneCallTask
    {
        public bool CanMakePhoneCall =>
            ((SubscriptionManager)Application.Context.GetSystemService(Context.TelephonySubscriptionService)).ActiveSubscriptionInfoList.Count > 0;

        public void MakePhoneCall(string number) =>
            Application.Context.StartActivity(new Intent(Intent.ActionCall, Android.Net.Uri.Parse("tel:" + number)).SetFlags(ActivityFlags.NewTask));
    }

    public class Messaging
    {
        public IPhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
    }

    public static class CrossMessaging
    {
        public static Messaging Current { get; } = new Messaging();
    }
}

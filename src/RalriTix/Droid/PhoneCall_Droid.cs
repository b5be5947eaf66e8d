using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Telecom;
using Android.Telephony;
using Android.Webkit;
using Java.Net;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace RalriTix.Droid
{
    public class PhoneCall_Droid : IPhoneCall
    {
        [Obsolete]
        public List<string> GetPhoneNumbers2()
        {
            List<string> PhoneNumbers = new List<string>();
            try
            {
                SubscriptionManager subscriptionManager = (SubscriptionManager)Android.App.Application.Context.GetSystemService(Context.TelephonySubscriptionService);
                IList<SubscriptionInfo> subscriptionInfoList = subscriptionManager.ActiveSubscriptionInfoList;
                foreach (var sim in subscriptionInfoList)
                {
                    string Number = sim.Number;
                    if (!string.IsNullOrEmpty(Number))
                    {
                        PhoneNumbers.Add(Number);
                    }
                }

                return PhoneNumbers;
            }
            catch (Exception ex)
            {
                return PhoneNumbers;
            }
        }

        /// <summary>
        /// This counts active subscriptions. Any failure, such as a missing phone-state permission,
        /// gives 0.
        /// </summary>
        public int GetPhoneCount()
        {
            try
            {
                SubscriptionManager subscriptionManager = (SubscriptionManager)Android.App.Application.Context.GetSystemService(Context.TelephonySubscriptionService);
                IList<SubscriptionInfo> subscriptionInfoList = subscriptionManager.ActiveSubscriptionInfoList;

                return subscriptionInfoList.Count;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        public void makeCall(string phoneNumber, string selectSim)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(String.Format("tel:{0}", phoneNumber));
            Intent intent = new Intent(Intent.ActionCall, uri);

            // Slots are zero-based in the extra. Any other selectSim value adds no slot extra.
            if (selectSim == "1")
            {
                intent.PutExtra("com.android.phone.extra.slot", 0);
            }
            else if (selectSim == "2")
            {
                intent.PutExtra("com.android.phone.extra.slot", 1);
            }

            // NewTask is required because the call is started from the application context, not
            // from an activity.
            intent.SetFlags(ActivityFlags.NewTask);

            Android.App.Application.Context.StartActivity(intent);
        }

        public void makeCall2(string phoneNumber, string selectSim)
        {

            IPhoneCallTask phoneDialer = Plugin.Messaging.CrossMessaging.Current.PhoneDialer;
            if (phoneDialer.CanMakePhoneCall)
                phoneDialer.MakePhoneCall(phoneNumber);
        }

        public void SetSpeakerphoneOn()
        {
            AudioManager audioManager = (AudioManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.AudioService);

            Console.WriteLine("WiredHeadsetOn : " + audioManager.WiredHeadsetOn.ToString());
            // The audio mode is set to in-call before the speaker is switched on. The headset
            // state is only logged.
            audioManager.Mode = Mode.InCall;
            audioManager.SpeakerphoneOn = true;

        }

        [Obsolete]
        public string CanMakePhoneCall()
        {
            // Only the top task is read. "Busy" is returned whenever the top task's base activity
            // belongs to another package.
            var activityManager = (ActivityManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.ActivityService);
            var tasks = activityManager.GetRunningTasks(1);
            var taskInfo = tasks.Count > 0 ? tasks[0] : null;

            if (taskInfo != null && taskInfo.BaseActivity.PackageName == "com.vellevio.ralritix")
            {

                TelephonyManager tm = ((TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService));
                // The result is the CallState enum name, such as Idle, Ringing or Offhook.
                return tm.CallState.ToString();
            }
            else
            {
                return "Busy";
            }
        }


        [Obsolete]
        public void endCall()
        {

            // Forms.Context must be the MainActivity, or this cast throws. The app is brought to
            // the front before hanging up.
            Intent i = new Intent(Xamarin.Forms.Forms.Context, ((MainActivity)Xamarin.Forms.Forms.Context).Class);
            i.SetFlags(ActivityFlags.ReorderToFront);
            i.SetAction("ACTION_MAIN");
            i.AddCategory("CATEGORY_LAUNCHER");
            Xamarin.Forms.Forms.Context.StartActivity(i);

            // TelecomManager.EndCall needs API 28 and the answer-calls permission. Any failure is
            // swallowed, so the earlier bring-to-front still takes effect.
            try
            {
                TelecomManager telecomMgr = (TelecomManager)Android.App.Application.Context.GetSystemService(Context.TelecomService);
                telecomMgr.EndCall();
            }
            catch
            {
            }

        }

        public string GetPhoneNumber()
        {
            TelephonyManager tMgr = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            return tMgr.Line1Number;
        }

        public string GetPhoneIMEI()
        {
            TelephonyManager tMgr = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            return tMgr.Imei;
        }

        [Obsolete]
        public string GetPhoneUUID()
        {
            TelephonyManager tMgr = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            return tMgr.DeviceId;
        }
    }
}

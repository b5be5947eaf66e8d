using System.Linq;
using Android.App;
using Android.Content;
using Android.Telephony;
using RalriTix.Droid;
using Xamarin.Essentials;
using Xunit;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class PhoneTests
    {
        public PhoneTests(LaunchedApp app) { }

        [Fact]
        public void PhoneQueriesReadTheSimsAndMakeCall2Dials()
        {
            var phone = new PhoneCall_Droid();
            Assert.Equal(2, phone.GetPhoneCount());
            Assert.Equal(new[] { "0911111111" }, phone.GetPhoneNumbers2());
            Assert.Equal("0911111111", phone.GetPhoneNumber());
            Assert.Matches("^[0-9]{15}$", phone.GetPhoneIMEI());
            Assert.Equal(phone.GetPhoneIMEI(), phone.GetPhoneUUID());

            phone.makeCall2("0933333333", "1");
            var telephony = (TelephonyManager)Application.Context.GetSystemService(Context.TelephonyService);
            Assert.Equal(CallState.Offhook, telephony.CallState);
            phone.endCall();
            // CanMakePhoneCall reports the call state as text, so after endCall it reads Idle.
            Assert.Equal("Idle", phone.CanMakePhoneCall());
        }

        [Fact]
        public void HashesMatchKnownDigestsAndMD5KeyGroupsTheDoubleHash()
        {
            var service = new myLocationService();
            // Known digests of "abc"; GetMD5Hash gives lowercase hex and GetSHA256Hash gives
            // uppercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", service.GetMD5Hash("abc"));
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", service.GetSHA256Hash("abc"));
            // MD5Key is the uppercase double MD5 of RandomString cut into eight groups of four.
            // The 32 hex digits give 8 groups joined by 7 dashes, 39 characters in all.
            var hash = service.GetMD5Hash(service.GetMD5Hash(Preferences.Get("RandomString", ""))).ToUpper();
            Assert.Equal(string.Join("-", Enumerable.Range(0, 8).Select(i => hash.Substring(i * 4, 4))), service.MD5Key());
        }
    }
}

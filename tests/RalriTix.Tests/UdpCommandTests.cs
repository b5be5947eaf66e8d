using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Android.App;
using Android.Content;
using Android.Media;
using Xamarin.Essentials;
using Xunit;

namespace RalriTix.Tests
{
    [Collection("app")]
    public class UdpCommandTests : IDisposable
    {
        /// <summary>
        /// The app listens on 65432 and replies to 65433 on loopback. Both ports are fixed, so only
        /// one instance of this class can bind at a time.
        /// </summary>
        readonly UdpClient replies = new UdpClient(new IPEndPoint(IPAddress.Loopback, 65433));
        readonly UdpClient sender = new UdpClient();
        readonly TextWriter console = Console.Out;
        readonly StringWriter screen = new StringWriter();
        readonly string key;

        public UdpCommandTests(LaunchedApp app)
        {
            // Five seconds, so a missing reply fails the test instead of hanging it.
            replies.Client.ReceiveTimeout = 5000;
            Console.SetOut(screen);
            // GetKey needs the phone's user to allow it; every later command must start with this
            // key.
            key = Ask("GetKey|GetKey");
        }

        void Send(string text) => sender.Send(Encoding.ASCII.GetBytes(text), text.Length, "127.0.0.1", 65432);

        string Ask(string text)
        {
            Send(text);
            var from = new IPEndPoint(IPAddress.Any, 0);
            return Encoding.ASCII.GetString(replies.Receive(ref from));
        }

        public void Dispose()
        {
            Console.SetOut(console);
            replies.Dispose();
            sender.Dispose();
        }

        [Fact]
        public void PcDialsOnTheSecondSimTurnsTheSpeakerOnAndEndsTheCall()
        {
            Xamarin.Forms.DependencyService.Get<IStartService>().StartForegroundServiceCompat(); // the app started again
            Assert.Matches("^[A-Z0-9]{10}$", key);
            Assert.Equal(key, Ask("GetKey|GetKey"));
            Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(Ask(key + "|GetIP")).AddressFamily);
            Assert.Equal("Idle", Ask(key + "|Status"));

            Send(key + "|0912345678|2");
            Assert.Equal("Busy", Ask(key + "|Status"));
            // The SIM number in a command counts from 1 and the dialler slot from 0, so SIM 2
            // dials on slot 1.
            Assert.Contains("calling 0912345678 on SIM slot 1", screen.ToString());
            Assert.Equal("0912345678", Preferences.Get("PhoneNumb", ""));

            Send(key + "|SpeakerphoneOn");
            Send(key + "|EndCall");
            Assert.Equal("Idle", Ask(key + "|Status"));
            var audio = (AudioManager)Application.Context.GetSystemService(Context.AudioService);
            Assert.Equal(Mode.InCall, audio.Mode);
            Assert.True(audio.SpeakerphoneOn);
        }

        [Fact]
        public void SimOneIsSlotZeroAndMalformedLinesDoNothing()
        {
            Send(key + "|0987654321|1");
            Assert.Equal("Busy", Ask(key + "|Status"));
            Assert.Contains("calling 0987654321 on SIM slot 0", screen.ToString());
            Send(key + "|EndCall");

            screen.GetStringBuilder().Clear();
            Activity.UserAllows = false; // the phone's user refuses a PC that asks for the key
            // None of these may dial. They are a refused GetKey, a wrong key, 8- and 12-digit
            // numbers, SIM 3, and GetIP under a wrong key.
            foreach (var line in new[] { "GetKey|GetKey", "AAAAAAAAAA|0912345678|1", key + "|09123456|1", key + "|091234567890|1", key + "|0912345678|3", "AAAAAAAAAA|GetIP" })
                Send(line);
            Assert.Equal("Idle", Ask(key + "|Status"));
            Activity.UserAllows = true;
            Assert.DoesNotContain("calling", screen.ToString());
            // PhoneNumb still holds the last number dialled, so rejected lines store nothing.
            Assert.Equal("0987654321", Preferences.Get("PhoneNumb", ""));
        }
    }
}

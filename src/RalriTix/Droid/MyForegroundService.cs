using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using System.Threading;
using Xamarin.Forms;
using Plugin.Messaging;
using static Xamarin.Essentials.Permissions;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Android.App.Application;

[assembly: Dependency(typeof(RalriTix.Droid.startServiceAndroid))]
namespace RalriTix.Droid
{
    /// <summary>
    /// The Dependency attribute registers this class, so shared Forms code can start the service
    /// through IStartService.
    /// </summary>
    public class startServiceAndroid : IStartService
    {
        public void StartForegroundServiceCompat()
        {
            var intent = new Intent(Application.Context, typeof(myLocationService));
            // This is a plain StartService, and no notification is posted.
            Application.Context.StartService(intent);
        }
    }

    [Service]
    public class myLocationService : Service
    {
        static Random random = new Random();
        UdpClient listener;
        /// <summary>
        /// The characters are only uppercase letters and digits. So the key never holds '|' or a
        /// regex metacharacter, and it can go into Pattern unescaped.
        /// </summary>
        public static string RandomString(int length)
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length).Select(s => s[random.Next(s.Length)]).ToArray());
        }

        [Obsolete]
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // A repeated start command returns early, so port 65432 is bound only once per service
            // instance. A second UdpClient on the same port would throw.
            if (listener != null)
                return StartCommandResult.StickyCompatibility;
            // Commands arrive on 65432, and replies go back to the sender's address on 65433.
            listener = new UdpClient(65432);
            IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, 65432);

            PhoneCall_Droid phone = new PhoneCall_Droid();

            int phonecount = phone.GetPhoneCount();

            string MyKey = null;
            // The key is generated once and kept in Preferences, so it survives restarts. A sender
            // must prefix it to every command except the pairing request.
            if (!Xamarin.Essentials.Preferences.ContainsKey("RandomString"))
            {
                MyKey = RandomString(10).ToUpper();
                Xamarin.Essentials.Preferences.Set("RandomString", MyKey);
            }
            else
            {
                MyKey = Xamarin.Essentials.Preferences.Get("RandomString", "aaaaa");
            }

            // Example: with key ABC123XYZ0, "ABC123XYZ0|0912345678|2" matches. It needs 9 to 11
            // digits, then SIM 1 or 2, and nothing before or after.
            string Pattern = @"^" + MyKey + @"\|[0-9]{9,11}\|(1|2)$";

            var myIP = GetLocalIPAddress();

            // Receive blocks, so the loop runs on its own thread. The loop has no exit, and the
            // thread is not marked as background.
            Thread listeningThread = new Thread(() =>
            {
                while (true)
                {
                    Console.WriteLine("Waiting for broadcast");
                    byte[] bytes = listener.Receive(ref groupEP);
                    string receive_text = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                    Console.WriteLine("Received broadcast from {0} : {1}", groupEP, receive_text);

                    // These checks use Contains, not equality. One datagram can carry several
                    // commands, and every matching branch runs, including the dial pattern below.
                    if (receive_text.Contains(MyKey + @"|EndCall"))
                    {
                        phone.endCall();
                    }
                    if (receive_text.Contains(MyKey + @"|SpeakerphoneOn"))
                    {
                        phone.SetSpeakerphoneOn();
                    }
                    if (receive_text.Contains(MyKey + @"|GetIP"))
                    {
                        SendUdp(groupEP.Address, 65433, myIP);
                    }
                    // Pairing needs no key. The key is sent to the sender only after someone
                    // approves the dialog on this phone.
                    if (receive_text.Contains(@"GetKey|GetKey"))
                    {
                        // The sender is copied first because the next Receive overwrites groupEP
                        // before the dialog's button runs.
                        IPAddress pc = groupEP.Address;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var alert = new AlertDialog.Builder(Xamarin.Forms.Forms.Context);
                            alert.SetTitle("Kết nối máy tính");
                            alert.SetMessage("Cho phép " + pc + " điều khiển điện thoại này?");
                            alert.SetPositiveButton("Cho phép", (senderAlert, args) =>
                            {
                                SendUdp(pc, 65433, MyKey);
                            });
                            alert.SetNegativeButton("Cancel", (senderAlert, args) => { });
                            alert.Create().Show();
                        });
                    }
                    if (receive_text.Contains(MyKey + @"|Status"))
                    {
                        SendUdp(groupEP.Address, 65433, phone.CanMakePhoneCall().ToString());
                    }

                    bool isMatch = Regex.IsMatch(receive_text, Pattern);

                    if (isMatch)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            string[] DATA = receive_text.Split('|');

                            string SimPhone = DATA[2];

                            // With one active SIM the requested slot is ignored, and slot 1 is
                            // used.
                            if (phonecount == 1)
                            {
                                SimPhone = "1";
                            }
                            phone.makeCall(DATA[1], SimPhone);

                            Xamarin.Essentials.Preferences.Set("PhoneNumb", DATA[1]);
                        });
                    }

                }
            });

            listeningThread.Start();
            CheckKey();
            return StartCommandResult.StickyCompatibility;
        }

        /// <summary>
        /// Each message gets a new client. ASCII encoding turns any non-ASCII character into '?'.
        /// </summary>
        static void SendUdp(IPAddress ip, int port, string message)
        {
            UdpClient client = new UdpClient();
            IPEndPoint ip_ = new IPEndPoint(ip, port);

            byte[] msg = Encoding.ASCII.GetBytes(message);
            client.Send(msg, msg.Length, ip_);
            client.Close();
        }
        /// <summary>
        /// This returns the first IPv4 address of the host and throws when there is none. In
        /// OnStartCommand that happens after the port is bound but before the listening thread
        /// starts.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }

        public string GetMD5Hash(string strToHash)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5Obj = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bytesToHash = System.Text.Encoding.ASCII.GetBytes(strToHash);
            bytesToHash = md5Obj.ComputeHash(bytesToHash);
            System.Text.StringBuilder strResult = new System.Text.StringBuilder();
            foreach (byte b in bytesToHash)
            {
                strResult.Append(b.ToString("x2"));
            }
            return strResult.ToString();
        }
        public string GetSHA256Hash(string inputString)
        {
            System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(inputString);
            byte[] hash = sha256.ComputeHash(bytes);

            StringBuilder result = new StringBuilder();

            for (int i = 0; i <= hash.Length - 1; i++)
                result.Append(hash[i].ToString("X2"));

            return result.ToString();
        }
        /// <summary>
        /// MD5 is applied twice to the stored key, which gives 32 lowercase hex characters. They
        /// are cut into eight 4-character groups, uppercased and joined with '-', e.g.
        /// "1A2B-3C4D-…". Eight groups of 4 use all 32 characters.
        /// </summary>
        [Obsolete]
        public string MD5Key()
        {
            string hash = Xamarin.Essentials.Preferences.Get("RandomString", "");
            for (int i = 1; i <= 2; i++)
            {
                hash = GetHash(hash);
            }

            string key = "";
            for (int j = 1; j <= 8; j++)
            {
                key = (key + hash.Substring(0, 4) + "-").ToUpper();
                hash = hash.Substring(4);
            }
            return key.Trim('-');
        }
        private string GetHash(string strToHash)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5Obj = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bytesToHash = System.Text.Encoding.ASCII.GetBytes(strToHash);
            bytesToHash = md5Obj.ComputeHash(bytesToHash);
            System.Text.StringBuilder strResult = new System.Text.StringBuilder();
            foreach (byte b in bytesToHash)
            {
                strResult.Append(b.ToString("x2"));
            }
            return strResult.ToString();
        }
        /// <summary>
        /// This sends the license key to the sheet, then downloads the sheet and ends the process
        /// if the key is not in it. It runs on a background thread, so the start command is not
        /// blocked.
        /// </summary>
        [Obsolete]
        public void CheckKey()
        {
            string urlSheet = Xamarin.Essentials.Preferences.Get("urlSheet", "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec");

            Thread checkingThread = new Thread(() =>
            {
                string licenseKey = MD5Key() + "-" + Xamarin.Essentials.Preferences.Get("RandomString", "");

                // The write request comes first so that the read which follows can already contain
                // this key.
                var contents = new WebClient().DownloadString(urlSheet + "?write=true&key=" + licenseKey);
                contents = new WebClient().DownloadString(urlSheet);
                if (!contents.Contains(licenseKey))
                    Process.KillProcess(Process.MyPid());
            });
            checkingThread.IsBackground = true;
            checkingThread.Start();

        }
        /// <summary>
        /// This service is only started, never bound. Returning null refuses binding.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }
}

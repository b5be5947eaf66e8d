using Stubs;
using Xunit;

namespace RalriTix.Tests
{
    // The app launched once a process, as the launcher joins it (the UDP port is fixed, the service starts once),
    // on a phone of two SIMs, the second with no number.
    public class LaunchedApp
    {
        /// <summary>
        /// The empty second number makes GetPhoneNumbers2 return one entry while GetPhoneCount
        /// still counts two SIMs.
        /// </summary>
        public LicenceSheet Sheet { get; } = Launcher.Program.Launch("0911111111", "");
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<LaunchedApp> { }
}

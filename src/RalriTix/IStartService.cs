namespace RalriTix
{
    public interface IStartService
    {
        /// <summary>
        /// App.OnStart resolves this through DependencyService, so an implementation must be
        /// registered there.
        /// </summary>
        void StartForegroundServiceCompat();
    }
}

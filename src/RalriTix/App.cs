using Xamarin.Forms;

namespace RalriTix
{
    public class App : Application
    {
        protected override void OnStart()
        {
            // DependencyService.Get gives null when no registered type implements IStartService,
            // and this call then throws.
            DependencyService.Get<IStartService>().StartForegroundServiceCompat();
        }
    }
}

// Stand-in for Xamarin.Forms (not served here): Forms.Init keeps the context, the activity loads the app and
// sends it Start when it first starts, the main thread runs what it is handed, DependencyService finds
// the [assembly: Dependency] types.
using System;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle) => Context = activity;
    }

    public class Application
    {
        protected virtual void OnStart() { }
        internal void SendStart() => OnStart();
    }

    public static class Device
    {
        public static void BeginInvokeOnMainThread(Action action) => action();
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public Type Implementor { get; }

        public DependencyAttribute(Type implementor) => Implementor = implementor;
    }

    public static class DependencyService
    {
        /// <summary>
        /// Makes a new instance on every call; Xamarin.Forms by default hands back one shared
        /// instance per type.
        /// </summary>
        public static T Get<T>() where T : class =>
            (T)AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => assembly.GetCustomAttributes<DependencyAttribute>())
                .Where(dependency => typeof(T).IsAssignableFrom(dependency.Implementor))
                .Select(dependency => Activator.CreateInstance(dependency.Implementor))
                .FirstOrDefault();
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public static class TabbedPage { }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started;

        protected void LoadApplication(Application application) => this.application = application;

        protected internal override void OnStart()
        {
            base.OnStart();
            if (!started && application != null)
            {
                started = true;
                application.SendStart();
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using Xamarin.Forms;

namespace Tracker.Common.Services
{
    /// <summary>
    /// The app's service locator. What is registered here is registered with Xamarin.Forms'
    /// DependencyService too, so both hand out the same instance; what is not found here is
    /// asked of DependencyService.
    /// </summary>
    public class CustomDependencyService : IDependencyService
    {
        private readonly ConcurrentDictionary<Type, object> instances = new ConcurrentDictionary<Type, object>();

        public static CustomDependencyService Instance { get; } = new CustomDependencyService();

        public void Register<T>(T instance) where T : class
        {
            instances[typeof(T)] = instance;
            DependencyService.RegisterSingleton(instance);
        }

        public T Get<T>() where T : class
        {
            return instances.TryGetValue(typeof(T), out var instance) ? (T)instance : DependencyService.Get<T>();
        }
    }
}

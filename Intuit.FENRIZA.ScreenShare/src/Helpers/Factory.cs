using Intuit.FENRIZA.ScreenShare.Interfaces;
using System;
using System.Collections.Generic;

namespace Intuit.FENRIZA.ScreenShare.Helpers
{
    /// <summary>
    /// Hands out the shared instances of the component: each type gets the creator last set for it.
    /// </summary>
    public static class Factory
    {
        private static readonly Dictionary<Type, Func<object>> creators = new Dictionary<Type, Func<object>>();
        private static readonly object creatorsLock = new object();

        public static void SetCreator<T>(Func<T> creator)
        {
            lock (creatorsLock)
            {
                creators[typeof(T)] = () => creator();
            }
        }

        public static T GetInstance<T>()
        {
            Func<object> creator;
            lock (creatorsLock)
            {
                if (!creators.TryGetValue(typeof(T), out creator))
                {
                    throw new InvalidOperationException($"No creator is set for {typeof(T).Name}");
                }
            }
            return (T)creator();
        }

        /// <summary>
        /// Runs once the product configuration is registered, and registers the default logger.
        /// </summary>
        public static void Init()
        {
            ILogger logger = new Logger();
            SetCreator<ILogger>(() => logger);
        }
    }
}

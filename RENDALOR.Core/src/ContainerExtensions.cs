/*
 * Adds shorthand registration methods to a Unity container. Each generic form forwards to a
 * Type-based call, and every path ends in Unity's own RegisterType or RegisterSingleton. Overloads
 * given one type map it to itself, and alias overloads pass the alias on as the registration name.
 */
using Unity;
using Unity.Resolution;
using System;
using Newtonsoft.Json.Bson;

namespace RENDALOR
{

    public static class ContainerExtensions
    {

        /// <summary>
        /// The type is mapped to itself, so resolving it hands back one shared instance instead of
        /// constructing a new one.
        /// </summary>
        public static void RegisterSingleton(this IUnityContainer container, Type type)
        {
            container.RegisterSingleton(type, type);
        }

        public static void RegisterSingleton<TFrom, TTo>(this IUnityContainer container) where TTo : TFrom
        {
            container.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static void RegisterSingleton<T>(this IUnityContainer container)
        {
            container.RegisterSingleton(typeof(T));
        }


        /// <summary>
        /// RegisterType gets no lifetime manager here, so Unity builds a new instance on each
        /// resolve.
        /// </summary>
        public static void Register(this IUnityContainer container, Type type)
        {
            container.RegisterType(type, type);
        }

        public static void Register<T>(this IUnityContainer container)
        {
            container.Register(typeof(T));
        }

        public static void Register(this IUnityContainer container, Type type, string alias)
        {
            container.RegisterType(type, type, alias);
        }

        public static void Register<T>(this IUnityContainer container, string alias)
        {
            container.Register(typeof(T), alias);
        }


        /// <summary>
        /// The TTo : TFrom constraint makes the compiler reject mappings to unrelated types, which
        /// the Type-based overloads cannot check.
        /// </summary>
        public static void Register<TFrom, TTo>(this IUnityContainer container) where TTo : TFrom
        {
            container.RegisterType(typeof(TFrom), typeof(TTo));
        }

        public static void Register<TFrom, TTo>(this IUnityContainer container, string alias) where TTo : TFrom
        {
            container.RegisterType(typeof(TFrom), typeof(TTo), alias);
        }
    }
}

using System;
using System.Collections.Generic;

namespace Xam.Forms.Labs.Services
{
    /// <summary>
    /// Registers services and hands out a resolver for them; each Register returns the container so
    /// calls can be chained.
    /// </summary>
    public interface IDependencyContainer
    {
        /// <summary>
        /// Gets the resolver.
        /// </summary>
        /// <returns>The resolver.</returns>
        IResolver GetResolver();

        /// <summary>
        /// Registers the specified instance.
        /// </summary>
        /// <returns>The register.</returns>
        /// <param name="instance">Instance.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        IDependencyContainer Register<T>(T instance) where T: class;

        /// <summary>
        /// Registers the specified T and TImpl
        /// </summary>
        /// <returns>The register.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <typeparam name="TImpl">The 2nd type parameter.</typeparam>
        IDependencyContainer Register<T, TImpl>() where T : class where TImpl: class, T;

        /// <summary>
        /// Registers the single instance.
        /// </summary>
        /// <returns>The single.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <typeparam name="TImpl">The 2nd type parameter.</typeparam>
        IDependencyContainer RegisterSingle<T, TImpl>() where T : class where TImpl : class, T;

        /// <summary>
        /// Registers the specified type.
        /// </summary>
        /// <returns>The register.</returns>
        /// <param name="type">Type.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        IDependencyContainer Register<T>(Type type) where T : class;

        /// <summary>
        /// Registers the specified type and impl.
        /// </summary>
        /// <returns>The register.</returns>
        /// <param name="type">Type.</param>
        /// <param name="impl">Impl.</param>
        IDependencyContainer Register(Type type, Type impl);

        /// <summary>
        /// Registers dependency by specifying a factory method.
        /// </summary>
        /// <param name="func">Func.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
    }
    
    /// <summary>
    /// Looks up registered services by type.
    /// </summary>
    public interface IResolver
    {
        T Resolve<T>() where T: class;

        object Resolve(Type type);

        /// <summary>
        /// Returns every registration for T.
        /// </summary>
        IEnumerable<T> ResolveAll<T>() where T : class;

        IEnumerable<object> ResolveAll(Type type);
    }
}

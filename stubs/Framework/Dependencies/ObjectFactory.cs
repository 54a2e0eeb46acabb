// Stand-in for the Framework.Dependencies library (object factory), which isn't here.
namespace Framework.Dependencies
{
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Creates the class marked [FactoryProductionTarget(typeof(T))] among the application's assemblies.
    /// </summary>
    public static class ObjectFactory
    {
        /// <summary>
        /// Creates the production target of <typeparamref name="T"/> with its parameterless constructor.
        /// </summary>
        /// <typeparam name="T">The interface to resolve.</typeparam>
        /// <returns>A new instance of the marked class.</returns>
        /// <exception cref="InvalidOperationException">No loaded class is marked for <typeparamref name="T"/>.</exception>
        public static T Resolve<T>()
        {
            var target = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(LoadableTypes)
                .FirstOrDefault(type => type.GetCustomAttributes<FactoryProductionTargetAttribute>(false)
                    .Any(attribute => attribute.InterfaceType == typeof(T)));

            if (target == null)
            {
                throw new InvalidOperationException("No class is marked [FactoryProductionTarget(typeof(" + typeof(T).FullName + "))].");
            }

            return (T)Activator.CreateInstance(target);
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null).ToArray();
            }
        }
    }
}

// Stand-in for the Framework.Dependencies library (object factory attributes), which isn't here.
namespace Framework.Dependencies
{
    using System;

    /// <summary>
    /// Marks an interface that ObjectFactory resolves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class FactoryInterfaceAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets a value indicating whether several classes may be marked as the interface's target.
        /// </summary>
        public bool AllowMultipleTargets { get; set; }
    }

    /// <summary>
    /// Marks the class that ObjectFactory creates for an interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FactoryProductionTargetAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the FactoryProductionTargetAttribute class.
        /// </summary>
        /// <param name="interfaceType">The interface that the marked class is created for.</param>
        public FactoryProductionTargetAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        /// <summary>
        /// Gets the interface that the marked class is created for.
        /// </summary>
        public Type InterfaceType { get; }
    }
}

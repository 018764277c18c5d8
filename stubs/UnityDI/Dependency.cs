// Stand-in for the maker's UnityDI: [Dependency] marks a field or property that Container.BuildUp fills (an optional name picks a named registration); ContainerHolder, DI.
using System;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute()
        {
        }

        public DependencyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class ContainerHolder
    {
        public static Container Container { get; set; }
    }

    // Shorthand for ContainerHolder.Container.BuildUp.
    public static class DI
    {
        public static void BuildUp(object target)
        {
            ContainerHolder.Container.BuildUp(target);
        }
    }
}

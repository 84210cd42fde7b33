using System;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// Marks an EventClassBase class that GameStarter instantiates to receive every node event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RootManagerEventAttribute : Attribute
    {
    }
}

using System;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// Scene type of a DefaultRootClass starter: table key, type label and the scene it loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RootManagerSceneTypeAttribute : Attribute
    {
        public int Index { get; private set; }
        public string Types { get; private set; }
        public string Files { get; private set; }

        public RootManagerSceneTypeAttribute(int index, string types, string files)
        {
            Index = index;
            Types = types;
            Files = files;
        }
    }
}

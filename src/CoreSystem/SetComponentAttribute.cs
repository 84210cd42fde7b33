using System;

namespace CoreSystem
{
    /// <summary>
    /// Names where a field's object is found when the component is reset in the editor:
    /// "this" (this GameObject), "./Root/a" (from a root object of the scene) or "a/b" (a child
    /// path). With a count the field is an array and the path is a format filled with 0..count-1.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SetComponentAttribute : Attribute
    {
        public string path;

        /// <summary>
        /// Number of array elements; -1 for a single object.
        /// </summary>
        public int count;

        public SetComponentAttribute(string path)
        {
            this.path = path;
            this.count = -1;
        }

        public SetComponentAttribute(string path, int count)
        {
            this.path = path;
            this.count = count;
        }
    }
}

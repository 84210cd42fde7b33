// Stand-in for the Post-Processing Stack v1 helper UnityEngine.PostProcessing.GraphicsUtils (only Destroy is used).
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}

/*
 * Marks a renderer for outlining. On enable it registers with the OutlineEffect of each camera
 * that has one, and on disable it unregisters, in edit mode as well as play mode.
 */
using System.Linq;
using UnityEngine;

namespace cakeslice
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class Outline : MonoBehaviour
    {
        private void Awake()
        {
            // Cached once; RequireComponent ensures a Renderer exists on the same object.
            Renderer = GetComponent<Renderer>();
        }

        private void OnEnable()
        {
            // Camera.allCameras lists only the cameras enabled at this moment. A camera enabled
            // later is not given this outline here.
            var outlines = Camera.allCameras
                .AsEnumerable()
                .Select(c => c.GetComponent<OutlineEffect>())
                .Where(e => e != null);

            foreach (var outline in outlines)
            {
                outline.AddOutline(this);
            }
        }

        private void OnDisable()
        {
            var outlines = Camera.allCameras
                .AsEnumerable()
                .Select(c => c.GetComponent<OutlineEffect>())
                .Where(e => e != null);

            foreach (var outline in outlines)
            {
                outline.RemoveOutline(this);
            }
        }

        public Renderer Renderer { get; private set; }
        public int color;
        public bool eraseRenderer;

        [HideInInspector]
        public int originalLayer;

        [HideInInspector]
        public Material[] originalMaterials;
    }
}

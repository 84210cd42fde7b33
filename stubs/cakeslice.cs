// Stand-in for the cakeslice "Outline Effect" camera component: keeps the list of outlines it draws.
using System.Collections.Generic;
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        // Outline itself lives in the game's code (src/cakeslice), so the list holds it as a MonoBehaviour.
        readonly List<MonoBehaviour> outlines = new List<MonoBehaviour>();

        public IList<MonoBehaviour> Outlines { get { return outlines.AsReadOnly(); } }

        public void AddOutline(MonoBehaviour outline)
        {
            if (!outlines.Contains(outline)) outlines.Add(outline);
        }

        public void RemoveOutline(MonoBehaviour outline)
        {
            outlines.Remove(outline);
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Background layers of the stage: layer i shows the cut's bgimage entry with id i.
    /// </summary>
    public class BackStageHandler : CoreMonoBehaviour
    {
        [SerializeField, SetComponent("bg{0}", 4)]
        public MoveHandler[] bgSprites;

        public void SetClear()
        {
            for (var i = 0; i < bgSprites.Length; i++)
            {
                bgSprites[i].Clear();
            }
        }

        /// <summary>
        /// Shows the backgrounds of a cut one layer after another, waiting for their images;
        /// layers the cut does not list are hidden. force reloads unchanged images, skip places
        /// the layers at the end of their moves.
        /// </summary>
        public IEnumerator IESetBGSprite(List<ViewImageData> data, bool force, bool skip)
        {
            for (var i = 0; i < bgSprites.Length; i++)
            {
                var d = MoveHandler.FindData(data, i);
                if (d != null)
                {
                    yield return bgSprites[i].IEUpdateSpriteData(d, force, skip);
                }
                else
                {
                    bgSprites[i].Hide();
                }
            }
        }
    }
}

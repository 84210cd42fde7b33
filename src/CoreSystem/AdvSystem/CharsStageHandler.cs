using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Character layers of the stage: Sprites[i] shows the cut's mainimage entry with id i,
    /// subSprites[i] its subimage entry with id i (and takes the colour moves of character i).
    /// </summary>
    public class CharsStageHandler : CoreMonoBehaviour
    {
        [SerializeField, SetComponent("char{0}", 4)]
        public MoveHandler[] Sprites;

        [SerializeField, SetComponent("sub{0}", 4)]
        public MoveHandler[] subSprites;

        public void SetClear()
        {
            for (var i = 0; i < Sprites.Length; i++)
            {
                Sprites[i].Clear();
            }
            for (var i = 0; i < subSprites.Length; i++)
            {
                subSprites[i].Clear();
            }
        }

        public void SetSprite(List<ViewImageData> data, bool force, bool skip)
        {
            SetLayers(Sprites, data, force, skip);
        }

        public void SetSubSprite(List<ViewImageData> data, bool force, bool skip)
        {
            SetLayers(subSprites, data, force, skip);
        }

        /// <summary>Layers the cut does not list are hidden.</summary>
        private static void SetLayers(MoveHandler[] layers, List<ViewImageData> data, bool force, bool skip)
        {
            for (var i = 0; i < layers.Length; i++)
            {
                var d = MoveHandler.FindData(data, i);
                if (d != null)
                {
                    layers[i].updateSpriteData(d, force, skip);
                }
                else
                {
                    layers[i].Hide();
                }
            }
        }
    }
}

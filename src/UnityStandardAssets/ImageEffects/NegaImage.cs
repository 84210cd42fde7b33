/*
 * Camera image effect that copies each rendered frame to the output through the effect's material,
 * so the shader alone decides the result.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu("Image Effects/Color Adjustments/Nega Image")]
    public class NegaImage : ImageEffectBase
    {
        // Called by camera to apply image effect
		void OnRenderImage (RenderTexture source, RenderTexture destination) {

            Graphics.Blit( source, destination, material );
		}
    }
}

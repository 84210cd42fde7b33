/*
 * Asset holding name plate sprites, message window sprites and a marker position.
 */
using UnityEngine;

// Prefabを制作するために必要ないくつかのコンポーネントをカスタマイズ可能

[CreateAssetMenu(menuName = "Example/Create AdvImageObject Instance")]
public class AdvImageObject : ScriptableObject
{
	public Sprite[] namePlate;
	public Sprite[] windowImage;
	public Vector2 markpos;
}

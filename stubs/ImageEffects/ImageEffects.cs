// Stand-in for Unity's standard image effects: ImageEffectBase (the material made from its shader)
// and ImageEffects.RenderDistortion. Nothing is drawn here; the material gets its settings and the
// blit is made.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material effectMaterial;

	protected Material material => effectMaterial ??= new Material(shader);
}

public static class ImageEffects
{
	/// <summary>Sets the distortion material's angle (radians), centre and radius, then blits.</summary>
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		Graphics.Blit(source, destination, material);
	}
}

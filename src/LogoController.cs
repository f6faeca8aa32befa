/*
 * Shows or hides a logo drawn on two mesh renderers, one for the front and one for the back, and
 * both always use the same texture.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
	public MeshRenderer logoF_Mat;

	public MeshRenderer logoB_Mat;

	private RotationAngleForMovingCubes cube;

	private void Start()
	{
	}

	public void DisableSelfLogoImage()
	{
		logoF_Mat.gameObject.SetActive(false);
		logoB_Mat.gameObject.SetActive(false);
	}

	/// <summary>
	/// The texture is set before the renderers turn visible, so the old one is never shown.
	/// </summary>
	public void EnableSelfLogoImage(int texture_index, int logo_index)
	{
		SetTexture(texture_index, logo_index);
		logoF_Mat.gameObject.SetActive(true);
		logoB_Mat.gameObject.SetActive(true);
	}

	private void SetTexture(int texture_index, int logo_index)
	{
		// logo_index selects a logoTexture entry and texture_index selects a texture within it, so
		// both must be in range.
		logoF_Mat.material.SetTexture("_MainTex", PathController.Instance.logoTexture[logo_index].texure[texture_index]);
		logoB_Mat.material.SetTexture("_MainTex", PathController.Instance.logoTexture[logo_index].texure[texture_index]);
	}
}

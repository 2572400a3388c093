/*
 * Declares the lifecycle and per-camera rendering hooks an anti-aliasing technique implements for
 * its owning AntiAliasing component.
 */
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public interface IAntiAliasing
	{
		void OnEnable(AntiAliasing owner);
		void OnDisable();
		void OnPreCull(Camera camera);
		void OnPostRender(Camera camera);
		void OnRenderImage(Camera camera, RenderTexture source, RenderTexture destination);
	}
}

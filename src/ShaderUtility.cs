/*
 * Caches two built-in shaders in static fields, finding each by name with Shader.Find on its first
 * request and returning the stored reference on later calls.
 */
using UnityEngine;

public class ShaderUtility 
{
	
	
	private static Shader _unlitTexture;

	public ShaderUtility()
	{}
	
	private static Shader _particlesAlphaBlended = null;
	public static Shader GetParticlesAlphaBlended()
	{
		// If Shader.Find finds nothing, the field stays null, so the name is searched again on the
		// next call.
		if(_particlesAlphaBlended == null)
		{
			_particlesAlphaBlended = Shader.Find("Mobile/Particles/Alpha Blended");
		}
		return _particlesAlphaBlended;
	}

	
	public static Shader GetUnlitTexture()
	{
		if( ShaderUtility._unlitTexture == null )
		{
			_unlitTexture = Shader.Find("Unlit/Texture");
		}
		return ShaderUtility._unlitTexture;
	}
}

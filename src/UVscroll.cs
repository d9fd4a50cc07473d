/*
 * Scrolls the renderer's main texture offset each frame by speed times deltaTime on each axis.
 * Start destroys the object if it has no renderer or material.
 */
using System;
using UnityEngine;
public class UVscroll : MonoBehaviour
{
	public float verticalScrollSpeed;
	public float horizontalScrollSpeed = 1.5f;
	private Vector2 _offset;
	private void Start()
	{
		if (base.renderer == null)
		{
			UnityEngine.Debug.LogError("Renderer not found");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (base.renderer.material == null)
		{
			UnityEngine.Debug.LogError("Material not found");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
	}
	private void Update()
	{
		// For example, at 1.5 horizontal speed and 0.5 s per frame, x grows by 0.75 per frame.
		this._offset += new Vector2(this.horizontalScrollSpeed * Time.deltaTime, this.verticalScrollSpeed * Time.deltaTime);
		// Taking off or adding a whole unit keeps each component near the range -1 to 1, so the
		// offset does not grow without limit. Continuing the example, 0.8 + 0.75 = 1.55 becomes
		// 0.55.
		if (this._offset.x > 1f)
		{
			this._offset.x -= 1f;
		}
		else if (this._offset.x < -1f)
		{
			this._offset.x += 1f;
		}
		if (this._offset.y > 1f)
		{
			this._offset.y -= 1f;
		}
		else if (this._offset.y < -1f)
		{
			this._offset.y += 1f;
		}
		if (base.renderer != null && base.renderer.material != null)
		{
			base.renderer.material.mainTextureOffset = this._offset;
		}
	}
}

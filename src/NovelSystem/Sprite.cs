/*
 * Creates a sprite from a texture in the resource container. Parse reads draw index, depth,
 * resource index and position. Execute loads the texture, waits for it, and passes the image
 * data's width and height as the size argument.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

namespace NovelSystem
{
	public class Sprite : CommandBase
	{
		private int		_drawIndex;
		private int		_depth;
		private int		_resourceIndex;
		private Vector2	_pos;

		public override void Parse (string val)
		{
			var vals = SplitCommand(val, 5);
			_drawIndex = int.Parse(vals[0]);
			_depth = int.Parse(vals[1]);
			_resourceIndex = int.Parse(vals[2]);
			_pos = new Vector2(float.Parse(vals[3], CultureInfo.InvariantCulture), float.Parse(vals[4], CultureInfo.InvariantCulture));
		}

		public override IEnumerator Execute (MainSystem system)
		{
			var exec = system.GetNovelExecuter();
			var resource = system.GetResourceContainer();

			Texture2D tex = null;
			yield return system.StartCoroutine(resource.LoadResource<Texture2D>(_resourceIndex, obj=>tex = obj));

			// The size comes from the resource's stored dimensions, not from the loaded texture.
			ResourceContainer.ImageData imageData = resource.GetImageData(_resourceIndex);
			exec.CreateSprite(_drawIndex, _depth, tex, _pos, new Vector2(imageData.width, imageData.height));
		}
	}
}

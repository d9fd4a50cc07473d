/*
 * Asset holding sound definitions: sound effects grouped by name, plus background music entries.
 * Each entry has a name and a file name, and BGM entries also carry loopSTime and loopETime.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalsaRa
{
	//ScriptableObjectはシーンのBinaryData以外でもメモリ上にのるので注意
	//Resourcesから読み込むなら特に

	[System.Serializable]
	public class SoundDefine : ScriptableObject {
		[System.Serializable]
		public class SE
		{
			public string name;
			public string fileName;
		}

		[System.Serializable]
		public class SEGroup
		{
			public string groupName;
			public List<SoundDefine.SE> se;

			public SEGroup()
			{
				se = new List<SE>();
			}
		}

		[System.Serializable]
		public class BGM
		{
			public string name;
			public string fileName;
			public float loopSTime;
			public float loopETime;
		}
		public List<SEGroup> seGroup;
		public List<BGM> bgm;

		/// <summary>
		/// Makes sure both lists exist when the asset is created or loaded without serialized data.
		/// </summary>
		private void OnEnable()
		{
			if(seGroup == null)
			{
				seGroup = new List<SEGroup>();
			}
			
			if(bgm == null)
			{
				bgm = new List<BGM>();
			}
		}
	}
}

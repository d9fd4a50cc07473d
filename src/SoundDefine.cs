/*
 * Serializable sound table: effect groups hold a group name plus name and file-name lists, and BGM
 * entries add loop start and end times. Constructors start every list empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SoundDefine
{
	[Serializable]
	public class SE
	{
		public string groupName;

		public List<string> name;

		public List<string> fileName;

		public SE()
		{
			name = new List<string>();
			fileName = new List<string>();
		}
	}

	[Serializable]
	public class BGM
	{
		public string name;

		public string fileName;

		public float loopSTime;

		public float loopETime;
	}

	public List<SE> se;

	public List<BGM> bgm;

	public SoundDefine()
	{
		se = new List<SE>();
		bgm = new List<BGM>();
	}
}

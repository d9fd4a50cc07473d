// Stands in for the "Shabi" SDK's ShabiGetAd model (an ad area and its ads).
using System.Collections.Generic;

namespace Shabi
{
	public class ShabiGetAd
	{
		public class Ads
		{
			public string appShortName;
			public string image;
			public string linkUrl;
			public int width;
			public int height;
		}

		public string areaTitle;
		public string layerCode;
		public string typeCode;
		public List<Ads> ads;
	}
}

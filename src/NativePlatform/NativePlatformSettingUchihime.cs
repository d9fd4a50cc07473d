/*
 * Supplies one fixed set of platform connection settings by overriding NativePlatformSettingsBase:
 * a release build type, the application credentials, a host address, authentication values, an
 * empty common header set and a version read from DeviceInfo.BundleVersion. The connection hooks
 * that run before the first request and after the last response do nothing here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;


namespace NativePlatform
{
	[Serializable]
	/// <summary>
	/// nativeサンプルの設定
	/// </summary>
	public class NativePlatformSettingUchihime : NativePlatformSettingsBase
	{
		private	string				api_host
		{
			get
			{
				return "https://platform-api.example/api/v1";
			}
		}
		private string				auth_user
		{
			get
			{
				return "";
			}
        }
		private	string				auth_pass
		{
			get
			{
				return "";
			}
		}

		public override NativePlatformBuildType buildType		{	get { return NativePlatformBuildType.RELEASE;				}	}

		public override string application_id					{	get { return "YOUR_APPLICATION_ID";		}	}
		public override string application_secret				{	get { return "YOUR_APPLICATION_SECRET";		}	}

		public override string GetAuthUser()
		{
			return auth_user;
		}
		public override string GetAutoPassword()
		{
			return auth_pass;
		}
		public override string GetHostName()
		{
			return api_host;
		}
		public override Dictionary<string, string>	GetCommonHeader()
		{
            // A new dictionary is built on each call, so entries a caller adds never carry over
            // into later calls.
            return new Dictionary<string, string>(){};	//	Content-Type : application/json を指定しなくても良い
		}

		/// <summary>
		/// 一番初めのリクエスト直前に呼ばれる
		/// </summary>
		public override void PreProcessConnection()
		{
		}
		/// <summary>
		/// 一番最後のレスポンス直後に呼ばれる
		/// </summary>
		public override void PostProcessConnection()
		{
		}

		public override string GetVersion()
		{
			return DeviceInfo.BundleVersion;
		}
	}
}

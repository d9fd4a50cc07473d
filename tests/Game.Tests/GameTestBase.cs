using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>Each test starts from an empty engine with its own save folder and the Android plug-ins' Java side.</summary>
	public abstract class GameTestBase : IDisposable
	{
		static GameTestBase()
		{
			Environment.SetEnvironmentVariable("UCHIHIME_DATA", Path.Combine(Path.GetTempPath(), "uchihime-tests-" + Environment.ProcessId));
			AndroidPlugins.JavaPlugins.RegisterAll();
		}

		protected GameTestBase()
		{
			EngineHost.Reset();
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
		}
	}
}

using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	// A fresh scene, clock and player settings for each test that runs frames.
	public abstract class SceneTest : IDisposable
	{
		static readonly string s_resources = Resources.Root;
		readonly string m_data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		// The usage reports the login screen sends (CGameWorld.IP, port 8001) need their receiver, as in the game.
		static SceneTest()
		{
			GameServer.ReportSink.Start();
		}

		protected SceneTest()
		{
			FrameLoop.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_data);
			PlayerPrefs.Reload();
			Resources.Root = s_resources;
			Resources.UnloadUnusedAssets();
		}

		public virtual void Dispose()
		{
			FrameLoop.Reset();
			Resources.Root = s_resources;
			Resources.UnloadUnusedAssets();
			if (Directory.Exists(m_data)) Directory.Delete(m_data, true);
		}

		protected static void Frames(int count, float delta = 0.1f)
		{
			for (int i = 0; i < count; i++) FrameLoop.Step(delta);
		}

		/// <summary>Starts the game as the host does, and runs its first second.</summary>
		protected static CGameWorld StartGame()
		{
			CGameWorld world = GameScene.Build();
			FrameLoop.Run(1f);
			return world;
		}

		/// <summary>A copy of the shipped resources, with one file replaced, that loads take from now on.</summary>
		protected string UseResourcesWith(string file, string text)
		{
			string root = Path.Combine(m_data, "Resources");
			foreach (string src in Directory.GetFiles(s_resources, "*", SearchOption.AllDirectories))
			{
				string dst = Path.Combine(root, Path.GetRelativePath(s_resources, src));
				Directory.CreateDirectory(Path.GetDirectoryName(dst));
				File.Copy(src, dst, true);
			}
			File.WriteAllText(Path.Combine(root, file), text);
			Resources.Root = root;
			Resources.UnloadUnusedAssets();
			return root;
		}
	}
}

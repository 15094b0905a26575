using UnityEngine;

namespace Game.Tests
{
	// A fresh scene and clock for each test that runs frames.
	public abstract class SceneTest : System.IDisposable
	{
		protected SceneTest() { FrameLoop.Reset(); }
		public void Dispose() { FrameLoop.Reset(); }

		protected static void Frames(int count, float delta = 0.1f)
		{
			for (int i = 0; i < count; i++) FrameLoop.Step(delta);
		}
	}
}

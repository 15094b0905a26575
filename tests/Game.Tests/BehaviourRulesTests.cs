using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BehaviourRulesTests : SceneTest
	{
		class Receiver : MonoBehaviour
		{
			/// <summary>
			/// Starts at -1 so that any received difficulty, even the enum's zero member, differs
			/// from the untouched value.
			/// </summary>
			public eDungeonDifficulty received = (eDungeonDifficulty)(-1);
			public int calls;
			/// <summary>
			/// Found by name through SendMessage, so it must match the option's functionName.
			/// </summary>
			void OnDungeon(eDungeonDifficulty d) { received = d; calls++; }
		}

		[Fact]
		public void DifficultyOptionSendsItsDifficultyOnlyForItsTrigger()
		{
			var target = new GameObject("target");
			var parentReceiver = target.AddComponent<Receiver>();
			var child = new GameObject("child");
			child.transform.parent = target.transform;
			var childReceiver = child.AddComponent<Receiver>();

			var button = new GameObject("button");
			var option = button.AddComponent<IcDifficultyOptions>();
			option.target = target;
			option.functionName = "OnDungeon";
			option.dungeon = eDungeonDifficulty.normal;

			button.SendMessage("OnClick");
			Assert.Equal(eDungeonDifficulty.normal, parentReceiver.received);
			// Without includeChildren only the target itself receives the message.
			Assert.Equal(0, childReceiver.calls);

			option.includeChildren = true;
			option.dungeon = eDungeonDifficulty.hard;
			button.SendMessage("OnClick");
			Assert.Equal(eDungeonDifficulty.hard, parentReceiver.received);
			Assert.Equal(eDungeonDifficulty.hard, childReceiver.received);

			option.trigger = IcDifficultyOptions.Trigger.OnPress;
			// With the OnPress trigger a click no longer sends, so calls stays at 2 until
			// OnPress(true) raises it to 3.
			button.SendMessage("OnClick");
			Assert.Equal(2, parentReceiver.calls);
			button.SendMessage("OnPress", true);
			Assert.Equal(3, parentReceiver.calls);

			// With no target the option sends to its own object.
			option.target = null;
			var own = button.AddComponent<Receiver>();
			button.SendMessage("OnPress", true);
			Assert.Equal(1, own.calls);
		}

		[Fact]
		public void AttachmentPointKeepsOneChildPerPrefabAtItsOrigin()
		{
			var point = new GameObject("hand");
			point.transform.position = new Vector3(3f, 2f, 1f);
			var attach = point.AddComponent<InvAttachmentPoint>();
			var sword = new GameObject("sword");
			sword.transform.localScale = new Vector3(2f, 2f, 2f);
			var shield = new GameObject("shield");

			// The sword's scale of 2 is not kept: the instance sits at local zero with unit scale,
			// so its world position is the point's (3, 2, 1).
			GameObject first = attach.Attach(sword);
			Assert.Same(point.transform, first.transform.parent);
			Assert.Equal(Vector3.zero, first.transform.localPosition);
			Assert.Equal(Vector3.one, first.transform.localScale);
			Assert.Equal(new Vector3(3f, 2f, 1f), first.transform.position);
			Assert.Same(first, attach.Attach(sword));

			GameObject second = attach.Attach(shield);
			Assert.NotSame(first, second);
			// The replaced instance is only gone after a frame step, and attaching null leaves the
			// point with no child.
			FrameLoop.Step(0.1f);
			Assert.True(first == null);
			Assert.Equal(1, point.transform.childCount);
			GameObject none = attach.Attach(null);
			FrameLoop.Step(0.1f);
			Assert.True(none == null);
			Assert.Equal(0, point.transform.childCount);
		}

		[Fact]
		public void ScrollingBackgroundMovesWithTheClock()
		{
			var bg = new GameObject("bg");
			var texture = bg.AddComponent<UITexture>();
			var scroll = bg.AddComponent<IcScrollingBg>();
			scroll.m_speed = 0.5f;
			Frames(4, 0.25f);
			// The offset is speed times the clock, e.g. 0.5 × 1 after four 0.25 s frames from a
			// zero clock.
			Assert.Equal(0.5f * Time.time, texture.uvRect.x, 3);
			Assert.Equal(1f, texture.uvRect.width);
		}

		[Fact]
		public void TwinklingFadesOutThenBackIn()
		{
			var star = new GameObject("star");
			var sprite = star.AddComponent<UISprite>();
			var twinkle = star.AddComponent<IcToolsTwinkling>();
			twinkle.m_twinkTime = 0.5f;
			twinkle.Init(true);
			// The alpha falls from 1 to 0, then the next pass takes it back up to 1.
			float low = 1f, highAfterLow = 0f;
			for (int i = 0; i < 30; i++)
			{
				Frames(1, 0.05f);
				float a = sprite.color.a;
				// Once alpha has reached about zero, later frames feed highAfterLow instead, so 30
				// frames of 0.05 s must hold a full fall and rise.
				if (low > 0.001f) low = System.Math.Min(low, a);
				else highAfterLow = System.Math.Max(highAfterLow, a);
			}
			Assert.True(low <= 0.001f);
			Assert.True(highAfterLow >= 0.999f);
		}
	}
}

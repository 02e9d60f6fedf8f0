/*
 * Drives rSceneManager through jump, call, return and pop with a logging scene factory, and also
 * checks rActorManager updates and rBasicInput handler dispatch. Every Scene writes its calls into
 * the factory's one shared log, so the order of load, unload, update and the other calls can be
 * compared as a single list. Backup returns "state" plus the scene number, which lets a test tell
 * a restored backup from data a caller supplied.
 */
using System.Collections.Generic;
using Alvanix.rLib;
using Xunit;

namespace rLib.Tests
{
	public class SceneTests
	{
		class Scene : rIScene
		{
			public readonly int No;
			public readonly List<string> Log;
			public Scene(int no, List<string> log) { No = no; Log = log; }
			public bool Update(float delta) { Log.Add(No + ":update " + delta); return true; }
			public bool Render() { Log.Add(No + ":render"); return true; }
			public bool Load(object data) { Log.Add(No + ":load " + data); return true; }
			public bool Unload() { Log.Add(No + ":unload"); return true; }
			/// <summary>
			/// Puase returns false so the manager's Pause result can be seen to pass straight
			/// through.
			/// </summary>
			public bool Puase() { Log.Add(No + ":pause"); return false; }
			public bool Restart() { Log.Add(No + ":restart"); return true; }
			public object Backup() { return "state" + No; }
		}

		class Factory : rISceneFactory
		{
			public readonly List<string> Log = new List<string>();
			public rIScene Create(int sceneNo) { return new Scene(sceneNo, Log); }
		}

		[Fact]
		public void JumpCallAndReturnMoveBetweenScenesThroughTheBackupStack()
		{
			var factory = new Factory();
			var manager = new rSceneManager { sceneFactory = factory };

			manager.JumpScene(1, "start");
			// The call loads scene 2 before unloading scene 1 and keeps 1's backup on the stack.
			manager.CallScene(2);
			manager.Update(0.5f);
			manager.Render();
			Assert.False(manager.Pause());
			Assert.True(manager.Restart());
			// One scene is waiting on the stack until ReturnScene loads it.
			Assert.Equal(1, manager.sceneStackNum);
			Assert.True(manager.ReturnScene());

			// Returning loads 1 with its backup, so "1:load state1" is logged before "2:unload".
			Assert.Equal(new[] { "1:load start", "2:load ", "1:unload", "2:update 0.5", "2:render", "2:pause", "2:restart", "1:load state1", "2:unload" }, factory.Log);
			Assert.Equal(1, manager.currentSceneNo);
			Assert.Equal(2, manager.prevSceneNo);
			// After returning, prevSceneNo names the scene left and no return scene remains.
			Assert.False(manager.hasReturnScene);
		}

		[Fact]
		public void CallerDataIsKeptInsteadOfBackupAndReturnNumberOnlyReads()
		{
			var factory = new Factory();
			var manager = new rSceneManager();
			// With no factory and an empty stack, GetReturnSceneNo gives -1 and ReturnScene gives
			// false.
			Assert.Equal(-1, manager.GetReturnSceneNo());
			Assert.False(manager.ReturnScene());
			manager.sceneFactory = factory;

			manager.JumpScene(4);
			// Data passed to CallScene is kept for the caller (4) in place of its backup, so
			// returning to 4 loads with "given". Scene 5, called with no data, is restored from
			// state5.
			manager.CallScene(5, "given");
			manager.CallScene(6);
			Assert.Equal(5, manager.GetReturnSceneNo());
			// Reading the return number twice gives 5 both times, so reading does not pop.
			Assert.Equal(5, manager.GetReturnSceneNo());
			Assert.True(manager.ReturnScene());
			// Count - 2 skips the unload of the scene being left, which is logged after the load.
			Assert.Equal("5:load state5", factory.Log[factory.Log.Count - 2]);
			Assert.True(manager.ReturnScene());
			Assert.Equal("4:load given", factory.Log[factory.Log.Count - 2]);
			// With the stack empty, PopScene and ReturnScene both return false.
			Assert.False(manager.PopScene());
			Assert.False(manager.ReturnScene());
		}

		class Actor : rIActor
		{
			public float Total;
			public void Update(float delta) { Total += delta; }
		}

		[Fact]
		public void ActorsUpdateUntilRemoved()
		{
			var manager = new rActorManager();
			var a = new Actor();
			var b = new Actor();
			manager.Regist(a, 0);
			manager.Regist(b, 1);
			manager.Update(0.25f);
			// a is removed after one update of 0.25, so only b sees the second: 0.25 + 0.5 = 0.75.
			manager.Remove(a);
			manager.Update(0.5f);
			Assert.Equal(0.25f, a.Total);
			Assert.Equal(0.75f, b.Total);
		}

		[Fact]
		public void BasicInputAsksItsHandlers()
		{
			var asked = new List<string>();
			var input = new rBasicInput();
			input.IsUpHndl += () => { asked.Add("up"); return true; };
			input.IsDownHndl += () => { asked.Add("down"); return false; };
			input.IsLeftHndl += () => { asked.Add("left"); return true; };
			input.IsRightHndl += () => { asked.Add("right"); return false; };
			input.IsDecideHndl += () => { asked.Add("decide"); return true; };
			input.IsCancelHndl += () => { asked.Add("cancel"); return false; };
			input.UseHndl += () => asked.Add("use");

			// Each query returns its own handler's result and calls it exactly once, in the order
			// asked.
			Assert.Equal(new[] { true, false, true, false, true, false },
			             new[] { input.IsUp(), input.IsDown(), input.IsLeft(), input.IsRight(), input.IsDecide(), input.IsCancel() });
			input.Use();
			Assert.Equal(new[] { "up", "down", "left", "right", "decide", "cancel", "use" }, asked);
		}
	}
}

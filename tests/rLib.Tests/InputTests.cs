/*
 * Drives the input classes through a booted test game. Each test injects touch or pad data with
 * Touch.SetData or GamePad.SetData, steps one frame, and reads back what the pad, touch
 * controller, button, page list, scroll list or debug window made of it. Touch objects register on
 * the shared controller and are removed in finally blocks, so a failed assertion does not leave
 * them receiving later tests' touches. Positions are written as pixels of a 960×544 screen and
 * converted to the centred, normalised form the touch data carries.
 */
using System;
using System.Collections.Generic;
using Alvanix.rLib;
using Alvanix.rLib.Debug;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Xunit;

namespace rLib.Tests
{
	public class InputTests
	{
		/// <summary>
		/// Divides by the screen size and shifts so the screen centre is zero. For example, (120,
		/// 136) becomes (0.125 − 0.5, 0.25 − 0.5) = (−0.375, −0.25).
		/// </summary>
		private static TouchData Finger(int id, TouchStatus status, float x, float y)
		{
			return new TouchData { ID = id, Status = status, X = x / 960 - 0.5f, Y = y / 544 - 0.5f };
		}

		/// <summary>
		/// Called with no fingers, this gives an empty frame, which the tests use to end a touch
		/// before the next one starts.
		/// </summary>
		private static void Give(TestGame game, params TouchData[] fingers)
		{
			Touch.SetData(0, fingers);
			game.Frame();
		}

		[Fact]
		public void PadReportsTrigScanAndFreeFromThePad()
		{
			var game = TestGame.Boot();
			// Trig holds buttons newly pressed this frame. On the next frame Cross is still down
			// and moves to Scan, while the released Left shows in Free.
			GamePad.SetData(0, GamePadButtons.Cross | GamePadButtons.Left);
			game.Frame();
			Assert.Equal(rPadState.Cross | rPadState.Left, game.Pad.Trig);
			GamePad.SetData(0, GamePadButtons.Cross);
			game.Frame();
			Assert.Equal((rPadState)0, game.Pad.Trig);
			Assert.Equal(rPadState.Cross, game.Pad.Scan);
			Assert.Equal(rPadState.Left, game.Pad.Free);
			// With the extra arguments the test expects Used to be set, and reads 0.5 back as the
			// left stick X and −0.25 as the right stick Y.
			GamePad.SetData(0, GamePadButtons.Cross, true, 0.5f, 0, 0, -0.25f);
			game.Frame();
			Assert.True(game.Pad.Used);
			Assert.Equal(new[] { 0.5f, -0.25f }, new[] { game.Pad.analogLeftX, game.Pad.AnalogRightY });
			GamePad.SetData(0, 0);
		}

		[Fact]
		public void PadRepeatsAfterSixtyFramesThenEveryFiveAndTracksHoldTime()
		{
			GamePad.SetData(0, 0);
			var pad = new rInputPad();
			// The pad gets one update with nothing held first, so the Circle press below counts as
			// a new press on the loop's first frame.
			pad.Init(0);
			pad.Update(0);
			GamePad.SetData(0, GamePadButtons.Circle);
			var fired = new List<int>();
			for (int frame = 0; frame < 74; frame++)
			{
				// Repeat fires on the press (frame 0), then at frame 61, then every sixth frame
				// (67, 73). Seventy-four updates of 0.5 s give a hold time of 37.
				pad.Update(0.5f);
				if (pad.Repeat.HasFlag(rPadState.Circle)) fired.Add(frame);
			}
			Assert.Equal(new[] { 0, 61, 67, 73 }, fired);
			Assert.Equal(37f, pad.GetHoldTime(rPadState.Circle));

			GamePad.SetData(0, 0);
			pad.Update(0.5f);
			// The first update after release still reports 37; only the second reads 0.
			Assert.Equal(37f, pad.GetHoldTime(rPadState.Circle));
			pad.Update(0.5f);
			Assert.Equal(0f, pad.GetHoldTime(rPadState.Circle));
			GamePad.SetData(0, GamePadButtons.Circle);
			// A new press after release fires Repeat at once, without waiting out the initial
			// delay.
			pad.Update(0.5f);
			Assert.Equal(rPadState.Circle, pad.Repeat);
			GamePad.SetData(0, GamePadButtons.Enter | GamePadButtons.Back);
			pad.Update(0.5f);
			pad.Update(0.25f);
			// Enter and Back are both held through 0.5 + 0.25 = 0.75 s, while the released Circle
			// reads 0.
			Assert.Equal(new[] { 0.75f, 0.75f, 0f }, new[] { pad.GetHoldTime(rPadState.Enter), pad.GetHoldTime(rPadState.Back), pad.GetHoldTime(rPadState.Circle) });
			GamePad.SetData(0, 0);
		}

		[Fact]
		public void TouchesReachTheObjectWhoseColliderHoldsThem()
		{
			var game = TestGame.Boot();
			var events = new List<string>();
			var target = new rTouchObject();
			// The rect spans x 100–150 and y 100–150, so a finger at (120, 136) lands inside it.
			target.Collider.rect = new rRect(100, 100, 50, 50);
			target.OnTouchDownEvent += d => events.Add("down " + d.hitPos.x + "," + d.hitPos.y);
			target.OnTouchSlideEvent += d => events.Add("slide " + d.touch.phase + " " + d.touch.deltaPosition.x + "," + d.touch.deltaPosition.y + " " + d.touch.originPos.x + "," + d.touch.originPos.y);
			target.OnTouchUpEvent += d => events.Add("up " + (d != null ? d.target == target : false));
			target.OnCursorInEvent += d => events.Add("in");
			target.OnCursorOnEvent += d => events.Add("on");
			target.OnCursorOutEvent += d => events.Add("out " + (d.target == target));
			rTouchController.I.Regist(target);
			try
			{
				Give(game, Finger(1, TouchStatus.Down, 120, 136));
				Assert.Same(target, rTouchController.I.GetTouchObject(0));
				// The first finger's object is reported in slot 0; unused slot 3 reports null.
				Assert.Null(rTouchController.I.GetTouchObject(3));
				Give(game, Finger(1, TouchStatus.Move, 120, 136));
				Give(game, Finger(1, TouchStatus.Move, 240, 136));
				Give(game, Finger(1, TouchStatus.Up, 240, 136));
				Give(game, Finger(2, TouchStatus.Down, 10, 10));
				Give(game);
				// Expected trace: down reports the hit position, then "in". A Move with no change
				// is Stationary with a 0,0 delta, then "on". Moving to 240 is Moved by 120 from
				// origin 120, which leaves the rect and gives "out". The later up fires with no
				// data naming this target. Finger 2 at (10,10) misses and adds nothing.
				Assert.Equal(new[] { "down 120,136", "in", "slide Stationary 0,0 120,136", "on", "slide Moved 120,0 120,136", "out True", "up False" }, events);
				Assert.False(rTouchController.I.isTouchObject);

				events.Clear();
				Give(game, Finger(3, TouchStatus.Down, 150, 136));
				// A canceled touch raises no up event, and the Skip touch below adds nothing, so
				// only "down" and "in" are recorded.
				Give(game, Finger(3, TouchStatus.Canceled, 150, 136));
				Give(game, new TouchData { ID = 4, Status = TouchStatus.Down, Skip = true });
				Give(game);
				Assert.Equal(new[] { "down 150,136", "in" }, events);
				// After an empty frame the touch count is zero and the input is not flagged
				// invalid.
				Assert.True(game.Touch.Invalid == false && game.Touch.TouchCount == 0);

				// two fingers on two objects, the first lifted first: the second keeps its slot
				var other = new rTouchObject();
				other.Collider.rect = new rRect(300, 100, 50, 50);
				var second = new List<string>();
				other.OnTouchDownEvent += d => second.Add("down");
				other.OnTouchSlideEvent += d => second.Add("slide " + d.touch.position.x);
				other.OnTouchUpEvent += d => second.Add("up " + (d != null));
				rTouchController.I.Regist(other);
				// Finger 6 at x 320 falls inside the second rect (x 300–350). Lifting finger 5
				// empties slot 0, while finger 6 keeps its own slot and still gets its slides and
				// its up.
				Give(game, Finger(5, TouchStatus.Down, 120, 136), Finger(6, TouchStatus.Down, 320, 136));
				Give(game, Finger(5, TouchStatus.Up, 120, 136), Finger(6, TouchStatus.Move, 330, 136));
				Give(game, Finger(6, TouchStatus.Move, 340, 136));
				Assert.Null(game.Touch.GetTouch(0));
				Give(game, Finger(6, TouchStatus.Up, 340, 136));
				Give(game);
				// The second object is removed inside the try; only the first target is left for
				// the finally block.
				rTouchController.I.Remove(other);
				Assert.Equal(new[] { "down", "slide 330", "slide 340", "up True" }, second);
			}
			finally
			{
				rTouchController.I.Remove(target);
			}
		}

		[Fact]
		public void ColliderIsMappedThroughItsCameraBeforeTheHitTest()
		{
			var game = TestGame.Boot();
			var camera = new rCamera();
			camera.SetViewPort(new rRect(0, 0, 960, 544));
			// With a centred, y-up camera, the collider rect (0,0,100,50) maps to pixels x 480–580
			// and y 222–272. A finger at (500, 300) therefore misses and one at (500, 240) hits,
			// giving one down.
			camera.SetOrthographic(-480, 480, -272, 272, -1, 1);
			int downs = 0;
			var target = new rTouchObject { Camera = camera };
			target.Collider.rect = new rRect(0, 0, 100, 50);
			target.OnTouchDownEvent += d => downs++;
			rTouchController.I.Regist(target);
			try
			{
				Give(game, Finger(1, TouchStatus.Down, 500, 300));
				// The empty frames end each touch, so the second finger counts as a fresh press.
				Give(game);
				Give(game, Finger(2, TouchStatus.Down, 500, 240));
				Give(game);
				Assert.Equal(1, downs);
			}
			finally
			{
				rTouchController.I.Remove(target);
			}
		}

		[Fact]
		public void ButtonSetsPushHoldReleaseAndDrop()
		{
			var game = TestGame.Boot();
			// The collider covers the top-left quarter of the screen, 240 × 136 pixels.
			var button = new rButton { Collider = new rCollider { rect = new rRect(0, 0, 240, 136) } };
			rTouchController.I.Regist(button);
			try
			{
				Give(game, Finger(1, TouchStatus.Down, 120, 68));
				// The button starts disabled, so a touch on it does not set push until
				// SetEnable(true).
				Assert.False(button.push);
				button.SetEnable(true);
				// This empty frame ends the finger that arrived while the button was disabled, so
				// the next Down counts as a fresh press.
				Give(game);
				Give(game, Finger(1, TouchStatus.Down, 120, 68));
				Assert.True(button.push && !button.hold);
				Give(game, Finger(1, TouchStatus.Up, 120, 68));
				// Lifting inside the rect sets both release and drop and clears push.
				Assert.True(button.release && button.drop && !button.push);

				Give(game, Finger(2, TouchStatus.Down, 120, 68));
				Give(game, Finger(2, TouchStatus.Move, 130, 68));
				// On a touch's second frame inside the rect, hold is set and push is clear.
				Assert.True(button.hold && !button.push);
				Give(game, Finger(2, TouchStatus.Up, 130, 68));
				Assert.True(button.drop && button.release);

				// a game updates its buttons once a frame, after reading them
				var actors = new rActorManager();
				actors.Regist(button, 0);
				var seen = new List<string>();
				// Each frame records the flags before the actor manager updates the button, so the
				// next entry shows what that frame's touch produced.
				game.OnUpdate = g => { seen.Add(button.push + " " + button.release + " " + button.drop); actors.Update(1 / 60f); };
				Give(game);
				Give(game, Finger(3, TouchStatus.Down, 120, 68));
				Give(game, Finger(3, TouchStatus.Move, 300, 68));
				Give(game, Finger(3, TouchStatus.Up, 300, 68));
				Give(game, Finger(4, TouchStatus.Down, 120, 68));
				Give(game, Finger(4, TouchStatus.Up, 120, 68));
				Give(game);
				// Reading in order: the leftover release and drop from finger 2; a press; a move
				// off the button clears everything; lifting off the button sets drop without
				// release; a press; a lift on the button sets both; and an empty frame clears the
				// flags once they were read.
				Assert.Equal(new[] { "False True True", "True False False", "False False False", "False False True",
				                     "True False False", "False True True", "False False False" }, seen);
			}
			finally
			{
				rTouchController.I.Remove(button);
			}
		}

		[Fact]
		public void PageListMovesItsCursorWithWrapAndPages()
		{
			var list = new rPageList();
			// The list is disposed explicitly at the end, so its finalizer is suppressed.
			GC.SuppressFinalize(list);
			var cursors = new List<int>();
			var shown = new List<int>();
			list.OnItemCursorHndl += (l, no) => { cursors.Add(no); return true; };
			list.OnItemSetHndl += (l, no) => { shown.Add(no); return true; };
			// Three columns by two rows give six items a page, so ten items make two pages and
			// SetPage(0) fills six. Right wraps within a row (0, 1, 2, 0) and Down/Up wrap between
			// rows (0, 3, 0, 3).
			list.Initialize(3, 2, new rVector2(100, 50), rPageList.SelectStyle.Touch, null);
			list.ItemNum = 10;
			Assert.True(list.SetPage(0));
			Assert.Equal(2, list.PageNum);
			Assert.Equal(6, shown.Count);

			list.Right();
			list.Right();
			list.Right();
			list.Down();
			list.Down();
			list.Up();
			Assert.Equal(new[] { 1, 2, 0, 3, 0, 3 }, cursors);
			list.NextPage();
			list.CursorItem(2);
			// Page 1 holds items 6–9. Column 2 has nothing below item 8, so Down lands on 9; the
			// two Ups then go from 9 to 6 and wrap back to 9.
			list.Down();
			Assert.Equal(9, list.CursorNo);
			list.Up();
			list.Up();
			Assert.Equal(9, list.CursorNo);
			// With seven items, page 1 holds only item 6, so Right and Left leave the cursor on
			// it.
			list.ItemNum = 7;
			list.CursorItem(0);
			list.Right();
			Assert.Equal(6, list.CursorNo);
			list.Left();
			Assert.Equal(6, list.CursorNo);
			list.ItemNum = 10;
			list.PrevPage();
			// Column 0, row 1 on page 0 is item 3.
			list.CursorItem(0, 1);
			Assert.Equal(3, list.CursorNo);

			Assert.True(list.NextPage());
			// NextPage keeps the cursor's slot: slot 3 on page 1 is item 9. Down then wraps to row
			// 0, item 6, and a NextPage from the last page wraps to page 0.
			Assert.Equal(9, list.CursorNo);
			list.Right();
			list.Left();
			Assert.Equal(9, list.CursorNo);
			list.Down();
			Assert.Equal(6, list.CursorNo);
			Assert.True(list.NextPage());
			Assert.Equal(0, list.Page);
			rRect rect;
			// Slot 4 is column 1, row 1, so its rect is (100, 50) with the 100 × 50 item size.
			// Slot 6 lies past the page's six slots, so the call returns false.
			Assert.True(list.GetItemRect(4, out rect));
			Assert.Equal(new rRect(100, 50, 100, 50).ToString(), rect.ToString());
			Assert.False(list.GetItemRect(6, out rect));
			list.Dispose();
		}

		[Fact]
		public void TouchingAPageListItemMovesTheCursorThenSelectsIt()
		{
			var game = TestGame.Boot();
			var list = new rPageList();
			GC.SuppressFinalize(list);
			var log = new List<string>();
			list.OnItemCursorHndl += (l, no) => { log.Add("cursor " + no); return true; };
			list.OnItemSelectHndl += (l, no) => { log.Add("select " + no); return true; };
			list.Initialize(3, 2, new rVector2(100, 50), rPageList.SelectStyle.Touch, null);
			list.SetPage(0);
			// Placed at (0, 68), slot 4 covers x 100–200 and y 118–168, so taps at (150, 136) fall
			// on it. In Touch style, the first tap moves the cursor and a second tap on the cursor
			// item selects it.
			list.SetPosition(new rVector2(0, 68), rAnchor.At.UpperLeft);
			list.Start();
			try
			{
				Give(game, Finger(1, TouchStatus.Down, 150, 136));
				Give(game, Finger(1, TouchStatus.Up, 150, 136));
				Give(game, Finger(2, TouchStatus.Down, 150, 136));
				Give(game);
				Assert.Equal(new[] { "cursor 4", "select 4" }, log);

				// a release list given a finger lifted away from every item selects nothing
				var released = new rPageList();
				GC.SuppressFinalize(released);
				released.OnItemSelectHndl += (l, no) => { log.Add("release " + no); return true; };
				released.Initialize(3, 2, new rVector2(100, 50), rPageList.SelectStyle.Release, null);
				released.SetPage(0);
				released.SetPosition(new rVector2(0, 300), rAnchor.At.UpperLeft);
				released.Start();
				// This finger goes down on slot 0 of a Release-style list and lifts at (700, 500),
				// away from every item, so the log keeps its two earlier entries.
				Give(game, Finger(3, TouchStatus.Down, 50, 320));
				Give(game, Finger(3, TouchStatus.Move, 700, 500));
				Give(game, Finger(3, TouchStatus.Up, 700, 500));
				Give(game);
				released.Dispose();
				Assert.Equal(2, log.Count);
			}
			finally
			{
				list.Dispose();
			}
		}

		/// <summary>
		/// Records each data index the scroll list asks it to put into a row.
		/// </summary>
		class Rows : IScrollListDataController
		{
			public readonly List<string> Filled = new List<string>();
			public void SetListData(rListContent li, int dataNum) { Filled.Add(dataNum.ToString()); }
		}

		[Fact]
		public void SettingTopRefillsEachRow()
		{
			var rows = new Rows();
			var list = new rScrollList { controller = rows };
			list.list.Add(new rListContent());
			list.list.Add(new rListContent());
			list.top = 5;
			// Top 5 with two rows fills indexes 5 and 6. Setting the same value again fills
			// nothing more.
			list.top = 5;
			Assert.Equal(new[] { "5", "6" }, rows.Filled);
		}

		[Fact]
		public void DebugWindowOpensLaysOutMovesFocusAndChangesValues()
		{
			var game = TestGame.Boot();
			var keys = new HashSet<string>();
			var input = new rBasicInput();
			// Each handler reports whether its key is in the set, and UseHndl empties the set, so
			// each simulated key acts for one Controll pass only.
			input.IsUpHndl += () => keys.Contains("up");
			input.IsDownHndl += () => keys.Contains("down");
			input.IsLeftHndl += () => keys.Contains("left");
			input.IsRightHndl += () => keys.Contains("right");
			input.IsDecideHndl += () => keys.Contains("decide");
			input.IsCancelHndl += () => keys.Contains("cancel");
			input.UseHndl += () => keys.Clear();
			Action<rWindow, string> press = (w, key) => { keys.Add(key); w.Controll(input); };

			var root = new rWindow("Root");
			// The test later expects the first four floats of the panel's colour stream to equal
			// this vector.
			root.SetRootInfo(new rFont(FontAlias.System, 10, rFontStyle.Regular), input, new rVector4(0, 0, 0.5f, 0.5f), rColors.White);
			var label = new rLabel("Label");
			var check = new rCheckBox("Check", false);
			var combo = new rComboBox("Combo", "A", "B", "C");
			var number = new rIntValue("Int", 0, 10, 3);
			var real = new rFloatValue("Float", 0, 1, 0.5f);
			var changes = new List<string>();
			var sub = new rWindow("Sub");
			foreach (rComponent c in new rComponent[] { label, check, combo, number, real, sub })
			{
				root.Add(c);
				c.ChangeEv += x => changes.Add(x.Name + "=" + x.Value);
			}

			// Decide opens the window. With the size-10 font, rows are laid out 10 apart (Check at
			// 15, Combo at 25).
			press(root, "decide");
			Assert.True(root.IsOpen);
			Assert.Equal(15, check.Position.y);
			Assert.Equal(25, combo.Position.y);
			Assert.Equal(new rVector2(40, 10), check.Size);
			Assert.Equal(new rVector2(50, 95), root.Size);

			press(root, "down");
			press(root, "right");
			press(root, "down");
			press(root, "left");
			press(root, "down");
			for (int i = 0; i < 4; i++) press(root, "right");
			press(root, "down");
			press(root, "left");
			press(root, "up");
			// Per the expected changes: Right toggles Check, Left wraps Combo back to index 2,
			// four Rights step Int by 3 to 3, 6 and 9 and then wrap to 0, and Left wraps Float to
			// 1. Up returns focus to the Int item.
			Assert.Equal(new[] { "Check=True", "Combo=2", "Int=3", "Int=6", "Int=9", "Int=0", "Float=1" }, changes);
			Assert.Same(number, root.Focus);

			rGraphics.I.Camera = new rCamera();
			root.Render();
			var draws = game.Gc.Draws;
			// panel, outline, focus bar, then six names and four values
			Assert.Equal(13, draws.Count);
			Assert.Equal(DrawMode.TriangleFan, draws[0].Mode);
			Assert.Equal(new float[] { 0, 0, 0.5f, 0.5f }, new ArraySegment<float>(draws[0].Buffer.GetVertices(1), 0, 4).ToArray());
			// The outline takes five vertices: four corners plus a repeat of the first to close
			// the loop.
			Assert.Equal(5, draws[1].Count);
			Assert.All(draws.GetRange(3, 10), d => Assert.Same(rGraphics.I.SpriteColorShader.shader, d.Shader));
			var at = Env.UniformM(rGraphics.I.SpriteColorShader, 0);
			Assert.Equal(new[] { 5f, sub.Position.y }, new[] { at.M41, at.M42 });

			press(root, "cancel");
			Assert.False(root.IsOpen);
			root.Render();
			// Once closed, rendering adds no draws, so the count stays at 13.
			Assert.Equal(13, draws.Count);

			var empty = new rWindow("Empty");
			press(empty, "decide");
			press(empty, "up");
			press(empty, "down");
			Assert.True(empty.IsOpen);
			// A window with no children still opens, but up and down find nothing to focus.
			Assert.Null(empty.Focus);
		}
	}
}

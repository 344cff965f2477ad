// Analytics: the game's events are queued and reach the Flurry stand-in one per frame, in the order they happened.
using System.Collections.Generic;
using System.Linq;
using BagIt.Player;
using UnityEngine;
using Xunit;

namespace BagIt.Tests
{
	public class AnalyticsTests
	{
		/// <summary>
		/// Only the event names, in the order FlurryBinding recorded them.
		/// </summary>
		static List<string> Logged()
		{
			return FlurryBinding.LoggedEvents.Select(e => e.name).ToList();
		}

		[Fact]
		public void EventsReachFlurryOnePerFrameInOrder()
		{
			Game.Boot();
			// Drops what Boot logged, so the loop below waits only on events that come after it.
			FlurryBinding.LoggedEvents.Clear();
			// Runs one frame at a time, at most 300, and stops on the frame that logs "State :
			// Exit : Start"; the check below then shows the next event has not come in that same
			// frame.
			for (int frame = 0; frame < 300 && !Logged().Contains("State : Exit : Start"); frame++)
				Engine.RunFrames(1);
			Assert.DoesNotContain("State : Enter : Main Menu", Logged());
			// The exit event's Time parameter must parse as a whole number from 0 to 60.
			Assert.InRange(int.Parse(FlurryBinding.LoggedEvents.Last().parameters["Time"]), 0, 60);
			Engine.RunFrames(1);
			Assert.Equal("State : Enter : Main Menu", Logged().Last());

			// Lets earlier events drain, so what is logged after the clear starts with the two
			// taps.
			Engine.RunFrames(100);
			FlurryBinding.LoggedEvents.Clear();
			Assert.StartsWith("tapped", Fingers.Tap("Options_Button"));
			Assert.StartsWith("tapped", Fingers.Tap("Sound_Button"));
			Engine.SendApplicationPause(true);
			// No frame runs after the pause, yet the list already holds at least ten events, so
			// the pause sends its queued events at once.
			List<string> logged = Logged();
			Assert.Equal(new[] { "Button : Options", "Button : SoundOff", "State : Exit : Main Menu", "State : Enter : Suspend", "Session : End" }, logged.Take(5));
			// The ninth and tenth events, indexes 8 and 9.
			Assert.Equal(new[] { "Session : Type Play Count : 03 ULB", "Session : Type Play Count : 04 ENR" }, logged.Skip(8).Take(2));
			Assert.Equal("Meta", logged.Last());
			Assert.Equal("English", FlurryBinding.LoggedEvents.Last().parameters["Language"]);
			// Resumes, so the game is not left suspended.
			Engine.SendApplicationPause(false);
		}
	}
}

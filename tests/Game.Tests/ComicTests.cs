using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ComicTests : GameTest
	{
		static readonly string[] Lines =
		{
			"sound: 1 - Bravo, what a nice job!",
			"sound: 2 - But you will be even better",
			"sound: 3 - I'm coach Amanda",
			"sound: 1 - Wow, that's my dream place!",
			"sound: 2 - Yes, sure! Count me in",
			"log: loading: Map",
		};

		/// <summary>
		/// Index of the first trace line starting with the text, or -1 if none does.
		/// </summary>
		static int At(string text) { return Host.TraceLines.FindIndex(l => l.StartsWith(text)); }

		[Fact]
		public void ComicPlaysItsLinesInTurnThenAsksForMapAndSavesStory()
		{
			Load("Comic");
			Run(1.1f);
			Assert.Equal(new Vector3(-1.7f, -3.2f, 0), Find("C19Girl").transform.localPosition);
			Assert.Equal(1, PlayerPrefs.GetInt("story"));
			Run(19);
			Assert.Equal("Yes, sure!\nCount me in.", Find("Girl").transform.Find("Dialog/Txt").GetComponent<TextMesh>().text);
			// The girl's bubble is open with its left tail; the coach's closed after his last line.
			Assert.Equal(Vector3.one * 1.5f, Find("Girl").transform.Find("Dialog").localScale);
			Assert.True(Find("Girl").transform.Find("Dialog/Left").gameObject.activeSelf);
			Assert.Equal(Vector3.zero, Find("Coatch").transform.Find("Dialog").localScale);
			// At 20.1 seconds the last line is up but the map is not yet asked for; five more
			// seconds bring it.
			Assert.DoesNotContain("scene requested: Map", Host.TraceLines);
			Run(5);
			int[] at = Lines.Select(At).ToArray();
			// A -1 would be a line that was never traced.
			Assert.DoesNotContain(-1, at);
			// Indices already ascending means the lines were traced in the list's order.
			Assert.Equal(at.OrderBy(i => i), at);
			Assert.Equal(new[] { "Comic", "Map" }, Host.ScenesLoaded.ToArray());
			NoExceptions();
		}

		[Fact]
		public void SkipPopsInThenGoesToMapEarlyAndOnlyOnce()
		{
			Load("Comic");
			Run(3.4f);
			Assert.Equal(Vector3.zero, Find("BtnSkip").transform.localScale);
			Run(0.6f);
			Tap("BtnSkip");
			// The second tap must not start a second load of Map.
			Tap("BtnSkip");
			Run(3);
			Assert.Equal(1, CountTraced("log: loading: Map"));
			// Skipping at 4 seconds comes before the second line is ever said.
			Assert.False(Traced(Lines[1]));
			Assert.Equal(new[] { "Comic", "Map" }, Host.ScenesLoaded.ToArray());
			NoExceptions();
		}

		[Fact]
		public void TapMovesOnToTheNextLineOnlyOnceItHasShownASecond()
		{
			Load("Comic");
			Run(3);
			// After 3 seconds the first line has shown long enough, so the tap brings the second
			// at once.
			Tap("BtnShow");
			Assert.True(Traced(Lines[1]));
			// This tap comes less than a second after the second line, so it is ignored.
			Tap("BtnShow");
			Assert.False(Traced(Lines[2]));
			Run(30);
			// The first schedule was cancelled: every line and the Loading come once, in order.
			Assert.All(Lines, l => Assert.Equal(1, CountTraced(l)));
			int[] at = Lines.Select(At).ToArray();
			Assert.Equal(at.OrderBy(i => i), at);
			NoExceptions();
		}

		[Fact]
		public void HomePagePlayGoesThroughComicToMapThenStraightToMap()
		{
			Load("HomePage");
			Run(13);
			Tap("BtnObj");
			Run(27);
			Assert.Equal(new[] { "HomePage", "Comic", "Map" }, Host.ScenesLoaded.ToArray());
			// The story is saved now, so the same path skips the comic.
			Load("HomePage");
			Run(13);
			Tap("BtnObj");
			Run(3);
			Assert.Equal(new[] { "HomePage", "Comic", "Map", "HomePage", "Map" }, Host.ScenesLoaded.ToArray());
			NoExceptions();
		}
	}
}

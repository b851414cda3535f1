/*
 * Drives Race through text commands and asserts on the printed screen, the console output and the
 * saved prefs. The constructor captures the console, clears prefs, resets Timer.isFinished and the
 * time scale, and points the score URL at a local address where posting is expected to fail. It
 * then loads level 1, so each test starts from a fresh race built on shared static state.
 */
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// The 4.5 s wait gets past the countdown, which CountdownThenGo shows ending by 4 s, so the
	/// checkpoint and finish count.
	/// </summary>
	const string Finish = "wait 4.5|checkpoint|finish";
	readonly StringWriter output = new();

	public RaceTests()
	{
		Console.SetOut(output);
		PlayerPrefs.prefs.Clear();
		Timer.isFinished = false;
		Time.timeScale = 1;
		Race.url = "http://127.0.0.1:9/?";
		Load("Hyra");
	}

	static void Load(string car)
	{
		Race.car = car;
		Race.Load(1);
	}

	/// <summary>
	/// Plays each '|'-separated command and returns only the last screen.
	/// </summary>
	static string Play(string lines)
	{
		foreach (var line in lines.Split('|'))
			Race.Play(line);
		return Race.Screen();
	}

	[Fact]
	public void CountdownThenGo()
	{
		// Each "wait 1" is 10 frames, and the countdown text appears on the line before
		// "Personal".
		foreach (var shown in "3 2 1 GO!".Split(' '))
			Assert.Contains("\n" + shown + "\nPersonal", Play("wait 1"));
		Assert.DoesNotContain("GO!", Play("wait 1"));
		Assert.True(GameObject.FindWithTag("Car").GetComponent("Drivetrain") is Drivetrain { CanGO: true });
	}

	[Fact]
	public void ClockRunsUntilFinishAfterLastCheckpoint()
	{
		// Before GO, CanGO is false, so checkpoint and finish are ignored and the clock still
		// shows 0.
		Assert.Contains("Time elapsed\n0\n", Play("checkpoint|finish|wait 3.8"));
		Assert.Contains("Time elapsed\n0.9", Play("wait 1"));
		// Finishing without passing the checkpoint again does not end the race. After it does end,
		// the time no longer changes.
		Play("finish");
		Assert.False(Timer.isFinished);
		var time = Play("checkpoint|finish");
		Assert.Equal(time, Play("wait 1"));
	}

	[Fact]
	public void NewRecordTakesName()
	{
		var screen = Play(Finish);
		Assert.Contains("New record! You completed the race in " + PlayerPrefs.GetFloat("Hyra") + " ", screen);
		// The name field keeps 10 characters: "Annabelle Smith" becomes "Annabelle ".
		Assert.Contains("<Annabelle >", Play("type Annabelle Smith"));
		Assert.DoesNotContain("<", Play("key Return|wait 0.1"));
		Assert.DoesNotContain("[OK]", Play("click OK|wait 0.1"));
		Assert.Contains("error posting the high score", output.ToString());
	}

	[Fact]
	public void SlowerRaceIsNoRecord()
	{
		PlayerPrefs.SetFloat("Hyra", 0.1f);
		Assert.Contains("You completed the race in  ", Play(Finish));
		Play("click OK|wait 0.1");
		Assert.Empty(output.ToString());
	}

	[Fact(Timeout = 9000)]
	public async Task RecordIsPostedWithHash()
	{
		// Checks Md5Sum against the well-known MD5 digest of "abc".
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5.Md5Sum("abc"));
		var listener = new System.Net.HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:8123/");
		listener.Start();
		Race.timer.addScoreUrl = "http://127.0.0.1:8123/?";
		Play(Finish + "|type Ann|click OK");
		var score = PlayerPrefs.GetFloat("Hyra");
		// The hash covers the car object's name, the player name, the score and a key string,
		// joined in that order.
		Assert.Equal("/?name=Ann&score=" + score + "&car=Hyra(Clone)&hash=" + Md5.Md5Sum("Hyra(Clone)Ann" + score + "YOUR_SECRET_KEY"), (await listener.GetContextAsync()).Request.RawUrl);
	}

	[Fact]
	public void MenuPausesTheRace()
	{
		// Opening the menu at 0.5 s freezes the countdown at 3.
		Assert.Contains("\n3\n", Play("wait 0.5|click Menu|wait 5"));
		Assert.True(AudioListener.pause);
		var paused = Play("click RETURN|wait 4.5|click Menu|wait 0.1");
		Assert.Equal(paused, Play("wait 2"));
		Assert.NotEqual(paused, Play("click RETURN|wait 1|click Menu|wait 0.1"));
	}

	[Fact]
	public void PlayAgainThenLeaveToMainMenu()
	{
		Play(Finish + "|click OK|click PLAY AGAIN");
		Assert.Contains("Personal Best: " + PlayerPrefs.GetFloat("Hyra"), Play("wait 0.1"));
		// Leaving from the finish screen loads level 7, and its Menu button loads level 0.
		Assert.StartsWith("level 7", Play(Finish + "|click OK|click TO MENU"));
		Assert.StartsWith("level 0", Play("click Menu"));
	}

	[Theory]
	[InlineData("Onda", "Track1")]
	[InlineData("Pem", "Track2")]
	public void PersonalBestAndTrackOfTheCar(string car, string track)
	{
		// A saved best shows on screen, and the car's name decides which track stays active.
		PlayerPrefs.SetFloat(car, 7);
		Load(car);
		var screen = Play("wait 0.1");
		Assert.Contains("Personal Best: 7", screen);
		Assert.Contains("Tracks, " + track + "\n", screen);
	}
}

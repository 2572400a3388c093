/*
 * The day/night cycle is tested here: time-of-day changes and their sun, moon, light and tint
 * effects, along with the storm, owl and cutscene effects. Each test continues a save written by
 * SavedAt at a chosen time, fraction and node, then waits simulated seconds. Continue checks the
 * log to confirm the section began at the wanted node before the test goes on. Several tests call
 * DayToNight directly to check the order between a fade ending and ReadyToAdvanceTime, and to
 * check what a new transition does to the tweens of the one before.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DayNightEffectsTests
{
	/// <summary>A run continued (CONTINUE, the first start-menu entry) from a save the game's SaveData.Save wrote.</summary>
	private static GameRun Continue(TimeOfDay time, float fraction, ConversationKey section, string key = "Start")
	{
		// SavedAt writes the save in a separate run, so this run starts from the saved time,
		// fraction and node.
		GameRun run = new GameRun(GameRun.SavedAt(section, time, fraction, key));
		// Space picks CONTINUE. The log check stops the test early if the save was not picked up.
		run.ToStartMenu().Do("press Space", "wait 1");
		Assert.Contains("starting " + section + " at " + key, run.Log);
		return run;
	}

	[Fact]
	public void TimeOfDayChoiceAndDaysEndBringTheNightWithSunMoonAndTints()
	{
		using (GameRun run = Continue(TimeOfDay.Sunrise, 0.99f, ConversationKey.PlayAGame))
		{
			DayToNight dayToNight = run.Find<DayToNight>();
			AudioSource radio = run.Find<Radio>().GetComponent<AudioSource>();
			run.Do("wait 10");
			Assert.True(radio.isPlaying);
			Assert.Contains(radio.clip.name, new[] { "radio1", "radio2", "static" });
			Assert.Equal(TimeOfDay.Sunrise, dayToNight.CurrentTime);

			// The first choice stops the radio. The second ends PlayAGame and readies time to
			// advance, so the sunrise, already at 0.99, gives way to Sunset: the sun is hidden and
			// the particles start.
			run.Do("press LeftArrow", "wait 15");
			Assert.False(radio.isPlaying);
			run.Do("press LeftArrow", "wait 10");
			Assert.Contains("READY TO ADVANCE TIME", run.Log);
			Assert.Contains("section over! PlayAGame", run.Log);
			Assert.Equal(TimeOfDay.Sunset, dayToNight.CurrentTime);
			Assert.False(run.Find<SettingSun>().GetComponent<MeshRenderer>().enabled);
			Assert.True(run.Find<DayToNightParticleTrigger>().GetComponent<ParticleSystem>().isPlaying);

			RisingMoon moon = run.Find<RisingMoon>();
			// The sea's tint is read before the night fade so the later check can see its blue
			// fall.
			Color sea = run.Find<TintColorOverTime>().GetComponent<MeshRenderer>().materials[0].GetColor("_TintColor");
			run.Do("wait 55");
			// After 55 s more, the light must be at the night level to three decimal places.
			Assert.Equal(dayToNight.NightLightIntensity, dayToNight.SunLight.GetComponent<Light>().intensity, 3);
			Assert.True(moon.transform.localPosition.y > 0f);
			Assert.True(run.Find<TintColorOverTime>().GetComponent<MeshRenderer>().materials[0].GetColor("_TintColor").b < sea.b);
			Assert.True(run.Find<TintImageOverTime>().GetComponent<Image>().color.r < 0.5f);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void APhaseAdvancesOnceItsFadeEndedAndTimeIsReadyInEitherOrder(bool readyFirst)
	{
		// 6 s of the sunrise-to-sunset fade are left.
		using (GameRun run = Continue(TimeOfDay.Sunrise, 0.95f, ConversationKey.Introduction, "Named"))
		{
			DayToNight dayToNight = run.Find<DayToNight>();
			// With readyFirst, the ready call comes before the fade ends, so the phase turns once
			// the 6 s run out, which falls between the 3 s and 8 s marks. Otherwise time stays
			// Sunrise until the later call.
			if (readyFirst) { dayToNight.ReadyToAdvanceTime(); }
			run.Do("wait 3");
			Assert.Equal(TimeOfDay.Sunrise, dayToNight.CurrentTime);
			run.Do("wait 5");
			Assert.Equal(readyFirst ? TimeOfDay.Sunset : TimeOfDay.Sunrise, dayToNight.CurrentTime);
			if (!readyFirst) { dayToNight.ReadyToAdvanceTime(); }
			// No wait comes between the ready call and this check, so the switch to Sunset must
			// happen inside the ReadyToAdvanceTime call itself.
			Assert.Equal(TimeOfDay.Sunset, dayToNight.CurrentTime);
			Assert.Contains("Sunset Complete", run.Log);
		}
	}

	[Fact]
	public void ANewTransitionStopsTheTweensOfTheOneBefore()
	{
		// The sunrise's first grade segment, whose end starts the second, has 33 s left.
		using (GameRun run = Continue(TimeOfDay.Sunrise, 0.1f, ConversationKey.Introduction, "Named"))
		{
			DayToNight dayToNight = run.Find<DayToNight>();
			// A second Sunrise starts while the first segment still has 33 s to go. The 40 s wait
			// passes that point, so any leftover tween from the first call would act during it,
			// and Fade must still read 1.
			dayToNight.Sunrise();
			run.Do("wait 40");
			Assert.Equal(1f, dayToNight.Fade);
		}
	}

	[Fact]
	public void TheNightsEndBringsTheRisingMoonBackToItsStartToStay()
	{
		using (GameRun run = Continue(TimeOfDay.Sunrise, 0.95f, ConversationKey.Introduction, "Named"))
		{
			DayToNight dayToNight = run.Find<DayToNight>();
			// The moon's height is read before the night. The sunset ends within the 6 s left,
			// Sunrise then ends the night, and 5 s later the moon must be back at exactly that
			// height.
			Vector3 start = run.Find<RisingMoon>().transform.localPosition;
			dayToNight.ReadyToAdvanceTime();
			run.Do("wait 10");
			dayToNight.Sunrise();
			run.Do("wait 5");
			Assert.Equal(start.y, run.Find<RisingMoon>().transform.localPosition.y);
		}
	}

	[Fact]
	public void TheSunriseAfterAResumedSunsetStartsAtItsBeginning()
	{
		// 30 s of the sunset-to-night fade are left, then the night lasts 60 s.
		using (GameRun run = Continue(TimeOfDay.Sunset, 0.5f, ConversationKey.Introduction, "Named"))
		{
			DayToNight dayToNight = run.Find<DayToNight>();
			// ForceWaitAtNight and the ready call let the phases run on. The 30 s of sunset plus
			// the 60 s night make 90 s, so the 91 s wait covers Night Complete.
			dayToNight.ForceWaitAtNight = true;
			dayToNight.ReadyToAdvanceTime();
			run.Do("wait 91");
			Assert.Contains("Night Complete", run.Log);
			// Only about 1 s of the next sunrise has passed, so if it starts at its beginning, the
			// light is still at the night level to one decimal place.
			Assert.Equal(dayToNight.NightLightIntensity, dayToNight.SunLight.GetComponent<Light>().intensity, 1);
		}
	}

	[Fact]
	public void ASunResumedMidFadeTakesItsColourFromTheColourFadesPart()
	{
		using (GameRun run = new GameRun(GameRun.SavedAt(ConversationKey.Introduction, TimeOfDay.Sunrise, 0.4f, "Named")))
		{
			SettingSun sun = run.ToStartMenu().Find<SettingSun>();
			// This is set before CONTINUE so the resumed sun reads it when it loads.
			sun.ColorFadeFraction = 0.5f;
			run.Do("press Space");
			// 0.4 of a colour fade that ends at 0.5 is 0.8 of it, with 12 s of the 120 s fade left.
			Assert.Equal(Color.Lerp(sun.StartColorTop, sun.EndColourTop, 0.8f).g, sun.GetComponent<MeshRenderer>().material.GetColor("_TopColor").g, 3);
			// The 12.5 s wait passes the 12 s left, so the top colour must have reached the end
			// colour.
			run.Do("wait 12.5");
			Assert.Equal(sun.EndColourTop.g, sun.GetComponent<MeshRenderer>().material.GetColor("_TopColor").g, 3);
		}
	}

	[Fact]
	public void ASkyFadeStartedDuringAnotherEndsOnTheSkysColour()
	{
		using (GameRun run = new GameRun())
		{
			// Skipping the intro fades the sky over 3.5 s.
			run.Do("wait 1", "press Return", "press Return", "wait 1");
			SkyStart sky = run.Find<SkyStart>();
			// A second 3.5 s fade begins 1 s into the skip's fade. After 5 s both are over, and
			// the sky must end on StartColour's red.
			sky.FadeToColor(3.5f);
			run.Do("wait 5");
			Assert.Equal(sky.StartColour.r, sky.GetComponent<MeshRenderer>().material.GetColor("_TintColor").r, 3);
		}
	}

	[Fact]
	public void StormLinesReachTheRainAndTheLightning()
	{
		using (GameRun run = Continue(TimeOfDay.Sunset, 1f, ConversationKey.Storm))
		{
			run.Do("wait 15");
			Assert.True(Object.FindObjectsOfType<ParticleTrigger>().First(p => p.name == "Rain").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
			Assert.Contains("Lightning: storm started", run.Log);

			// A flash of the storm's lights, with a thunder crack, comes within 10 s.
			Light flash = run.Find<Lightning>().GetComponentsInChildren<Light>()[0];
			bool flashed = false, thunder = false;
			// This polls every 0.1 s for at most 100 steps (10 s) and stops early once both have
			// been seen. Each flag stays set once true, so the flash and the thunder need not
			// coincide.
			for (int i = 0; i < 100 && !(flashed && thunder); i++)
			{
				run.Do("wait 0.1");
				flashed |= flash.intensity > 0f;
				thunder |= Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name.StartsWith("thunderCrack"));
			}
			Assert.True(flashed && thunder);
		}
	}

	[Fact]
	public void TheOwlLandsOnTheCarByItsClipsEventAndLeavesOutOfFrame()
	{
		using (GameRun run = Continue(TimeOfDay.Night, 0f, ConversationKey.Owl))
		{
			Owl owl = run.Find<Owl>();
			// The first choice lands the owl: it becomes a child of the car, and a 0.5 vibration
			// with timer 2 is logged.
			run.Do("wait 10", "press LeftArrow", "wait 10");
			Assert.Contains("parent to car", run.Log);
			Assert.Same(run.Find<Car>().transform, owl.transform.parent);
			Assert.Contains("START VIBRATE: 0.5. Timer: 2", run.Log);

			// The next choice triggers owlHonk, and the owl must end inactive.
			run.Do("press LeftArrow", "wait 10");
			Assert.Contains("Effect Triggered: owlHonk", run.Log);
			Assert.False(owl.gameObject.activeSelf);
		}
	}

	[Fact]
	public void CutsceneLineSwapsToItsCameraAndBackAfterItsLength()
	{
		using (GameRun run = Continue(TimeOfDay.Sunrise, 1f, ConversationKey.Lonely))
		{
			TopDownMove topDown = run.Find<TopDownMove>();
			// The main camera is picked by name among all cameras, since the top-down view has its
			// own camera among its children.
			Camera main = Object.FindObjectsOfType<Camera>().First(c => c.name == "MainCamera");
			run.Do("wait 5");
			Assert.False(main.enabled);
			Assert.True(topDown.GetComponentsInChildren<Camera>()[0].gameObject.activeSelf);
			Assert.NotEqual(0f, topDown.GetComponentsInChildren<Wave>()[0].transform.localPosition.y);
			// After 20 s more the main camera is back on, and no active camera is left under
			// TopDownMove.
			run.Do("wait 20");
			Assert.True(main.enabled);
			Assert.Empty(topDown.GetComponentsInChildren<Camera>());
		}
	}
}

/*
 * Checks the sound side of a run using two helpers that read the AudioSources on the
 * SoundManager's Music child. One lists the clips now playing, sorted, with a loop marker, and the
 * other picks the one source playing a named clip. The tests cover section audio loading before
 * its section starts, the :once:, :replace:, :stop:, :section: and :stopAll: music cues, and
 * pausing and resuming music. They also cover SFX volume entries shared by repeated plays, muting
 * while paused, and a clip played again during its own fade-out.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class SoundTests
{
	/// <summary>The SoundManager's music sources now playing: clip name, " loop" when looping.</summary>
	private static string[] Music(GameRun run)
	{
		// Sorting by name makes the compared arrays independent of the order of the sources on the
		// Music object.
		return run.Find<SoundManager>().transform.FindChild("Music").GetComponents<AudioSource>()
			.Where(s => s.isPlaying).Select(s => s.clip.name + (s.loop ? " loop" : "")).OrderBy(n => n).ToArray();
	}

	private static AudioSource Playing(GameRun run, string clip)
	{
		// Single throws when no source or more than one source plays the clip, so a duplicate
		// fails the test.
		return run.Find<SoundManager>().transform.FindChild("Music").GetComponents<AudioSource>()
			.Single(s => s.isPlaying && s.clip.name == clip);
	}

	[Fact]
	public void SectionSoundsLoadBeforeItStartsAndItsLinesCueMusicAndSnapshot()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			string log = run.Log;
			// The load must appear in the log before the section's start line. A missing load
			// gives -1, which falls outside InRange.
			int loaded = log.IndexOf("Resources.LoadAsync Audio/Introduction/internal thoughts_theme 1");
			Assert.InRange(loaded, 0, log.IndexOf("starting Introduction at Start"));

			// {snapshot,themeGlock:2} and {music,:replace:internal thoughts_theme 1:0.8:1}
			Assert.Equal(new[] { "internal thoughts_theme 1 loop" }, Music(run));
			Assert.Equal(0.8f, Playing(run, "internal thoughts_theme 1").volume, 2);
			// Snapshots keeps its mixer in a private field, which is read by reflection to see
			// which snapshot the section's cue made current.
			AudioMixer mixer = (AudioMixer)typeof(Snapshots).GetField("_sfxMixer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.Find<Snapshots>());
			Assert.Equal("themeGlock", mixer.CurrentSnapshot.name);
		}
	}

	[Fact]
	public void MusicCuesOnceReplaceAndStopAndTheSoundCuePlaysSoundsClip()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			SoundEventHandler cues = run.Find<SoundEventHandler>();

			// A :once: track plays beside the tracked one and is not tracked...
			cues.HandleEventMusicTriggered(":once:deer_enters:0.6");
			run.Do("wait 0.1");
			Assert.Equal(new[] { "deer_enters", "internal thoughts_theme 1 loop" }, Music(run));

			// ...so :replace: fades out only the tracked one.
			cues.HandleEventMusicTriggered(":replace:rustlingLeaves:1:1");
			run.Do("wait 1");
			Assert.Equal(new[] { "deer_enters", "rustlingLeaves loop" }, Music(run));

			// :stop: names its clip and stops it with no wait in between, leaving only the once
			// track playing.
			cues.HandleEventMusicTriggered(":stop:rustlingLeaves");
			Assert.Equal(new[] { "deer_enters" }, Music(run));

			// {sound,CarHorn}
			AudioSource horn = run.Find<Sound>().transform.FindChild("carHorn").GetComponent<AudioSource>();
			Assert.False(horn.isPlaying);
			cues.HandleEventSoundTriggered("CarHorn");
			Assert.True(horn.isPlaying);
			Assert.Equal("carHorn", horn.clip.name);
		}
	}

	[Fact]
	public void PauseStopsTheMusicAndResumePlaysItOnFromWhereItWas()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			// This cue starts deer_enters at volume 0.5. Its playback time after one second is the
			// mark that resume must continue from.
			run.Find<SoundEventHandler>().HandleEventMusicTriggered(":replace::nofade:deer_enters:0.5:0");
			run.Do("wait 1");
			float before = Playing(run, "deer_enters").time;

			// Return pauses, and after three seconds no music source is playing, the section theme
			// included.
			run.Do("press Return", "wait 3");
			Assert.Empty(Music(run));

			run.Do("press Return");
			Assert.Equal(new[] { "deer_enters" }, Music(run));
			AudioSource resumed = Playing(run, "deer_enters");
			// Resuming must continue within 0.1 s of the paused time rather than from the start,
			// and must keep volume 0.5.
			Assert.InRange(resumed.time, before, before + 0.1f);
			Assert.Equal(0.5f, resumed.volume, 2);
		}
	}

	[Fact]
	public void AStopAllCueStopsThePlayingSection()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			SoundEventHandler cues = run.Find<SoundEventHandler>();
			cues.HandleEventMusicTriggered(":section:deer_enters:0.5");
			run.Do("wait 0.5");
			Assert.Equal(new[] { "deer_enters" }, Music(run));
			cues.HandleEventMusicTriggered(":stopAll:");
			// :stopAll: must leave no music source playing 0.6 seconds later, including the
			// :section: track.
			run.Do("wait 0.6");
			Assert.Empty(Music(run));
		}
	}

	[Fact]
	public void AnEffectPlayedTwiceKeepsItsVolumeEntryUntilBothPlaysEnd()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			SoundManager sounds = run.Find<SoundManager>();
			// The second play starts one second into the first. After 1.5 more seconds the first
			// has ended.
			AudioSource first = sounds.PlaySFX("deer_enters");
			run.Do("wait 1");
			AudioSource second = sounds.PlaySFX("deer_enters");
			run.Do("wait 1.5");
			Assert.False(first.isPlaying);
			// A clip volume of 0.5 and an SFX fade to 0.5 give 0.5 × 0.5 = 0.25 on the second
			// source. This needs the clip's volume entry to outlive the first play.
			sounds.ChangeVolumeOfClip("deer_enters", 0.5f);
			sounds.FadeAllSFX(0.5f, 0.1f);
			run.Do("wait 0.2");
			Assert.Equal(0.25f, second.volume, 2);
		}
	}

	[Fact]
	public void WhilePausedNewSoundsAreMutedAndResumedMusicKeepsItsVolume()
	{
		using (GameRun run = new GameRun())
		{
			run.NewGame();
			SoundManager sounds = run.Find<SoundManager>();
			// Music is faded to 0.5 before pausing, and a sound effect started while paused comes
			// back muted.
			sounds.FadeAllMusic(0.5f, 0.1f);
			run.Do("wait 1", "press Return", "wait 3");
			Assert.True(sounds.PlaySFX("carHorn").mute);
			run.Do("press Return");
			// After resume the theme plays at 0.4, which is the 0.8 set by its section cue times
			// the 0.5 fade.
			Assert.Equal(0.4f, Playing(run, "internal thoughts_theme 1").volume, 2);
		}
	}

	[Fact]
	public void ASoundPlayedOrFadedInDuringItsFadeOutKeepsPlaying()
	{
		using (GameRun run = new GameRun())
		{
			run.ToStartMenu();
			Sound sound = run.Find<Sound>();
			AudioSource creak = sound.transform.FindChild("longCreak").GetComponent<AudioSource>();
			// The fade-out runs 1.5 s, and a FadeIn comes at 0.5 s. At 1.7 s, past the first
			// fade's end, the creak must still play. The second round does the same with Play.
			sound.Play(SoundClip.LongCreak);
			sound.FadeOut(SoundClip.LongCreak, 1.5f);
			run.Do("wait 0.5");
			sound.FadeIn(SoundClip.LongCreak, 0.5f, 1f);
			run.Do("wait 1.2");
			Assert.True(creak.isPlaying);
			sound.FadeOut(SoundClip.LongCreak, 1.5f);
			run.Do("wait 0.5");
			sound.Play(SoundClip.LongCreak);
			run.Do("wait 1.2");
			Assert.True(creak.isPlaying);
		}
	}
}

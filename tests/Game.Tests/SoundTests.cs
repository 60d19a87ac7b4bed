// SoundManager and GameSoundPool on Sound/... bundles of .wav clips (made by Bundles in
// ResourceTests.cs), updated by ApplicationStart in the real frame loop after the PC start.
using System;
using System.Collections.Generic;
using System.Linq;
using Dalmedex.NX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTests
	{
		/// <summary>Effects with their per-name limit, finished ones pooled and reused, music replacing
		/// music, pause/resume/stop, both volumes and EnableSound, ClearSound, a missing clip and an
		/// effect that is not kept.</summary>
		[Fact]
		public void EffectsAndMusicPlayPoolAndClear()
		{
			// Bundles.Start does the PC start over the Sound bundles and returns the action that
			// ends it. The finally block calls that action.
			var logs = new List<string>();
			Action stop = Bundles.Start(logs, ResourceTests.Idle);
			try
			{
				SoundManager sound = SoundManager.Instance;
				// Anything left from before is cleared, so the counts below start from zero.
				sound.ClearSoundAndMusic();
				// Sources are matched by clip name under the main camera, inactive ones included,
				// so pooled sources are still counted.
				Func<string, AudioSource[]> sources = name => Camera.main.GetComponentsInChildren<AudioSource>(true).Where(s => s.name == name).ToArray();
				// Returns the loader's reference count for a bundle, or -1 once no loader exists
				// for it.
				Func<string, int> refs = bundle => Bundles.Loaders().TryGetValue(bundle, out var l) ? l.intRefCount : -1;

				sound.PlaySound("Effect/hit");
				Assert.True(Harness.RunUntil(() => sound.IsActiving("Effect/hit")));
				sound.PlaySound("Effect/hit", false, 1);
				sound.PlaySound("Effect/hit", false, 2);
				// After three plays only two sources exist and both play, each holding one bundle
				// reference.
				Assert.True(Harness.RunUntil(() => sources("Effect/hit").Count(s => s.isPlaying) == 2));
				Harness.Frames(3);
				Assert.Equal(2, sources("Effect/hit").Length);
				Assert.Equal(2, refs("sound/effect/hit"));
				// Effects that have finished are deactivated, not destroyed.
				Assert.True(Harness.RunUntil(() => sources("Effect/hit").All(s => !s.gameObject.activeSelf)));
				Assert.False(sound.IsActiving("Effect/hit"));
				sound.PlaySound("Effect/hit");
				Assert.True(sound.IsActiving("Effect/hit"));
				// Playing again reuses a pooled source, so neither the source count nor the
				// reference count grows.
				Assert.Equal(2, refs("sound/effect/hit"));

				sound.PlaySound("Bgm/town", true);
				Assert.True(Harness.RunUntil(() => sound.IsActiving("Bgm/town")));
				// Music starts at volume 0.8.
				Assert.Equal(0.8f, sources("Bgm/town")[0].volume);
				sound.PlaySound("Bgm/battle", true);
				Assert.True(Harness.RunUntil(() => sound.IsActiving("Bgm/battle")));
				// Starting other music stops the track that was playing.
				Assert.False(sound.IsActiving("Bgm/town"));
				Harness.Frames(40);
				// Forty frames later the music still counts as active.
				Assert.True(sound.IsActiving("Bgm/battle"));
				sound.PauseSound("Bgm/battle");
				Assert.False(sound.IsActiving("Bgm/battle"));
				sound.ResumeSound("Bgm/battle");
				Assert.True(sound.IsActiving("Bgm/battle"));

				sound.PlaySound("Effect/hit", true);
				Func<AudioSource> looping = () => sources("Effect/hit").First(s => s.loop && s.isPlaying);
				// A paused effect is kept through the frames until it is resumed.
				sound.PauseSound("Effect/hit");
				Harness.Frames(2);
				sound.ResumeSound("Effect/hit");
				Assert.True(looping().isPlaying);
				sound.fltSoundVolume = 0.5f;
				sound.EnableSound(false);
				// EnableSound(false) mutes effects and music alike. Turning it back on gives
				// effects 0.5 from fltSoundVolume and music 0.8.
				Assert.Equal(new[] { 0f, 0f }, new[] { looping().volume, sources("Bgm/battle")[0].volume });
				sound.EnableSound(true);
				Assert.Equal(new[] { 0.5f, 0.8f }, new[] { looping().volume, sources("Bgm/battle")[0].volume });
				sound.StopSound("Bgm/battle");
				Assert.False(sound.IsActiving("Bgm/battle"));
				sound.StopAllSound();
				Assert.False(sound.IsActiving("Effect/hit"));

				sound.ClearSound("Effect/hit");
				Harness.Frames(1);
				// ClearSound removes the sources by the next frame and frees the bundle's loader.
				Assert.Empty(sources("Effect/hit"));
				Assert.Equal(-1, refs("sound/effect/hit"));

				sound.PlaySound("Effect/none");
				// With a fourth argument of false, the effect is not kept after it ends. Its
				// source is removed and the loader freed, unlike the pooled effects above.
				sound.PlaySound("Effect/hit", false, 5, false);
				Assert.True(Harness.RunUntil(() => sound.IsActiving("Effect/hit")));
				// A missing clip only logs a message and does not block the next play.
				Assert.Contains("Not Find Sound ===Effect/none", logs);
				Assert.True(Harness.RunUntil(() => sources("Effect/hit").Length == 0));
				Assert.Equal(-1, refs("sound/effect/hit"));
			}
			finally
			{
				// The sources are cleared before stop, so none outlive this test's run.
				SoundManager.Instance.ClearSoundAndMusic();
				stop();
			}
		}
	}
}

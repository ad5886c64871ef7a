/*
 * Checks two components built by hand in a scene. SysPrompt rotates localized loop prompts and
 * shows timed prompts, putting the pet name in place of XXX. PlayParticleOnVoiceScene's QuickShow
 * clones a pair of particle effects tinted from a colour list. Time is advanced with Engine.Run
 * and Engine.Frame, so each assertion sits at a known offset from the one before.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ArCards.Tests
{
    public class SysPromptTests : EngineTest
    {
        // Loop prompts rotate every 10 s unless a static prompt is held; one timed prompt at a time.
        [Fact]
        public void LoopPromptsRotateAroundOneTimedPrompt()
        {
            SysPrompt prompt = null;
            Text text = null;
            Engine.Build(() =>
            {
                GameObject go = new GameObject("prompt");
                // The CSV gives one en term per key; XXX in a term stays until ResetPetName swaps
                // in the pet name.
                go.AddComponent<I2.Loc.LanguageSource>().Import_CSV("", "Key,en\na,A XXX\nb,B\nhold,Hold XXX\nother,Other");
                text = go.AddComponent<Text>();
                prompt = go.AddComponent<SysPrompt>();
                prompt.target = go.AddComponent<I2.Loc.Localize>();
                prompt.petname = "Bobo";
            });
            prompt.AddOnePrompt("a");
            prompt.AddOnePrompt("b");

            Engine.Frame();
            Assert.Equal("A XXX", text.text);
            prompt.ResetPetName();
            Assert.Equal("A Bobo", text.text);
            Engine.Run(5);
            // Timeline from the first frame: hold shows at 5 s for 8 s, and other, asked for at 6
            // s while hold is up, never shows. At 12.8 s hold is still up, at 13.2 s the loop
            // shows B, and by 18.2 s it is back on A.
            prompt.ShowAndClosePrompt("hold", 8);
            Assert.Equal("Hold Bobo", text.text);
            Engine.Run(1);
            prompt.ShowAndClosePrompt("other", 1);
            Engine.Run(6.8f);
            Assert.Equal("Hold Bobo", text.text);
            Engine.Run(0.4f);
            Assert.Equal("B", text.text);
            Engine.Run(4.4f);
            Assert.Equal("B", text.text);
            Engine.Run(0.6f);
            Assert.Equal("A XXX", text.text);

            // After ReSet, A is still the text 11 s later.
            prompt.ReSet();
            Engine.Run(11);
            Assert.Equal("A XXX", text.text);

            // Deactivated while a timed prompt waits: once active again, a timed prompt shows.
            prompt.ShowAndClosePrompt("hold", 8);
            prompt.gameObject.SetActive(false);
            prompt.gameObject.SetActive(true);
            prompt.ShowAndClosePrompt("other", 1);
            Assert.Equal("Other", text.text);
        }

        // Each QuickShow adds two clones tinted with the next of five colours and stops them after 0.5 s.
        [Fact]
        public void QuickShowTintsParticlePairsInTurn()
        {
            PlayParticleOnVoiceScene show = null;
            Engine.Build(() =>
            {
                show = Kit.Add<PlayParticleOnVoiceScene>("voice");
                show.ChoosePSColor = new[] { Color.red, Color.green, Color.blue, Color.yellow, Color.gray };
                show.effectobj0 = Kit.Go("spark0");
                show.effectobj1 = Kit.Go("spark1");
                foreach (GameObject fx in new[] { show.effectobj0, show.effectobj1 })
                {
                    fx.AddComponent<ParticleAnimator>();
                    fx.AddComponent<ParticleEmitter>().enabled = false;
                }
            });

            // Each call adds two children, so pass i's clones are children 2i and 2i+1. The colour
            // index is i % 5, so the sixth call reuses red, always with alpha 0.6.
            for (int i = 0; i < 6; i++)
            {
                show.StartCoroutine(show.QuickShow());
                Transform pair = show.transform.GetChild(2 * i + 1);
                Assert.True(pair.GetComponent<ParticleEmitter>().enabled);
                // 0.6 s covers the 0.5 s after which the clones stop emitting.
                Engine.Run(0.6f);
                Assert.False(pair.GetComponent<ParticleEmitter>().emit);
                Color c = show.ChoosePSColor[i % 5];
                c.a = 0.6f;
                Assert.All(show.transform.GetChild(2 * i).GetComponent<ParticleAnimator>().colorAnimation, k => Assert.Equal(c, k));
                Assert.All(pair.GetComponent<ParticleAnimator>().colorAnimation, k => Assert.Equal(c, k));
            }
            // Six calls with two clones each make 12 children, so the two source effects are not
            // among them.
            Assert.Equal(12, show.transform.childCount);
        }
    }
}

// XNA 3.1 graphics and audio calls that MonoGame lacks, handed on to MonoGame's own:
// SpriteBatch.Begin with a blend mode and a save-state mode, and a four-argument
// SoundEffect.Play that loops.
using Microsoft.Xna.Framework.Audio;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend,
    }

    public enum SaveStateMode
    {
        None,
    }

    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// Sprites are blended with straight alpha, as XNA 3.1 did. Device state is not saved.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode,
            SaveStateMode stateMode, Matrix transformMatrix)
        {
            spriteBatch.Begin(sortMode, BlendState.NonPremultiplied, null, null, null, null, transformMatrix);
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public static class SoundEffectExtensions
    {
        /// <summary>
        /// Plays the sound and returns its instance, so that a looping sound can be stopped later.
        /// </summary>
        public static SoundEffectInstance Play(this SoundEffect soundEffect, float volume, float pitch, float pan, bool loop)
        {
            SoundEffectInstance instance = soundEffect.CreateInstance();
            instance.Volume = volume;
            instance.Pitch = pitch;
            instance.Pan = pan;
            instance.IsLooped = loop;
            instance.Play();
            return instance;
        }
    }
}

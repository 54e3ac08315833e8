/*
 * Replacement for the ProjectMercury particle library, which is not served as a package. A
 * ParticleEffect is a set of emitters loaded from content (Emitters/*.xml); each emitter releases
 * particles when triggered, moves, ages and colours them, and a renderer draws the live ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace ProjectMercury
{
    public struct VariableFloat
    {
        public float Value;
        public float Variation;

        public float Sample(Random random)
        {
            return Value + Variation * (float)(random.NextDouble() * 2 - 1);
        }
    }

    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector3 Colour;
        public float Age;
        public float Scale;
        public float Rotation;
    }

    public class ParticleEffect : IEnumerable<Emitter>
    {
        public List<Emitter> Emitters { get; set; } = new List<Emitter>();

        public void LoadContent(ContentManager content)
        {
            foreach (Emitter emitter in Emitters)
                emitter.LoadContent(content);
        }

        public void Initialise()
        {
            foreach (Emitter emitter in Emitters)
                emitter.Initialise();
        }

        public ParticleEffect DeepCopy()
        {
            ParticleEffect copy = new ParticleEffect();
            foreach (Emitter emitter in Emitters)
                copy.Emitters.Add(emitter.DeepCopy());
            return copy;
        }

        public void Trigger(Vector2 position)
        {
            foreach (Emitter emitter in Emitters)
                emitter.Trigger(position);
        }

        public void Update(float elapsedSeconds)
        {
            foreach (Emitter emitter in Emitters)
                emitter.Update(elapsedSeconds);
        }

        public IEnumerator<Emitter> GetEnumerator()
        {
            return Emitters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace ProjectMercury.Emitters
{
    public class Emitter
    {
        static readonly Random random = new Random();

        public string ParticleTextureAssetName { get; set; }
        public int Budget { get; set; } = 100;
        /// <summary>
        /// Seconds a particle lives.
        /// </summary>
        public float Term { get; set; } = 1f;
        public int ReleaseQuantity { get; set; } = 1;
        public VariableFloat ReleaseSpeed { get; set; }
        public Vector3 ReleaseColour { get; set; } = Vector3.One;
        public VariableFloat ReleaseScale { get; set; } = new VariableFloat { Value = 1f };
        /// <summary>
        /// Release direction in radians (0 points right, PI/2 down) and the arc either side of it.
        /// </summary>
        public float Direction { get; set; }
        public float Spread { get; set; } = MathHelper.TwoPi;
        public Vector2 Gravity { get; set; }
        public float Spin { get; set; }
        public List<Modifier> Modifiers { get; set; } = new List<Modifier>();

        [ContentSerializerIgnore]
        public Texture2D ParticleTexture { get; set; }

        [ContentSerializerIgnore]
        public List<Particle> ActiveParticles { get; private set; } = new List<Particle>();

        public void LoadContent(ContentManager content)
        {
            ParticleTexture = content.Load<Texture2D>(ParticleTextureAssetName);
        }

        public void Initialise()
        {
            ActiveParticles = new List<Particle>(Budget);
        }

        public Emitter DeepCopy()
        {
            Emitter copy = (Emitter)MemberwiseClone();
            copy.Modifiers = new List<Modifier>();
            foreach (Modifier modifier in Modifiers)
                copy.Modifiers.Add(modifier.DeepCopy());
            copy.ActiveParticles = new List<Particle>(Budget);
            return copy;
        }

        public void Trigger(Vector2 position)
        {
            for (int i = 0; i < ReleaseQuantity && ActiveParticles.Count < Budget; i++)
            {
                float angle = Direction + Spread * (float)(random.NextDouble() - 0.5);
                float speed = ReleaseSpeed.Sample(random);
                ActiveParticles.Add(new Particle
                {
                    Position = position,
                    Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed,
                    Colour = ReleaseColour,
                    Scale = ReleaseScale.Sample(random),
                    Rotation = angle,
                });
            }
        }

        public void Update(float elapsedSeconds)
        {
            for (int i = ActiveParticles.Count - 1; i >= 0; i--)
            {
                Particle particle = ActiveParticles[i];
                particle.Age += elapsedSeconds / Term;
                if (particle.Age >= 1f)
                {
                    ActiveParticles.RemoveAt(i);
                    continue;
                }
                particle.Velocity += Gravity * elapsedSeconds;
                particle.Position += particle.Velocity * elapsedSeconds;
                particle.Rotation += Spin * elapsedSeconds;
                foreach (Modifier modifier in Modifiers)
                    modifier.Process(particle);
            }
        }
    }
}

namespace ProjectMercury.Modifiers
{
    public abstract class Modifier
    {
        public abstract void Process(Particle particle);

        public Modifier DeepCopy()
        {
            return (Modifier)MemberwiseClone();
        }
    }

    /// <summary>
    /// Blends a particle's colour from the initial to the middle colour over the first half of its
    /// life, then to the final colour.
    /// </summary>
    public class ColourInterpolatorModifier : Modifier
    {
        public Vector3 InitialColour { get; set; }
        public Vector3 MiddleColour { get; set; }
        public Vector3 FinalColour { get; set; }

        public override void Process(Particle particle)
        {
            if (particle.Age < 0.5f)
                particle.Colour = Vector3.Lerp(InitialColour, MiddleColour, particle.Age * 2);
            else
                particle.Colour = Vector3.Lerp(MiddleColour, FinalColour, (particle.Age - 0.5f) * 2);
        }
    }
}

namespace ProjectMercury.Renderers
{
    public abstract class Renderer
    {
        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        public abstract void LoadContent(ContentManager content);

        public abstract void RenderEffect(ParticleEffect effect, ref Matrix transform);
    }

    /// <summary>
    /// Draws each live particle with a SpriteBatch, fading it out as it ages.
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        SpriteBatch spriteBatch;

        public override void LoadContent(ContentManager content)
        {
            spriteBatch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
        }

        public override void RenderEffect(ParticleEffect effect, ref Matrix transform)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, transform);
            foreach (Emitter emitter in effect)
            {
                Vector2 origin = new Vector2(emitter.ParticleTexture.Width, emitter.ParticleTexture.Height) / 2;
                foreach (Particle particle in emitter.ActiveParticles)
                {
                    spriteBatch.Draw(emitter.ParticleTexture, particle.Position, null,
                        new Color(particle.Colour) * (1f - particle.Age), particle.Rotation, origin,
                        particle.Scale, SpriteEffects.None, 0);
                }
            }
            spriteBatch.End();
        }
    }
}

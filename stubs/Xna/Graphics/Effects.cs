// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): effects (shaders). They take
// their parameters and passes and draw nothing; a parameter of any name exists.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect
    {
        private readonly EffectParameterCollection parameters = new EffectParameterCollection();
        private readonly EffectTechnique currentTechnique = new EffectTechnique();

        internal Effect()
        {
        }

        public EffectParameterCollection Parameters
        {
            get { return parameters; }
        }

        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
        }

        /// <summary>
        /// XNA's Begin and End apply the effect's state to the device, but both do nothing in this
        /// stub.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPool
    {
        private EffectPool()
        {
        }
    }

    public sealed class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        /// <summary>
        /// The parameter of that name; the stand-in's effects have every name.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }
                EffectParameter parameter;
                // An unknown name gets a new, empty parameter here. XNA instead returns null for a
                // name the effect does not define.
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters.Add(name, parameter);
                }
                return parameter;
            }
        }
    }

    public sealed class EffectParameter
    {
        internal EffectParameter()
        {
        }

        /// <summary>
        /// Every SetValue overload discards its value, so nothing set can be read back.
        /// </summary>
        public void SetValue(int value)
        {
        }

        public void SetValue(float value)
        {
        }

        public void SetValue(Vector2 value)
        {
        }

        public void SetValue(Vector3 value)
        {
        }

        public void SetValue(Vector4 value)
        {
        }

        public void SetValue(Matrix value)
        {
        }

        public void SetValue(Texture value)
        {
        }
    }

    public sealed class EffectTechnique
    {
        private readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes
        {
            get { return passes; }
        }
    }

    /// <summary>
    /// The technique's passes: one.
    /// </summary>
    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        /// <summary>
        /// Every technique has exactly this one pass, whatever the effect.
        /// </summary>
        private readonly EffectPass[] passes = { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return ((IEnumerable<EffectPass>)passes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class BasicEffect : Effect
    {
        private readonly BasicDirectionalLight directionalLight0 = new BasicDirectionalLight();
        private readonly BasicDirectionalLight directionalLight1 = new BasicDirectionalLight();

        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : this()
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
        }

        internal BasicEffect()
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            Alpha = 1f;
            DiffuseColor = Vector3.One;
            SpecularColor = Vector3.One;
            SpecularPower = 16f;
            FogEnd = 1f;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public float Alpha { get; set; }

        public Vector3 DiffuseColor { get; set; }

        public Vector3 SpecularColor { get; set; }

        public float SpecularPower { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        public bool LightingEnabled { get; set; }

        public bool VertexColorEnabled { get; set; }

        public bool FogEnabled { get; set; }

        public float FogStart { get; set; }

        public float FogEnd { get; set; }

        public BasicDirectionalLight DirectionalLight0
        {
            get { return directionalLight0; }
        }

        public BasicDirectionalLight DirectionalLight1
        {
            get { return directionalLight1; }
        }

        /// <summary>
        /// Turns lighting on with both directional lights.
        /// </summary>
        public void EnableDefaultLighting()
        {
            // XNA's version also sets directions and colors for a rig of three lights and an
            // ambient color. This stub only switches on its two lights, whose colors stay zero.
            LightingEnabled = true;
            directionalLight0.Enabled = true;
            directionalLight1.Enabled = true;
        }
    }

    public sealed class BasicDirectionalLight
    {
        internal BasicDirectionalLight()
        {
            Direction = -Vector3.UnitZ;
        }

        public bool Enabled { get; set; }

        public Vector3 DiffuseColor { get; set; }

        public Vector3 Direction { get; set; }

        public Vector3 SpecularColor { get; set; }
    }
}

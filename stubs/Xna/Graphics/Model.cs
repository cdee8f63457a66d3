// Stand-in for XNA Game Studio 3.1 (Microsoft.Xna.Framework.Graphics): models. A loaded model is a
// placeholder with one bone and one mesh of one part, whose effect is a BasicEffect; drawing does nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        private readonly ModelBoneCollection bones;
        private readonly ModelMeshCollection meshes;

        /// <summary>
        /// The placeholder: one root bone, one mesh named after the asset with a bounding sphere of
        /// radius 1 at the origin.
        /// </summary>
        internal Model(string name)
        {
            List<ModelBone> boneList = new List<ModelBone>();
            boneList.Add(new ModelBone());
            bones = new ModelBoneCollection(boneList);

            List<ModelMesh> meshList = new List<ModelMesh>();
            // The radius-1 sphere at the origin is fixed rather than computed from geometry, so
            // bounds tests see the same sphere for every asset.
            meshList.Add(new ModelMesh(name, new BoundingSphere(Vector3.Zero, 1f)));
            meshes = new ModelMeshCollection(meshList);
        }

        public ModelBoneCollection Bones
        {
            get { return bones; }
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }

        /// <summary>
        /// Fills one absolute transform per bone; the placeholder's bones sit at the identity.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            if (destinationBoneTransforms == null)
            {
                throw new System.ArgumentNullException("destinationBoneTransforms");
            }
            if (destinationBoneTransforms.Length < bones.Count)
            {
                throw new System.ArgumentOutOfRangeException("destinationBoneTransforms");
            }
            // Every bone gets the identity, with no parent chain combined as in XNA.
            for (int i = 0; i < bones.Count; i++)
            {
                destinationBoneTransforms[i] = Matrix.Identity;
            }
        }
    }

    public sealed class ModelBone
    {
        internal ModelBone()
        {
        }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones)
            : base(bones)
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }
    }

    public sealed class ModelMesh
    {
        private readonly string name;
        private readonly BoundingSphere boundingSphere;
        private readonly ModelMeshPartCollection meshParts;

        internal ModelMesh(string name, BoundingSphere boundingSphere)
        {
            this.name = name;
            this.boundingSphere = boundingSphere;
            List<ModelMeshPart> parts = new List<ModelMeshPart>();
            // Each mesh's single part gets a new BasicEffect, so a model always reads back as
            // using BasicEffect, whatever effect the asset was built with.
            parts.Add(new ModelMeshPart(new BasicEffect()));
            meshParts = new ModelMeshPartCollection(parts);
        }

        public string Name
        {
            get { return name; }
        }

        public BoundingSphere BoundingSphere
        {
            get { return boundingSphere; }
        }

        public ModelMeshPartCollection MeshParts
        {
            get { return meshParts; }
        }

        /// <summary>
        /// The effects of the mesh's parts, each once, as the parts hold them now.
        /// </summary>
        public ModelEffectCollection Effects
        {
            get
            {
                List<Effect> effects = new List<Effect>();
                foreach (ModelMeshPart part in meshParts)
                {
                    if (part.Effect != null && !effects.Contains(part.Effect))
                    {
                        effects.Add(part.Effect);
                    }
                }
                return new ModelEffectCollection(effects);
            }
        }

        /// <summary>
        /// Both Draw overloads render nothing, unlike XNA, where each part is drawn with its
        /// effect.
        /// </summary>
        public void Draw()
        {
        }

        public void Draw(SaveStateMode saveStateMode)
        {
        }
    }

    public sealed class ModelMeshPart
    {
        internal ModelMeshPart(Effect effect)
        {
            Effect = effect;
        }

        public Effect Effect { get; set; }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts)
            : base(parts)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}

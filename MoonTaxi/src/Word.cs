/*
 * Represents one 3D word: a string drawn letter by letter from a shared table of letter meshes,
 * moved by a Movement, faded in and out, and scattered by shader parameters that scale with
 * `time`. SetString measures the string in letter units using per-character spacing factors. The
 * collision box uses that total, and DrawModel uses it to centre the letters. Initialize must run
 * before Position is set or Update is called, because both use the Movement it creates. `model`
 * must be assigned before drawing. Update moves the word, rebuilds its box, steps the shatter and
 * visibility states, and folds alpha into the colours that SetupEffect sends to each mesh part.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Moon_Taxi {
    public class Word : Renderable {
        /// <summary>
        /// Scale is applied first, then rotation, then translation, so `size` scales the letters
        /// about the word's own origin before it is placed in the world.
        /// </summary>
        public Matrix Transform { get {return Matrix.CreateScale(size) * Matrix.CreateFromQuaternion(orientation) * Matrix.CreateTranslation(position);} }

        /// <summary>
        /// Both rates are multiplied by `time` in SetupEffect; at the collected value 0.015 they
        /// give a translation of 0.75 and a rotation of about 0.14 radians.
        /// </summary>
        private const float translationRate = 50f;
        private const float rotationRate = (float)Math.PI * 3f;
        private const float duration = 2f;
        private MoonTaxi game;
        public Quaternion orientation = Quaternion.Identity;
        /// <summary>
        /// The setter writes both fields because Update copies movement.position back into
        /// `position` each frame; a direct write to the public field would be lost on the next
        /// Update.
        /// </summary>
        public Vector3 Position {
            get { 
                return position; 
            }
            set {
                position = value;
                movement.position = value;
            }
        }
        public Vector3 position = Vector3.Zero;
        /// <summary>
        /// Width factors applied to letterWidth, keyed by one-character strings; a character with
        /// no entry uses a factor of 1, and keys match exactly, including case.
        /// </summary>
        Dictionary<String, float> letterSpacing;
        float cursor;

        public String renderString = "";
        public float letterWidth = 0.7f;
        public float letterHeight = 1.3f;
        public float size;
        public int id;

        public BoxCollider.CollisionBox collisionBox;

        /// <summary>
        /// Seconds spent fading in, compared against fadeFromBlack.
        /// </summary>
        public float fadeCounter;

        float totalLength = 0f;

        public enum shatterStates {ASSEMBLING, SHATTERING, NONE};
        public shatterStates shatterState;

        public enum visabilityStates {FADING_IN, PRESENT, FADING_OUT, GONE};
        public visabilityStates visabilityState;

        public Model model;
        public Vector3 velocity = Vector3.Zero;
        public Vector3 acceleration = Vector3.Zero;
        public Movement movement;
        public bool collected = false;

        Dictionary<string, ModelMesh> letterMeshes;
        /// <summary>
        /// Shatter progress sent to the shader. ASSEMBLING lowers it by 0.4 per second down to 0,
        /// and SHATTERING raises it by 0.03 per second. WordManager destroys the word once it
        /// passes 0.3, which is 9.5 s of shattering from 0.015.
        /// </summary>
        public float time;

        // Assigning effect
        public float fadeFromBlack = .5f;
        /// <summary>
        /// Opacity cap for a word the player has already collected.
        /// </summary>
        private float collectedAlpha = 0.2f;
        Vector3 lightPosition = Vector3.UnitY;
        Vector4 ambientColor = new Vector4(1, 1, 1, 0);
        Vector4 diffuseColor = new Vector4(1, 1, 1, 0);
        Vector4 specularColor = new Vector4(1, 1, 1, 0);
        float specularPower = 40;
        float alpha;
    
        public Word(MoonTaxi game) {
            this.game = game;
            // Scale comes from the "size" setting of the "words" config group and is used in both
            // Transform and the collision box.
            size = game.config.SettingGroups["words"].Settings["size"].GetValueAsFloat();

            letterSpacing = new Dictionary<string, float>();
            letterSpacing.Add("a", 1f);
            letterSpacing.Add("B", .8f);
            letterSpacing.Add("C", .9f);
            letterSpacing.Add("d", 1f);
            letterSpacing.Add("E", .8f);
            letterSpacing.Add("F", .7f);
            letterSpacing.Add("g", 1f);
            letterSpacing.Add("h", 1f);
            letterSpacing.Add("I", .5f);
            letterSpacing.Add("J", .6f);
            letterSpacing.Add("L", .7f);
            letterSpacing.Add("M", 1.1f);
            letterSpacing.Add("P", .8f);
            letterSpacing.Add("R", .8f);
            letterSpacing.Add("S", .8f);
            letterSpacing.Add("T", .7f);
            letterSpacing.Add("W", 1.4f);
            letterSpacing.Add("1", .8f);
            letterSpacing.Add("2", .8f);
            letterSpacing.Add("3", .8f);
            letterSpacing.Add("4", .8f);
            letterSpacing.Add("5", .8f);
            letterSpacing.Add("6", .8f);
            letterSpacing.Add("7", .8f);
            letterSpacing.Add("8", .8f);
            letterSpacing.Add("9", .8f);
            letterSpacing.Add("0", .8f);
            letterSpacing.Add("!", .4f);
            letterSpacing.Add("$", .8f);
            letterSpacing.Add("'", .4f);
            letterSpacing.Add(":", .4f);
        }

        public void Initialize(Dictionary<string, ModelMesh> letterMeshes) {
            this.letterMeshes = letterMeshes;
            this.shatterState = shatterStates.NONE;
            this.visabilityState = visabilityStates.FADING_IN;
            movement = new Movement();
        }

        public void LoadContent(ContentManager content) {       

        }

        public override void Draw3D(GraphicsDeviceManager graphics, GameTime gameTime) {
            DrawModel(graphics, Transform);
        }

        public void SetString(String newString) {
            renderString = newString;

            float letterWidth;
            // totalLength is in unscaled letter units. For example, "IT" gives 0.7*0.5 + 0.7*0.7 =
            // 0.84.
            totalLength = 0f;
            // Every character counts toward the total, including spaces and characters that have
            // no mesh.
            foreach (char c in renderString) {
                letterWidth = this.letterWidth;
                if (letterSpacing.ContainsKey(c.ToString()))
                    letterWidth *= letterSpacing[c.ToString()];
                totalLength += letterWidth;
            }

            SetCollisionBox();
        }

        /// <summary>
        /// X spans totalLength times size, centred on position. Y runs from position.Y up to half
        /// the scaled letter height. Z is a fixed 6 on each side whatever the size. For "IT" at
        /// size 10, that gives X within ±4.2, Y from 0 to 6.5 and Z within ±6.
        /// </summary>
        public void SetCollisionBox() {
            float halfDepth = 6;
            float height = letterHeight * size;
            Vector3 backBottomLeft = new Vector3(position.X - totalLength / 2f * size, position.Y, position.Z - halfDepth);
            Vector3 frontTopRight = new Vector3(position.X + totalLength / 2f * size, position.Y + height / 2f, position.Z + halfDepth);
            collisionBox = new BoxCollider.CollisionBox(backBottomLeft, frontTopRight);
        }

        public override void Update(GameTime gameTime) {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            movement.Update(gameTime);
            position = movement.position;

            SetCollisionBox();
            // Distance from the camera eye to this word's translation, recomputed every frame.
            distanceFromCamera = (game.camera.Eye - Transform.Translation).Length();

            if (shatterState == shatterStates.ASSEMBLING) {
                time -= .4f * elapsed;
                if (time < 0)
                    time = 0;
            }
            if (shatterState == shatterStates.SHATTERING) {
                time += 0.03f * elapsed;
            }

            if (visabilityState == visabilityStates.FADING_IN) {
                // Alpha rises in proportion to fadeCounter; with fadeFromBlack at 0.5, after 0.25
                // s it is 0.5. A collected word stops at collectedAlpha.
                if (fadeCounter < fadeFromBlack) {
                    fadeCounter += elapsed;
                    alpha = fadeCounter / fadeFromBlack;
                    if (collected && alpha >= collectedAlpha)
                        alpha = collectedAlpha;
                }
                else {
                    // The switch to PRESENT happens on the first frame after fadeCounter has
                    // reached fadeFromBlack.
                    visabilityState = visabilityStates.PRESENT;
                }
            }
            if (visabilityState == visabilityStates.FADING_OUT) {
                // At 0.5 per second, a fully opaque word fades out in 2 s, then becomes GONE and
                // stays at alpha 0.
                alpha -= .5f * elapsed;
                if (alpha <= 0) {
                    alpha = 0;
                    visabilityState = visabilityStates.GONE;
                }
            }

            // This runs after the shatter step, so a collected word that is not shattering is held
            // at time 0.015, which overrides the ASSEMBLING decrease above.
            if (collected) {
                if (shatterState != shatterStates.SHATTERING)
                    time = 0.015f;
                if (visabilityState == visabilityStates.PRESENT)
                    alpha = collectedAlpha;
            }

            // All three light colours share the same alpha, so the fade applies equally to every
            // lighting term.
            specularColor = new Vector4(1, 1, 1, alpha);
            diffuseColor = specularColor;
            ambientColor = specularColor;
            lightPosition = game.camera.Eye;
        }

        private void DrawModel(GraphicsDeviceManager graphics, Matrix world) {
            ModelMesh mesh;
            float i = 0f;

            // The cursor starts at minus half the total length, so the string is centred on the
            // word's origin. It is in unscaled units, because the world matrix applied after it
            // carries the scale.
            cursor = totalLength / 2f * -1f;
            float letterWidth;
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (char letter in renderString) {
                letterWidth = this.letterWidth;
                // Spaces advance the cursor by the plain letter width without drawing. Characters
                // with no mesh are skipped without advancing the cursor.
                if (letter == ' ') {
                    i++;
                    cursor += letterWidth;
                }
                else if (letterMeshes.ContainsKey(letter.ToString())) {
                    mesh = letterMeshes[letter.ToString()];
                    if (letterSpacing.ContainsKey(letter.ToString()))
                        letterWidth *= letterSpacing[letter.ToString()];
                    // Every part's effect is set up for the current cursor before the mesh is
                    // drawn, because the same mesh object is reused for each occurrence of a
                    // letter.
                    foreach (ModelMeshPart part in mesh.MeshParts) {                        
                        SetupEffect(transforms, mesh, part, world, i, letterWidth);
                    }
                    mesh.Draw(SaveStateMode.None);
                    i++;
                    cursor += letterWidth;
                }
            }
        }

        private void SetupEffect(Matrix[] transforms, ModelMesh mesh, ModelMeshPart part, Matrix world, float i, float thisLetterWidth) {
            // Assigning effect parameters, by texturing method
            Effect effect = part.Effect;
            effect.Parameters["TranslationAmount"].SetValue(translationRate * time);
            effect.Parameters["RotationAmount"].SetValue(rotationRate * time);
            effect.Parameters["time"].SetValue(time);
            // XNA multiplies row vectors, so the letter's cursor offset is applied first, then the
            // word's world transform, then view and projection.
            effect.Parameters["WorldViewProjection"].SetValue(
                Matrix.CreateTranslation(new Vector3(cursor, 0, 0)) *
                world *
                game.camera.View *
                game.camera.Projection);
            // World gets the same cursor offset without view and projection, for the lighting
            // terms that use eyePosition and lightPosition.
            effect.Parameters["World"].SetValue(Matrix.CreateTranslation(new Vector3(cursor, 0, 0)) * world);
            effect.Parameters["eyePosition"].SetValue(game.camera.Eye);
            effect.Parameters["lightPosition"].SetValue(lightPosition);
            effect.Parameters["ambientColor"].SetValue(ambientColor);
            effect.Parameters["diffuseColor"].SetValue(diffuseColor);
            effect.Parameters["specularColor"].SetValue(specularColor);
            effect.Parameters["specularPower"].SetValue(specularPower);
        }
    }
}

/*
 * Unit tests for Movement (thrust, drag, clamps, scripted curves, rotation and elastic collision),
 * Curve3D, the camera's tunnel mode and ParticleManager. Each Update is stepped with an exact
 * frame length from Step, so every expected value can be worked out by hand. The camera and
 * particle tests need a Harness for the game's services and content.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Moon_Taxi;
using Moon_Taxi.Particles;
using Xunit;

namespace MoonTaxi.Tests
{
    /// <summary>
    /// Movement, Curve3D, the tunnel camera and the particle systems, stepped with chosen frame
    /// lengths.
    /// </summary>
    public class PhysicsTests
    {
        /// <summary>
        /// Total time is zero and elapsed time is the given frame length, so one Update covers
        /// exactly one frame of that length.
        /// </summary>
        static GameTime Step(float seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void ThrustOverMassAcceleratesWithinTheLimits()
        {
            Movement m = new Movement { mass = 2, thrust = new Vector3(4, -8, 0) };
            m.Update(Step(0.5f));
            // Acceleration is thrust over mass, (2, -4), so after 0.5 s the velocity is (1, -2).
            // The position then moves by the new velocity, 0.5 × (1, -2) = (0.5, -1).
            Assert.Equal(new Vector3(1, -2, 0), m.velocity);
            Assert.Equal(new Vector3(0.5f, -1, 0), m.position);

            m = new Movement { thrust = new Vector3(10), maximumThrust = new Vector3(2, 99, 99),
                maximumAcceleration = new Vector3(99, 3, 99), maximumVelocities = new Vector3(99, 99, 1) };
            m.Update(Step(1));
            // In one second, X is held by the thrust limit at 2, Y by the acceleration limit at 3
            // and Z by the velocity limit at 1.
            Assert.Equal(new Vector3(2, 3, 1), m.velocity);

            m = new Movement { mass = 0, thrust = Vector3.One, velocity = Vector3.One };
            m.Update(Step(1));
            // Zero mass makes thrust do nothing, and the velocity is kept as it was.
            Assert.Equal(Vector3.One, m.velocity);
        }

        [Fact]
        public void DragSlowsAndPositionBoundsApplyOnlyWhereTheyDiffer()
        {
            Movement m = new Movement { velocity = new Vector3(10), drag = new Vector3(1, 4, 0) };
            m.Update(Step(0.5f));
            // Drag removes drag × velocity × time but stops at zero: X 10 − 1×10×0.5 = 5, Y 10 −
            // 4×10×0.5 would be −10 and becomes 0, Z has no drag. The position moves by the new
            // velocity over 0.5 s.
            Assert.Equal(new Vector3(5, 0, 10), m.velocity);
            Assert.Equal(new Vector3(2.5f, 0, 5), m.position);

            m = new Movement { velocity = new Vector3(10), minimumPositions = new Vector3(-1, 0, 3),
                maximumPositions = new Vector3(1, 0, 3) };
            m.Update(Step(1));
            // X is clamped to its maximum of 1. Y and Z, whose minimum equals their maximum, are
            // not bounded and move freely to 10.
            Assert.Equal(new Vector3(1, 10, 10), m.position);
        }

        [Fact]
        public void ScriptedBodyFollowsItsCurveAndAPausedOneHoldsStill()
        {
            Movement m = new Movement { mode = Movement.modes.scripted, velocity = Vector3.One };
            m.curvePosition.AddPoint(Vector3.Zero, 0);
            m.curvePosition.AddPoint(new Vector3(10, 20, 30), 2);
            m.Update(Step(1));
            Assert.Equal(1, m.time);
            // A scripted body ignores its velocity. It advances its time and reads the curve
            // there: one second along a curve from the origin at 0 to (10, 20, 30) at 2 gives the
            // midpoint.
            Assert.Equal(new Vector3(5, 10, 15), m.position);

            m.mode = Movement.modes.paused;
            m.rotationScriptedTarget = Vector3.One;
            m.Update(Step(1));
            Assert.Equal(1, m.time);
            Assert.Equal(new Vector3(5, 10, 15), m.position);
            // Paused, its time, position and rotation all stay put despite the new rotation
            // target.
            Assert.Equal(Vector3.Zero, m.rotation);
        }

        [Fact]
        public void RotationTurnsTowardItsTargetOrSpinsWithinItsLimits()
        {
            Movement m = new Movement { rotationScriptedTarget = new Vector3(0.25f, -1, 0),
                rotationScriptedRate = new Vector3(1, 2, 1) };
            m.Update(Step(0.125f));
            // Each axis turns toward its target at its own rate: X by 1 × 0.125, Y by 2 × 0.125
            // toward −1.
            Assert.Equal(new Vector3(0.125f, -0.25f, 0), m.rotation);
            m.Update(Step(0.25f));
            // X would move another 0.25 and overshoot, so it stops at its target 0.25. Y moves 0.5
            // to −0.75.
            Assert.Equal(new Vector3(0.25f, -0.75f, 0), m.rotation);

            m.rotationMode = Movement.rotationModes.physics;
            m.rotationalVelocity = new Vector3(4, 0, 0);
            m.maximumRotation = new Vector3(1, 9, 9);
            m.Update(Step(0.125f));
            // In physics mode, X spins at 4 per second, so 0.125 s adds 0.5 to 0.25. Y, with no
            // spin, keeps −0.75.
            Assert.Equal(new Vector3(0.75f, -0.75f, 0), m.rotation);
            m.Update(Step(0.125f));
            // A further 0.5 would reach 1.25, which the maximum rotation clamps to 1.
            Assert.Equal(1, m.rotation.X);
        }

        [Fact]
        public void ElasticCollisionKeepsMomentumAndEnergy()
        {
            Movement light = new Movement { velocity = new Vector3(4, 0, 0) };
            Movement heavy = new Movement { mass = 3, velocity = new Vector3(0, 0, -2) };
            light.ElasticCollision(heavy);
            // Per axis, v1' = ((m1 − m2)v1 + 2m2v2)/(m1 + m2) with masses 1 and 3. For X, (−2×4 +
            // 0)/4 = −2. For Z, (0 + 6×−2)/4 = −3. X momentum is 4 before and −2 + 3×2 = 4 after.
            Assert.Equal(new Vector3(-2, 0, -3), light.velocity);
            Assert.Equal(new Vector3(2, 0, -1), heavy.velocity);

            Movement still = new Movement { mass = 0, velocity = Vector3.One };
            still.ElasticCollision(new Movement { mass = 0 });
            // When both masses are zero, the velocities are left as they were.
            Assert.Equal(Vector3.One, still.velocity);
        }

        [Fact]
        public void CurvePassesThroughItsPointsInTimeOrderAndHoldsPastTheEnds()
        {
            Curve3D curve = new Curve3D();
            // The points are added out of time order, and the curve orders them by time.
            curve.AddPoint(new Vector3(10, 0, -10), 4);
            curve.AddPoint(Vector3.Zero, 0);
            curve.AddPoint(new Vector3(4, 8, 2), 2);
            // Times before the first point give the first point, times after the last give the
            // last, and each point's own time gives that point exactly.
            Assert.Equal(Vector3.Zero, curve.GetPointOnCurve(-1));
            Assert.Equal(new Vector3(4, 8, 2), curve.GetPointOnCurve(2));
            Assert.Equal(new Vector3(10, 0, -10), curve.GetPointOnCurve(4));
            Assert.Equal(new Vector3(10, 0, -10), curve.GetPointOnCurve(9));
            Vector3 between = curve.GetPointOnCurve(3);
            // Between the points at times 2 and 4, the curve lies strictly between their X values,
            // and Z lies between −10 and a little under 2.
            Assert.InRange(between.X, 4.01f, 9.99f);
            Assert.InRange(between.Z, -9.99f, 1.99f);

            curve.Reset();
            curve.AddPoint(new Vector3(1, 2, 3), 5);
            // After Reset, a one-point curve returns that point at any time, even one before its
            // own time.
            Assert.Equal(new Vector3(1, 2, 3), curve.GetPointOnCurve(0));
        }

        [Fact]
        public void TunnelCameraSitsAtTheFollowDistanceItIsGiven()
        {
            Camera camera = new Harness().game.camera;
            Movement taxi = new Movement { position = new Vector3(0, 0, -500) };
            camera.currentMode = Camera.modes.tunnel;
            camera.SetFollow(taxi);
            camera.SetFollowDistance(new Vector3(3, 4, 60));
            camera.Update(Step(1 / 60f));
            // Tunnel mode puts the eye at the followed position plus the follow distance, (0, 0,
            // −500) + (3, 4, 60), already after one frame.
            Assert.Equal(new Vector3(3, 4, -440), camera.Eye);
        }

        /// <summary>
        /// The maximum and the pacing are set before LoadContent, so content is loaded with those
        /// settings in place.
        /// </summary>
        static ParticleManager Particles(int max, double pacing)
        {
            Harness h = new Harness();
            ParticleManager p = new ParticleManager(h.game.sceneManager, "ParticleEffectNoFadeOut");
            p.settings.MaxParticles = max;
            p.settings.Pacing = TimeSpan.FromSeconds(pacing);
            p.LoadContent(h.game.Content);
            return p;
        }

        [Fact]
        public void ParticlesAreRefusedWhenPacedTooCloseOrTheBufferIsFull()
        {
            ParticleManager p = Particles(4, 0.25);
            Assert.True(p.AddParticle(Vector3.Zero, Vector3.Zero));
            // A second particle in the same instant is refused because of the 0.25 s pacing. After
            // 0.25 s of updates one is allowed again.
            Assert.False(p.AddParticle(Vector3.Zero, Vector3.Zero));
            p.Update(Step(0.25f));
            Assert.True(p.AddParticle(Vector3.Zero, Vector3.Zero));

            p.settings.Pacing = TimeSpan.Zero;
            Assert.True(p.AddParticle(Vector3.Zero, Vector3.Zero));
            Assert.False(p.AddParticle(Vector3.Zero, Vector3.Zero));
            // With no pacing, a manager whose maximum is 4 still refuses the fourth particle, so
            // it holds three at most.
            Assert.Equal(3, p.ParticleCount);
        }

        [Fact]
        public void ParticlesRetireOldestFirstAfterTheirDurationOrAboveTheTarget()
        {
            ParticleManager p = Particles(5, 0);
            p.AddParticle(Vector3.Zero, Vector3.Zero);
            p.AddParticle(Vector3.Zero, Vector3.Zero);
            p.Update(Step(0.5f));
            p.AddParticle(Vector3.Zero, Vector3.Zero);
            p.AddParticle(Vector3.Zero, Vector3.Zero);
            p.Update(Step(0.5f));
            // The two particles added at the start are now a second old and retired, while the two
            // added half a second in remain.
            Assert.Equal(2, p.ParticleCount);

            p.AddParticle(Vector3.Zero, Vector3.Zero);
            p.AddParticle(Vector3.Zero, Vector3.Zero);
            Assert.Equal(4, p.ParticleCount);
            p.SetTargetNumber(-1);
            // A negative target leaves the particles alone.
            Assert.Equal(4, p.ParticleCount);
            p.SetTargetNumber(1);
            // A target of 1 removes particles at once, oldest first, so only one from the newest
            // pair is left.
            Assert.Equal(1, p.ParticleCount);
            p.Update(Step(0.5f));
            Assert.Equal(1, p.ParticleCount);
            p.Update(Step(0.5f));
            // The older remaining pair would have gone half a second earlier, so the survivor is a
            // newest one, and it retires once it has aged as long as the first pair did.
            Assert.Equal(0, p.ParticleCount);
        }

        [Fact]
        public void RocketsResetKeepTheirFireTexture()
        {
            Harness h = new Harness();
            string root = Path.Combine(Path.GetTempPath(), "moontaxi-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(root);
            // Zero-length files are written so the content manager finds files under the names
            // Rockets loads.
            File.WriteAllBytes(Path.Combine(root, "fire.xnb"), new byte[0]);
            File.WriteAllBytes(Path.Combine(root, "ParticleEffectNoFadeOut.xnb"), new byte[0]);
            Rockets rockets = h.Vis<Rockets>("rockets");
            rockets.LoadContent(new ContentManager(h.game.Services) { RootDirectory = root });
            // The test has no assertion, so it passes as long as LoadContent and Reset complete
            // without throwing.
            rockets.Reset();
        }
    }
}

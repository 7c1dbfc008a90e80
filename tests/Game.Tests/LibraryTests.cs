/*
 * Tests standalone helpers one at a time: input validation that gates a button, rectangle
 * splitting, math for angles, curves and throws, a xorshift generator, strip meshes, the combo
 * counter and the time-scale controller. Pure functions are called directly, while scene
 * components run either in a bare World advanced with Engine.Step or in a game Session so that
 * their scene and singletons exist.
 */
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using RectEx;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

namespace Game.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Passes when the vectors differ by less than 1e-4 in length, so float rounding in the
        /// curve math does not fail a check.
        /// </summary>
        static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-4f, $"expected {expected}, got {actual}");

        [Fact]
        public void AnInvalidInputFieldDisablesItsButton()
        {
            using var world = new World();
            var field = new GameObject("Email");
            // The object stays inactive while components are added, so their Awake and OnEnable
            // first run once the Incorrect child is attached.
            field.SetActive(false);
            var input = field.AddComponent<InputField>();
            var validated = field.AddComponent<ValidatedInputField>();
            validated.RequiredPattern = "^[^@ ]+@[^@ ]+$";
            var incorrect = new GameObject("Incorrect");
            incorrect.transform.SetParent(field.transform);
            field.SetActive(true);
            var send = new GameObject("Send", typeof(Button));
            send.AddComponent<ValidatedInputDependent>().ValidatedInputFields = new[] { validated };
            var button = send.GetComponent<Button>();

            // The empty text fails the pattern, so after a step the button is off and the
            // Incorrect marker shows.
            Engine.Step();
            Assert.False(button.interactable);
            Assert.True(incorrect.activeSelf);

            // One @ and no spaces match the pattern.
            input.text = "driver@example.com";
            Engine.Step();
            Assert.True(button.interactable);
            Assert.False(incorrect.activeSelf);

            input.text = "driver";
            Engine.Step();
            Assert.False(button.interactable);
            Assert.True(incorrect.activeSelf);
        }

        [Fact]
        public void AColumnSplitsARectIntoRowsByCountOrWeight()
        {
            var rect = new Rect(0, 0, 100, 50);
            // Two rows in a height of 50 with a gap of 10 are 20 high each, the second starting at
            // 20 + 10 = 30.
            Assert.Equal(new[] { new Rect(0, 0, 100, 20), new Rect(0, 30, 100, 20) }, rect.Column(2, 10));
            // Weights 1 and 3 split the 40 left after the gap into 10 and 30, the second starting
            // at 10 + 10 = 20.
            Assert.Equal(new[] { new Rect(0, 0, 100, 10), new Rect(0, 20, 100, 30) }, rect.Column(new[] { 1f, 3f }, 10));
        }

        [Fact]
        public void MathHelpersGiveAnglesCurvesAndArcs()
        {
            // Angles are degrees from +x: straight up is 90, straight left 180.
            Assert.Equal(90f, DralavelMath.VecToDeg(new Vector2(0, 1)), 3);
            Assert.Equal(180f, DralavelMath.VecToDeg(new Vector2(-1, 0)), 3);

            var p1 = new Vector3(0, 0, 0);
            var p2 = new Vector3(4, 2, 0);
            var tangent = new Vector3(0, 0, 8);
            // The spline passes through its ends at t = 0 and t = 1; with zero tangents its middle
            // is the midpoint (2, 1, 0).
            AssertNear(p1, DralavelMath.CalcSpline(p1, p2, tangent, tangent, 0f));
            AssertNear(p2, DralavelMath.CalcSpline(p1, p2, tangent, tangent, 1f));
            AssertNear(new Vector3(2, 1, 0), DralavelMath.CalcSpline(p1, p2, Vector3.zero, Vector3.zero, 0.5f));

            var control = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(2, 0, 0) };
            // For this quadratic Bezier, t = 0.5 weighs the points 0.25, 0.5, 0.25: (0,0) × 0.25 +
            // (1,2) × 0.5 + (2,0) × 0.25 = (1, 1).
            AssertNear(new Vector3(1, 1, 0), DralavelMath.CalcBezierPos(control, 0.5f));
            AssertNear(new Vector3(2, 0, 0), DralavelMath.CalcBezierPos(control, 1f));

            // A 45° throw at 10 lands v0²/g away (gravity eased by 0.1), at its peak halfway.
            var g = Mathf.Abs(Physics.gravity.y) - 0.1f;
            // The range v² sin 2θ / g at 45° is 100 / g, and at half of it the height v² sin²θ /
            // 2g is 25 / g.
            AssertNear(new Vector3(0, 0, 100f / g), DralavelMath.GetParabolaPos(10f, 45f, 100f / g, Vector3.forward));
            AssertNear(new Vector3(0, 25f / g, 50f / g), DralavelMath.GetParabolaPos(10f, 45f, 50f / g, Vector3.forward));
        }

        [Fact]
        public void XorshiftGivesMarsagliasSequenceAndDigitsBelowMax()
        {
            var random = new Xorshift(88675123);
            Assert.Equal(new uint[] { 3701687786, 458299110, 2500872618 }, new[] { random.Next(), random.Next(), random.Next() });

            var dice = new Xorshift(7);
            // Two hundred rolls of GetRand(6) must all fall in 0 to 5 and hit each of the six
            // values.
            var rolls = Enumerable.Range(0, 200).Select(_ => dice.GetRand(6)).ToArray();
            Assert.All(rolls, r => Assert.InRange(r, 0, 5));
            Assert.Equal(6, rolls.Distinct().Count());
        }

        [Fact]
        public void AMeshMakerBuildsAStripWithItsCollider()
        {
            var game = new Session();
            game.Run("wait 0.1");
            // The maker comes from the game's ObjectPutter, so the session runs a short wait
            // first.
            var maker = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker).GetComponent<MeshMaker>();
            // Three cross-sections 6 units apart along z, each a centre with points 1 unit to
            // either side.
            var strip = Enumerable.Range(0, 3).Select(i => new MeshInfo(new Vector3(0, 0, 6 * i), new Vector3(1, 0, 6 * i), new Vector3(-1, 0, 6 * i))).ToList();

            // MakeMesh returns the last section of the strip it built.
            Assert.Same(strip[2], maker.MakeMesh(strip));
            var mesh = maker.GetComponent<MeshFilter>().sharedMesh;
            // Two vertices per section make 6, and each of the two segments adds two triangles,
            // joining sections 0 to 1 and then 1 to 2.
            Assert.Equal(6, mesh.vertices.Length);
            Assert.Equal(new[] { 0, 1, 2, 1, 3, 2, 2, 3, 4, 3, 5, 4 }, mesh.triangles);
            Assert.Equal(0.5f, mesh.uv[4].y - mesh.uv[2].y);     // a 6-unit segment at speed 12
            var collider = maker.GetComponent<MeshCollider>();
            Assert.Same(mesh, collider.sharedMesh);
            Assert.True(collider.convex);

            maker.MakeMesh(strip.Take(2).ToList(), hasCollider: false);
            // Two sections give 4 vertices, and with hasCollider false the collider is switched
            // off.
            Assert.Equal(4, maker.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            Assert.False(collider.enabled);

            // Built again with its collider, the strip collides again; each rebuild frees the last mesh.
            maker.MakeMesh(strip);
            Assert.True(collider.enabled);
            // Unity destroys objects at the end of a frame, so a frame passes before the first
            // mesh compares equal to null.
            game.Run("wait 0");
            Assert.True(mesh == null);
        }

        [Fact]
        public void AComboCountsHitsAndMissesOnlyARunningCombo()
        {
            var game = new Session();
            game.Run("wait 0.1");
            var canvas = GameObject.Find("MainCanvas").transform;
            var label = new GameObject("ComboMessage", typeof(RectTransform), typeof(Text));
            label.transform.SetParent(canvas, false);
            var message = label.AddComponent<Message>();
            // Set assigns the Message to the combo's message member and returns the combo.
            var combo = new GameObject("ComboManager").AddComponent<ComboManager>().Set("message", message);
            var text = label.GetComponent<Text>();
            // A frame lets the new components start before Init.
            game.Run("wait 0.1");

            combo.Init();
            // Resetting while no combo runs leaves the count at 1 and shows no MISS.
            combo.ResetCombo();
            Assert.Equal(1, combo.CurrentCombo);
            Assert.NotEqual("MISS", text.text);

            combo.Increase();
            combo.Increase();
            Assert.Equal(3, combo.CurrentCombo);
            // Two hits take the count from 1 to 3 and show GOOD!; resetting that running combo
            // then shows MISS.
            Assert.Equal("GOOD!", text.text);
            combo.ResetCombo();
            Assert.Equal(1, combo.CurrentCombo);
            Assert.Equal("MISS", text.text);
        }

        [Fact]
        public void TheTimeControllerSlowsFadesAndStopsAFadeForAFixedScale()
        {
            var game = new Session();
            game.Run("wait 0.1");
            var time = SingletonMonoBehaviour<TimeController>.Instance;

            // A slow of 5 sets the scale to 0.01, and reset restores 1.
            time.SlowTimeScale(5f);
            Assert.Equal(0.01f, Time.timeScale);
            time.ResetTimeScale();
            Assert.Equal(1f, Time.timeScale);

            bool finished = false;
            // Fading from 1 to 0 over 0.5 s gives about 0.5 halfway; at the end the scale is 0 and
            // the callback has run.
            time.FadeTimer(0f, 0.5f, () => finished = true);
            game.Run("wait 0.25");
            Assert.InRange(Time.timeScale, 0.4f, 0.6f);
            game.Run("wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(finished);

            finished = false;
            // A fade from 1 to 0 over 1 s is cut short by a fixed scale: the scale stays 0.5 and
            // the callback never runs.
            time.FadeTimer(1f, 0f, 1f, () => finished = true);
            game.Run("wait 0.2");
            time.UpdateTimeScale(0.5f);
            game.Run("wait 1");
            Assert.Equal(0.5f, Time.timeScale);
            Assert.False(finished);
            // Puts the scale back to 1 for what runs next.
            time.ResetTimeScale();
        }
    }
}

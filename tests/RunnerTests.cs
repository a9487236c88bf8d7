/*
 * Tests the world-bending component and two objects that read from it: guide lines and the player
 * plane. Each test assembles objects with `Build` and `Make`, then advances the engine frame by
 * frame. It checks the bend values `actualx` and `actualy`, which are mirrored, negated, into
 * every listed material's `_CurveX` and `_CurveY`. It also checks the generator speed, the guide
 * objects spawned under each line, and the plane's animator state and velocity.
 */
using System;
using System.Collections.Generic;
using RunnerEngine;
using UnityEngine;
using Xunit;
using Rule = RunnerEngine.WorldSshaderOrienter.BendingRules;

public class RunnerTests : SceneTest {
    [Fact]
    public void WorldBend() {
        // Each bending rule runs against the same bounds: `actualx` within ±0.00936 (0.0036×2.6)
        // and `actualy` within ±0.00225 (0.0009×2.5).
        foreach (Rule rule in new[] { Rule.Consistent, Rule.FullyRandom, Rule.Manual }) {
            // Runs again inside the loop so that each rule starts from an empty world, not from
            // the previous rule's objects and bend.
            Engine.Reset();
            var mats = new List<Material> { new Material(Shader.Find("a")), new Material(Shader.Find("b")) };
            Transform sky = Make("sky").transform;
            var w = Build<WorldSshaderOrienter>(o => { o.bendingRule = rule; o.factor = 0.0001f; o.sky = sky; o.materiallist = mats; });
            Engine.RunFor(0.05f);
            float moved = 0;
            for (int i = 0; i < 300; i++) {
                Engine.Frame();
                Assert.InRange(w.actualx, -0.0036f * 2.6f, 0.0036f * 2.6f);
                Assert.InRange(w.actualy, -0.0009f * 2.5f, 0.0009f * 2.5f);
                // Checked on every frame, not only at the end, so the materials never trail the
                // bend by a frame.
                foreach (Material m in mats) { Assert.Equal(-w.actualx, m.GetFloat("_CurveX")); Assert.Equal(-w.actualy, m.GetFloat("_CurveY")); }
                moved = Math.Max(moved, Math.Abs(w.actualx));
            }
            // `Manual` must leave `actualx` at exactly zero for all 300 frames.
            if (rule == Rule.Manual) Assert.Equal(0f, moved);
            // `Consistent` must move the bend past 0.0015 within 300 frames and turn the sky away
            // from identity.
            if (rule == Rule.Consistent) { Assert.True(moved > 0.0015f); Assert.False(sky.localRotation == Quaternion.identity); }
        }
    }

    [Fact]
    public void BendLimitsAndSpeedTimers() {
        // `Manual` is used so that only the explicit `SetNewDirection` calls below change the
        // bend.
        var w = Build<WorldSshaderOrienter>(o => { o.bendingRule = Rule.Manual; o.factor = 0.0001f; o.sky = Make("sky").transform; });
        var clock = typeof(Time).GetProperty("time"); float now = Time.time;
        // `Time.time` has no public setter here, so reflection sets it around the call and then
        // restores it.
        clock.SetValue(null, 2200f); w.SetNewDirection(4); clock.SetValue(null, now); // a bend chosen 2200 s into the game
        Engine.RunFor(0.05f); for (int i = 0; i < 60; i++) Engine.Frame();
        // Direction 4 picked at 2200 s must settle within 0.000101 below 0.0036×0.55 = 0.00198.
        Assert.InRange(w.actualx, 0.0036f * 0.55f - 0.000101f, 0.0036f * 0.55f);
        w.StopBending(); w.SetNewDirection(2);
        Engine.RunFor(0.05f); for (int i = 0; i < 100; i++) Engine.Frame();
        // Direction 2 must settle within 0.000101 below 0.00936.
        Assert.InRange(w.actualx, 0.0036f * 2.6f - 0.000101f, 0.0036f * 2.6f);
        w.StopBending(); w.SetNewDirection(7);
        Engine.RunFor(0.05f); for (int i = 0; i < 40; i++) Engine.Frame();
        // Direction 7 must land exactly on the `actualy` limit of 0.00225, while `actualx` stays
        // under 0.006.
        Assert.Equal(0.0009f * 2.5f, w.actualy);
        Assert.True(w.actualx < 0.006f);
        float t0 = Time.time;
        w.StopBending(); w.SetNewDirection(5);
        // At speed 3, direction 5 must reach `actualy` 0.0009, hold it, and drop away after
        // roughly 1 s of game time (0.9 to 1.2 s after `t0`).
        PlataformGenerator.instance.speed = 3;
        Assert.True(RunUntil(() => w.actualy == 0.0009f));
        for (int i = 0; i < 100; i++) Engine.Frame(); // far more frames than 50 a second: the 1 s bend still holds
        Assert.Equal(0.0009f, w.actualy);
        Assert.True(RunUntil(() => w.actualy != 0.0009f));
        Assert.InRange(Time.time - t0, 0.9f, 1.2f);
    }

    [Fact]
    public void TestInput() {
        var mat = new Material(Shader.Find("a"));
        // `materiallist` is added to rather than assigned, so the list must exist before the
        // object is activated.
        var w = Build<WorldSshaderOrienter>(o => { o.bendingRule = Rule.Manual; o.factor = 0.001f; o.sky = Make("sky").transform; o.materiallist.Add(mat); });
        Input.SetKey(KeyCode.Z, true);
        Input.SetAxis("Horizontal", 1);
        // The routine is called directly 200 times, without frames, so each call is one input
        // step.
        for (int i = 0; i < 200; i++) w.TestInputRoutine();
        // With Z held, speed must end between 3 and 3.015, and a right axis must drive `actualx`
        // to 0.0036 and `_CurveX` to its negation.
        Assert.InRange(PlataformGenerator.instance.speed, 3f, 3.015f);
        Assert.Equal(0.0036f, w.actualx);
        Assert.Equal(-0.0036f, mat.GetFloat("_CurveX"));
        Input.SetKey(KeyCode.Z, false);
        Input.SetAxis("Horizontal", -1);
        for (int i = 0; i < 200; i++) w.TestInputRoutine();
        // Releasing Z must put speed at exactly 0.3, and a left axis must drive `actualx` to
        // −0.0036.
        Assert.Equal(0.3f, PlataformGenerator.instance.speed);
        Assert.Equal(-0.0036f, w.actualx);
    }

    [Fact]
    public void Guides() {
        GameObject holder = Make("holder"); holder.SetActive(false);
        GameObject guide = Make("guide", holder, typeof(BoxCollider), typeof(SimpleFlightGuideObject));
        Transform a = Make("a").transform, b = Make("b").transform;
        a.position = new Vector3(-3, 0, 0); b.position = new Vector3(3, 0, 0);
        GameObject rock = Make("rock", null, typeof(BoxCollider), typeof(Rigidbody));
        // The rock box is 20 wide at z −4, across the path of both lines at x −3 and 3. The
        // end-tagged box spans z −12 to −8.
        rock.transform.position = new Vector3(0, 0, -4); rock.GetComponent<BoxCollider>().size = new Vector3(20, 1, 1);
        GameObject end = Make("end", null, typeof(BoxCollider), typeof(Rigidbody));
        end.tag = "end"; end.transform.position = new Vector3(0, 0, -10); end.GetComponent<BoxCollider>().size = new Vector3(20, 1, 4);
        Build<GuideLineCreator>(g => { g.guideObject = guide; g.lines = new List<Transform> { a, b }; g.minInterval = g.maxInterval = 0.1f; });
        float t0 = Time.time;
        Engine.Frame();
        Assert.Equal(1, a.childCount); Assert.Equal(1, b.childCount);
        Transform first = a.GetChild(0);
        for (int i = 0; i < 6; i++) Engine.Frame();
        // After seven frames the first guide is at z −6, beyond the rock, and still exists.
        Assert.Equal(-6f, first.position.z, 4);
        Assert.True(first != null);
        for (int i = 0; i < 3; i++) Engine.Frame();
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // checks that the guide was removed.
        Assert.True(first == null);
        Assert.True(RunUntil(() => b.childCount == 1));
        Assert.True(Time.time - t0 >= 0.1f);
    }

    [Fact]
    public void Plane() {
        var w = Build<WorldSshaderOrienter>(o => { o.bendingRule = Rule.Manual; o.factor = 0; o.sky = Make("sky").transform; });
        GameObject plane = Make("plane", null, typeof(Rigidbody), typeof(Animator), typeof(SimpleFlightPlaneController));
        var body = plane.GetComponent<Rigidbody>();
        bool Is(string n) => plane.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(n);
        Input.SetAxis("Horizontal", 1); Engine.Frame();
        Assert.True(Is("Plane_right"));
        Assert.True(body.velocity.x > 0);
        // Two frames are stepped before the left state is checked.
        Input.SetAxis("Horizontal", -1); Engine.Frame(); Engine.Frame();
        Assert.True(Is("Plane_left"));
        Assert.True(body.velocity.x < 0);
        Input.SetAxis("Horizontal", 0); float vx = body.velocity.x; Engine.Frame();
        Assert.True(Is("Plane_center"));
        // A zero axis must leave the x velocity unchanged and switch to the center state.
        Assert.Equal(vx, body.velocity.x, 5);
        w.actualx = 0.0036f; Engine.Frame();
        // Setting the bend by hand must add 0.0036×500×0.02 = 0.036 to the x velocity in one
        // frame.
        Assert.Equal(vx + 0.0036f * 500 * 0.02f, body.velocity.x, 4);
    }
}

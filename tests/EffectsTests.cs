/*
 * Checks the scene-effect and UI helper components one by one, each made with Build and moved on
 * with Engine frames: timed motion and texture animation, start-time randomizers, render-queue and
 * animation toggles, scroll markers, position and text helpers, the audio spectrum graph and the
 * mobile control rig. Timing checks are measured from Time.time read after a first frame. Random
 * results are checked by range or membership, not by exact value. Several checks compare a
 * renderer's material with the one assigned, showing that the component changes its own copy and
 * leaves the shared source material as it was.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class EffectsTests : SceneTest {
    [Fact]
    public void TimedEffects() {
        // One frame first, so t0 is taken from a running clock.
        Engine.Frame();
        float t0 = Time.time;
        var src = new Material(Shader.Find("line")); var grad = new Gradient();
        Transform s = Make("s").transform, e = Make("e").transform; e.position = new Vector3(10, 0, 0);
        var line = Build<AnimatedLine>(l => { l.start = s; l.end = e; l.sourceMaterial = src; l.usingColor = grad; l.tiling = 2; l.speed = 0.5f; l.startThickness = 0.4f; l.endThickness = 0.1f; });
        var own = Build<AnimatedLine>(l => { l.gameObject.AddComponent<LineRenderer>(); l.start = s; l.end = e; l.sourceMaterial = src; });
        var pan = Build<TexturePanner>(p => { p.gameObject.AddComponent<MeshRenderer>().sharedMaterial = src; p.horizontalSpeed = 0.5f; p.verticalSpeed = 1; });
        var rot = Build<RotateConstantly>(r => r.speed = 90);
        // Turned 90° about y, the projectile's forward is +x, so it is expected at x = 0.5 ×
        // elapsed time. Its 0.1 lifetime is over within the 0.2 run, after which it is destroyed.
        var shot = Build<SimpleProjectile>(p => { p.speed = 0.5f; p.LifeTime = 0.1f; p.transform.Rotate(0, 90, 0); });
        Engine.Frame(); Engine.Frame();
        Assert.True(shot.transform.position == new Vector3(0.5f * (Time.time - t0), 0, 0));
        Engine.RunFor(0.2f);
        Assert.True(shot == null);
        float t = Time.time - t0;
        // 90 degrees per second over t seconds; the panner moves its offset by 0.5·t in x and t in
        // y.
        Assert.Equal(90 * t, rot.transform.eulerAngles.y, 0.01f);
        Vector2 off = pan.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");
        Assert.Equal(0.5f * t, off.x, 0.0001f); Assert.Equal(t, off.y, 0.0001f);
        LineRenderer lr = line.GetComponent<LineRenderer>();
        Assert.Equal(ShadowCastingMode.Off, lr.shadowCastingMode); Assert.False(lr.receiveShadows);
        Assert.True(lr.GetPosition(1) == e.position);
        Assert.True(own.GetComponent<LineRenderer>().GetPosition(0) == s.position && own.GetComponent<LineRenderer>().GetPosition(1) == e.position);
        // Widths and gradient are copied onto the LineRenderer, and it casts and receives no
        // shadows.
        Assert.Equal(0.4f, lr.startWidth); Assert.Equal(0.1f, lr.endWidth); Assert.Same(grad, lr.colorGradient);
        Material lm = lr.sharedMaterial;
        // The line draws with its own material copy, so the source keeps scale 1 and offset 0.
        Assert.NotSame(src, lm);
        // Scale x is tiling × 0.13 × line length: 2 × 0.13 × 10 = 2.6.
        Assert.Equal(2 * 0.13f * 10, lm.GetTextureScale("_MainTex").x, 0.0001f);
        // The offset starts at 1 and falls by speed × time, one frame behind the clock: 1 − 0.5 ×
        // (t − deltaTime).
        Assert.Equal(1 - 0.5f * (t - Time.deltaTime), lm.GetTextureOffset("_MainTex").x, 0.0001f);
        Assert.True(src.GetTextureScale("_MainTex") == Vector2.one && src.GetTextureOffset("_MainTex") == Vector2.zero);
    }

    [Fact]
    public void RandomEffects() {
        var shared = new Material(Shader.Find("s"));
        Texture[] texs = { new Texture(), new Texture() }; Mesh[] meshes = { new Mesh(), new Mesh() };
        var color = Build<RandomColorAtStart>(c => c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared);
        var tex = Build<RandomTexture>(c => { c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared; c.textures.AddRange(texs); });
        var mesh = Build<RandomMesh>(c => { c.gameObject.AddComponent<MeshFilter>(); c.meshes.AddRange(meshes); });
        var scale = Build<RandomScaleAtStart>(c => { c.transform.localScale = new Vector3(1, 2, 1); c.minMultiplier = 2; c.maxMultipllier = 3; });
        var rot = Build<RandomRotationAtStart>(c => { c.minAngle = 10; c.maxAngle = 20; });
        var anim = Build<RandomAnimatorSpeed>(c => { c.gameObject.AddComponent<Animator>(); c.minSpeed = 2; c.maxSpeed = 3; });
        var pick = Build<RandomOnStart>(c => { for (int i = 0; i < 3; i++) c.GameobjectList.Add(Make("o" + i)); });
        var keep = Build<DestroyByChance>(c => c.chance = 0);
        var gone = Build<DestroyByChance>(c => c.chance = 100);
        Engine.Frame();
        Color col = color.GetComponent<Renderer>().sharedMaterial.GetColor("_MainColor");
        // A random color other than white with no channel above 1, set on a material copy, so the
        // shared material stays white with no texture.
        Assert.True(col != Color.white && col.r <= 1.001f && col.g <= 1.001f && col.b <= 1.001f);
        Assert.Equal(Color.white, shared.GetColor("_MainColor"));
        Assert.Contains(tex.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex"), texs);
        Assert.Null(shared.GetTexture("_MainTex"));
        Assert.Contains(mesh.GetComponent<MeshFilter>().mesh, meshes);
        Vector3 sc = scale.transform.localScale;
        // One multiplier in [2, 3] scales every axis, so y stays twice x.
        Assert.InRange(sc.x, 2, 3); Assert.Equal(2 * sc.x, sc.y, 0.0001f);
        Assert.InRange(rot.transform.eulerAngles.y, 9.99f, 20.01f);
        Assert.InRange(anim.GetComponent<Animator>().speed, 2, 3);
        // RandomOnStart leaves exactly one of its three objects active.
        Assert.Single(pick.GameobjectList, g => g.activeSelf);
        // chance 0 keeps the object and chance 100 destroys it.
        Assert.True(keep != null); Assert.True(gone == null);
    }

    [Fact]
    public void QueueAnimationsToggles() {
        var src = new Material(Shader.Find("a")); var shared = new Material(Shader.Find("b"));
        var q = Build<AlterRenderQueue>(c => { c.value = 3100; c.gameObject.AddComponent<AnimatedLine>().sourceMaterial = src; c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared; });
        // The render queue of 3100 is set in place on the AnimatedLine's source material and on
        // the renderer's copy, while the shared material keeps 2000.
        Assert.Equal(3100, src.renderQueue); Assert.Equal(3100, q.GetComponent<MeshRenderer>().sharedMaterial.renderQueue);
        Assert.Equal(2000, shared.renderQueue);
        Animator anim = Make("door", null, typeof(Animator)).GetComponent<Animator>();
        bool Is(string n) => anim.GetCurrentAnimatorStateInfo(0).IsName(n);
        var toggle = Build<ToggleAnimation>(t => t.targetAnimator = anim);
        // Each ToggleState call switches between OM_Open and OM_Close, starting with open.
        toggle.ToggleState(); Assert.True(Is("OM_Open"));
        toggle.ToggleState(); Assert.True(Is("OM_Close"));
        var play = Build<PlayAnimationOnEnable>(p => { p.anim = anim; p.animationName = "Giro"; });
        Assert.True(Is("Giro"));
        // Playing another state and then re-enabling the object restarts "Giro", so the animation
        // plays on every enable, not only the first.
        anim.Play("x"); play.gameObject.SetActive(false); play.gameObject.SetActive(true);
        Assert.True(Is("Giro"));
        var obj = Build<ToggleObject>(t => t.target = Make("alvo"));
        // Each Toggle call flips the target's active state.
        obj.Toggle(); Assert.False(obj.target.activeSelf);
        obj.Toggle(); Assert.True(obj.target.activeSelf);
    }

    [Fact]
    public void ScrollMarkers() {
        GameObject up = Make("up"), down = Make("down");
        RectTransform content = Make("content", null, typeof(RectTransform)).GetComponent<RectTransform>();
        // With content 2000 tall, the view starts at the top: only the lower marker shows.
        content.sizeDelta = new Vector2(0, 2000);
        var limit = Build<ShowScrollRectLimit>(s => { s.gameObject.AddComponent<ScrollRect>().content = content; s.upperMarker = up; s.lowerMarker = down; });
        var change = Build<ChangeScrollRectPosition>(c => c.targetRect = limit.GetComponent<ScrollRect>());
        Engine.Frame();
        Assert.False(up.activeSelf); Assert.True(down.activeSelf);
        // ChangeValue at its default range moves to the bottom, and 0.5 leaves the view in the
        // middle, where both markers show.
        change.ChangeValue(); Engine.Frame();
        Assert.True(up.activeSelf); Assert.False(down.activeSelf);
        change.targetRange = 0.5f; change.ChangeValue(); Engine.Frame();
        Assert.True(up.activeSelf && down.activeSelf);
        // Shrinking the content to 1000 hides both markers.
        content.sizeDelta = new Vector2(0, 1000); Engine.Frame();
        Assert.False(up.activeSelf || down.activeSelf);
    }

    [Fact]
    public void PositionHelpers() {
        Transform target = Make("t").transform; target.position = new Vector3(1, 2, 3);
        GameObject parent = Make("p"); parent.transform.position = new Vector3(10, 10, 10);
        var followers = new List<CopyTargetAxis>();
        // Each follower sits at local (7, 8, 9) under a parent at (10, 10, 10), so world (17, 18,
        // 19). The letters x, y and z in the axis value's name pick the coordinates taken from the
        // target (1, 2, 3); a name with x and z, for example, should end at (1, 18, 3).
        foreach (CopyTargetAxis.TargetAxis axis in System.Enum.GetValues(typeof(CopyTargetAxis.TargetAxis)))
            followers.Add(Build<CopyTargetAxis>(c => { c.transform.localPosition = new Vector3(7, 8, 9); c.target = target; c.axis = axis; }, parent));
        RectTransform a = Make("a", null, typeof(RectTransform)).GetComponent<RectTransform>();
        a.position = new Vector3(5, 6, 0); a.sizeDelta = new Vector2(100, 40);
        var copy = Build<InterfaceCopyPosition>(c => { c.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(60, 20); c.targetRect = a; });
        Engine.Frame();
        foreach (CopyTargetAxis f in followers) {
            string n = f.axis.ToString();
            Assert.True(f.transform.position == new Vector3(n.Contains('x') ? 1 : 17, n.Contains('y') ? 2 : 18, n.Contains('z') ? 3 : 19), n);
        }
        Assert.True(copy.transform.position == a.position);
        RectTransform b = copy.GetComponent<RectTransform>();
        // a is 100×40 and b is 60×20 with a gap of 10: X = 50 + 30 + 10 = 90, Y = 20 + 10 + 10 =
        // 40, and the edge distance is half of a's size, (50, 20).
        Assert.Equal(90, InterfaceMath.GetIdealDistanceX(a, b, 10)); Assert.Equal(40, InterfaceMath.GetIdealDistanceY(a, b, 10));
        Assert.True(InterfaceMath.GetEdgeDistance(a) == new Vector2(50, 20));
    }

    [Fact]
    public void TextHelpers() {
        GameObject target = Make("Alvo");
        Text label = Build<CopyObjectName>(c => { c.gameObject.AddComponent<Text>(); c.target = target; }).GetComponent<Text>();
        Engine.Frame(); Assert.Equal("Alvo", label.text);
        // The label follows a renamed target on the next frame.
        target.name = "Novo"; Engine.Frame(); Assert.Equal("Novo", label.text);
        InputField origin = Make("o", null, typeof(InputField)).GetComponent<InputField>(), dest = Make("d", null, typeof(InputField)).GetComponent<InputField>();
        origin.text = "abc";
        var transfer = Build<TransferFieldText>(t => { t.origin = origin; t.target = dest; });
        transfer.Transfer(); Assert.Equal("abc", dest.text);
        // With origin cleared, Transfer only logs the missing reference and leaves dest as it was.
        origin.text = "xyz"; transfer.origin = null; transfer.Transfer();
        Assert.True(Logged("Missing target or origin reference for TransferFieldText")); Assert.Equal("abc", dest.text);
        var clear = Build<ClearFields>(c => c.fields.AddRange(new[] { origin, dest }));
        // fillRandomly writes "tiozin" into every field, and Clear empties them all.
        clear.fillRandomly(); Assert.All(clear.fields, f => Assert.Equal("tiozin", f.text));
        clear.Clear(); Assert.All(clear.fields, f => Assert.Equal("", f.text));
        // Colored writes the color as #RRGGBB, and the wrappers nest in call order.
        Assert.Equal("<color=#FF0000>x</color>", XString.Colored("x", Color.red));
        Assert.Equal("<b><i><size=12>x</size></i></b>", XString.Bold(XString.Italic(XString.Size("x", 12))));
    }

    [Fact]
    public void Spectrum() {
        GameObject graph = Make("graph");
        GameObject bar = Make("bar", graph, typeof(RectTransform), typeof(Image));
        // 32 bars spaced 20 apart, so bar i sits at x = 20·i, and all stay empty on a silent
        // frame.
        var spec = Build<MakeSpectrumGraph>(m => { m.spectrumGraph = graph; m.sampleBar = bar; m.barQuantity = 32; m.spaceBetween = 20; });
        Assert.Equal(32, spec.spectrumBars.Count);
        for (int i = 0; i < 32; i++) Assert.Equal(20f * i, spec.spectrumBars[i].GetComponent<RectTransform>().anchoredPosition.x);
        Engine.Frame();
        Assert.All(spec.spectrumBars, b => Assert.Equal(0f, b.fillAmount));
        float[] data = new float[512];
        // The tone completes exactly 5 cycles in the 512 looped samples; the test expects it to
        // fill bar 5 to about 0.6 and to leave every other bar under 0.01.
        for (int i = 0; i < 512; i++) data[i] = 0.5f * (float)System.Math.Sin(2 * System.Math.PI * 5 * i / 512);
        AudioSource source = spec.GetComponent<AudioSource>();
        source.clip = AudioClip.Create("tom", 512, 1, 5120, false); source.clip.SetData(data, 0); source.loop = true; source.Play();
        Engine.Frame();
        Assert.Equal(0.6f, spec.spectrumBars[5].fillAmount, 0.01f);
        Assert.All(spec.spectrumBars.Where((b, i) => i != 5), b => Assert.True(b.fillAmount < 0.01f));
    }

    [Fact]
    public void MobileControls() {
        var rig = Build<MobileControlRig>(r => { Make("stick", r.gameObject); Make("button", r.gameObject); });
        // The rig deactivates its children when built; on the next frame it provides an
        // EventSystem with a StandaloneInputModule, and a second rig adds no other EventSystem.
        Assert.Equal(2, rig.transform.childCount);
        foreach (Transform c in rig.transform) Assert.False(c.gameObject.activeSelf);
        Engine.Frame();
        Assert.NotNull(Object.FindObjectOfType<EventSystem>().GetComponent<StandaloneInputModule>());
        Build<MobileControlRig>(); Engine.Frame();
        Assert.Single(Object.FindObjectsOfType<EventSystem>());
        var bar = Build<InputAxisScrollbar>(b => b.axis = "Eixo");
        // The value maps from [0, 1] to [−1, 1] as value × 2 − 1: 0.75 gives 0.5 and 0 gives −1.
        bar.HandleInput(0.75f); Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis("Eixo"));
        bar.HandleInput(0); Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Eixo"));
    }
}

/*
 * Builds small objects on a fresh bench and drives them with Host frames to check helper
 * components: a wheel spun by the arrow keys, a billboard and a sliding UI element, sprite effect
 * flags written into a property block, a window-image setter, outline registration, a cached
 * material factory and a prefab spawner. Where a component reads its fields on start-up, its
 * object stays inactive until Set has filled them in.
 */
using System;
using System.Linq;
using CoreSystem.AdvSystem;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using static Example.Build;

public class HelperTests
{
    /// <summary>
    /// Reads the value the wheel controller writes into its blur renderer's material.
    /// </summary>
    static float Motion(Renderer r) => r.material.GetFloat("_MotionAmount");

    [Fact]
    public void WheelSpinsWithTheArrowKeysAndReportsAClampedMotionAmount()
    {
        Bench.Fresh();
        var wheel = new GameObject("Wheel", typeof(Rigidbody));
        var blur = new GameObject("Blur").AddComponent<SpriteRenderer>();
        blur.sharedMaterial = new Material(Shader.Find("Standard"));
        var c = wheel.AddComponent<ExampleWheelController>();
        c.acceleration = 600f;
        c.motionVectorRenderer = blur;
        Host.HoldKey(KeyCode.UpArrow, true);
        Host.Frames(3);
        // With UpArrow held for three frames the value has risen but is still under its limit, and
        // twenty more frames pin it at the 0.25 clamp.
        Assert.InRange(Motion(blur), 0.05f, 0.2f);
        Host.Frames(20);
        Assert.Equal(0.25f, Motion(blur));
        // The 1 is the number of decimal places compared, so x must round to -100.0.
        Assert.Equal(-100f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 1);
        Host.HoldKey(KeyCode.UpArrow, false);
        Host.HoldKey(KeyCode.DownArrow, true);
        Host.Frames(40);
        // Holding DownArrow for 40 frames reverses the spin past zero to the opposite clamp.
        Assert.Equal(-0.25f, Motion(blur));
    }

    [Fact]
    public void BillboardAndSliderMoveTheirObjectEachFrame()
    {
        Bench.Fresh();
        var cam = new GameObject("Main Camera", typeof(Camera));
        cam.transform.position = new Vector3(0, 0, -10);
        var board = new GameObject("Board", typeof(SpriteBillboard));
        Host.Frame();
        // With the camera at z = -10 and the board at the origin, forward.z of -1 means the
        // board's forward points at the camera. Moving the camera to x = 10 turns forward to +x.
        Assert.Equal(-1f, board.transform.forward.z, 3);
        cam.transform.position = new Vector3(10, 0, 0);
        Host.Frame();
        Assert.Equal(1f, board.transform.forward.x, 3);

        var slider = Ui(null, "Slider", typeof(SimpleMoveSlider)).GetComponent<RectTransform>();
        // Subtracting the frames already run makes this land on frame 180 whatever the earlier
        // part used.
        Host.Frames(180 - Time.frameCount);
        // The slider's x moves over time: between 15 and 16 at frame 180, and between 7 and 8.5
        // ninety frames later.
        Assert.InRange(slider.anchoredPosition.x, 15f, 16f);
        Host.Frames(90);
        Assert.InRange(slider.anchoredPosition.x, 7f, 8.5f);
    }

    [Fact]
    public void SpriteEffectsAndWindowImageAreApplied()
    {
        Bench.Fresh();
        var go = new GameObject("Chara");
        go.SetActive(false);
        var sr = go.AddComponent<SpriteRenderer>();
        var block = new MaterialPropertyBlock();
        block.SetFloat("_Other", 3f);
        // A value set on the block beforehand shows whether the handler keeps existing entries or
        // replaces the block.
        sr.SetPropertyBlock(block);
        var fx = go.AddComponent<SpriteFxHandler>();
        Set(fx, "_grayEnabled", true);
        Set(fx, "_blurEnabled", 0.5f);
        go.SetActive(true);
        Host.Frame();
        sr.GetPropertyBlock(block);
        // Gray on gives 1, sepia and nega stay 0, the blur amount of 0.5 arrives as _TexelSize,
        // and _Other keeps its 3.
        Assert.Equal(new[] { 1f, 0f, 0f, 0.5f, 3f }, new[] { "_GrayEnabled", "_SepiaEnabled", "_NegaEnabled", "_TexelSize", "_Other" }.Select(block.GetFloat));

        var set = ScriptableObject.CreateInstance<AdvImageObject>();
        set.windowImage = new[] { Bench.Sprite("window"), Bench.Sprite("other") };
        var win = Ui(null, "Window", typeof(Image));
        win.SetActive(false);
        Set(win.AddComponent<AdvImageObjectSetter>(), "_AdvImageObject", set);
        win.SetActive(true);
        // The first sprite of windowImage is applied to the Image when the setter's object is
        // activated.
        Assert.Equal("window", win.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void CameraEffectsOutlinesAndMaterials()
    {
        Bench.Fresh();
        var cam = new GameObject("Cam", typeof(Camera), typeof(cakeslice.OutlineEffect));
        var effect = cam.GetComponent<cakeslice.OutlineEffect>();
        var target = new GameObject("Target", typeof(SpriteRenderer));
        var outline = target.AddComponent<cakeslice.Outline>();
        // The outline takes the renderer on its own object and registers with the camera's effect,
        // and deactivating the object takes it off the list again.
        Assert.Same(target.GetComponent<SpriteRenderer>(), outline.Renderer);
        Assert.Contains(outline, effect.Outlines);
        target.SetActive(false);
        Assert.DoesNotContain(outline, effect.Outlines);

        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", bloom.name);
        // The factory caches one material per shader name, naming it from the shader, and an
        // unknown shader throws ArgumentException.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("No/Such Shader"));
        factory.Dispose();
        // Destruction takes effect only after a frame, and then Get builds a new material instead
        // of handing back the destroyed one.
        Host.Frame();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void ShopsPrefabIsPlacedUnderItsHolder()
    {
        Bench.Fresh();
        Host.RegisterPrefab("shops", () =>
        {
            var shops = new GameObject("shops");
            new GameObject("counter").transform.SetParent(shops.transform, false);
            return shops;
        });
        var holder = new GameObject("Town");
        // The holder is positioned while inactive, so bg3dPrefabs spawns the prefab on activation
        // with the holder's final transform.
        holder.SetActive(false);
        holder.transform.position = new Vector3(5, 0, 2);
        holder.AddComponent<bg3dPrefabs>();
        holder.SetActive(true);
        var shop = holder.transform.GetChild(0);
        Assert.Equal("shops(Clone)", shop.name);
        // The clone is placed as the holder's first child at its world position and keeps its own
        // "counter" child.
        Assert.Equal(new Vector3(5, 0, 2), shop.position);
        Assert.NotNull(shop.Find("counter"));
    }
}

// Stand-in for the Orthello 2D plug-in (OT, OTSprite, OTAnimatingSprite): sprites keep their state
// (position on their transform, size, rotation, depth, frame, flips, transparency, visibility) and nothing
// is drawn; the view moves the main camera.
using System.Collections.Generic;
using UnityEngine;

public static class OT
{
    public static readonly OTView view = new OTView();
}

public sealed class OTView
{
    public Vector2 position;
    public bool alwaysPixelPerfect;

    public void UpdateCameraPosition()
    {
        Camera camera = Engine.FindComponent<Camera>();
        if (camera != null) camera.transform.position = new Vector3(position.x, position.y, camera.transform.position.z);
    }
}

/// <summary>A sprite's frames: each frame name gets its own index.</summary>
public sealed class OTContainer
{
    private readonly List<string> frames = new List<string>();

    public int GetFrameIndex(string frameName)
    {
        int index = frames.IndexOf(frameName);
        if (index >= 0) return index;
        frames.Add(frameName);
        return frames.Count - 1;
    }

    internal string FrameName(int index) { return index >= 0 && index < frames.Count ? frames[index] : index.ToString(); }
}

public class OTSprite : MonoBehaviour
{
    public OTContainer spriteContainer = new OTContainer();
    public string initialFrame;
    public int frameIndex;
    public Vector2 size = new Vector2(100, 100);
    public float rotation;
    public int depth;
    public bool visible = true;
    public float transparency = 1;
    public float alpha = 1;
    public Color tintColor = Color.white;
    public bool flipHorizontal;
    public bool flipVertical;
    private Material ownMaterial;

    public Vector2 position
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public Material material
    {
        get { return ownMaterial ?? (ownMaterial = new Material()); }
    }

    // Shows the sprite's initial frame.
    public void InitializeImage()
    {
        if (initialFrame != "") frameIndex = spriteContainer.GetFrameIndex(initialFrame);
    }

    public override string ToString()
    {
        return name + " at " + position + " frame " + spriteContainer.FrameName(frameIndex);
    }
}

public class OTAnimatingSprite : OTSprite
{
    // How long one run of an animation lasts at speed 1, in seconds.
    private const float RunTime = 0.6f;

    private float playedTime;
    private bool looping;

    public float speed = 1;
    public string animationFrameset;
    public bool isPlaying { get; private set; }

    public void PlayLoop(string frameset)
    {
        if (isPlaying && looping && frameset == animationFrameset) return;
        Play(frameset, true);
    }

    public void PlayOnce(string frameset) { Play(frameset, false); }

    private void Play(string frameset, bool loop)
    {
        animationFrameset = frameset;
        looping = loop;
        isPlaying = true;
        playedTime = 0;
    }

    void Update()
    {
        if (!isPlaying) return;
        playedTime += Time.deltaTime * speed;
        if (!looping && playedTime >= RunTime) isPlaying = false;
    }

    public override string ToString()
    {
        return base.ToString() + " playing " + animationFrameset + (isPlaying ? "" : " (stopped)");
    }
}

// Stand-in for the Unity engine (not Unity): only the members this game calls, so its scripts run headless.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Renderer : Component
{
    public bool enabled { get; set; } = true;
    public Material sharedMaterial { get; set; }

    // As in Unity: the first read gives this renderer its own copy of the shared material (or a new one).
    public Material material
    {
        get => sharedMaterial?._owner == this ? sharedMaterial : sharedMaterial = new Material(sharedMaterial ?? new Material()) { _owner = this };
        set => sharedMaterial = value;
    }
}

public class Material : Object
{
    internal Renderer _owner;

    public Material() { }

    public Material(Material source) => (name, color, mainTexture, mainTextureOffset) = (source.name, source.color, source.mainTexture, source.mainTextureOffset);

    public Color color { get; set; } = Color.white;
    public Texture mainTexture { get; set; }
    public Vector2 mainTextureOffset { get; set; }
}

public class Texture : Object
{
    static int _count;
    readonly int _id = ++_count;

    public int GetNativeTextureID() => _id;
}

public class Terrain : Component
{
    public TerrainData terrainData { get; set; }
}

public class TerrainData : Object
{
    float[,] _heights = new float[0, 0];
    float[,,] _alphamaps = new float[0, 0, 0];
    SplatPrototype[] _splats = new SplatPrototype[0];

    public Vector3 size { get; set; }

    public int heightmapResolution
    {
        get => _heights.GetLength(0);
        set => _heights = new float[value, value];
    }

    public int alphamapResolution { get; set; }
    public int alphamapWidth => alphamapResolution;
    public int alphamapHeight => alphamapResolution;

    public SplatPrototype[] splatPrototypes
    {
        get => _splats;
        set => (_splats, _alphamaps) = (value, new float[alphamapResolution, alphamapResolution, value.Length]);
    }

    // heights[y, x], each 0..1 of size.y; rows are copied as flat memory.
    public void SetHeights(int xBase, int yBase, float[,] heights)
    {
        for (int y = 0, w = heights.GetLength(1); y < heights.GetLength(0); y++)
            Array.Copy(heights, y * w, _heights, (yBase + y) * heightmapResolution + xBase, w);
    }

    // Bilinear, in world units; u and v go 0..1 across the terrain.
    public float GetInterpolatedHeight(float u, float v)
    {
        int last = heightmapResolution - 1;
        float fx = Mathf.Clamp(u, 0, 1) * last, fy = Mathf.Clamp(v, 0, 1) * last;
        int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy), x1 = Mathf.Min(x + 1, last), y1 = Mathf.Min(y + 1, last);
        float low = Mathf.Lerp(_heights[y, x], _heights[y, x1], fx - x), high = Mathf.Lerp(_heights[y1, x], _heights[y1, x1], fx - x);
        return Mathf.Lerp(low, high, fy - y) * size.y;
    }

    // maps[y, x, layer]
    public void SetAlphamaps(int x, int y, float[,,] maps)
    {
        for (int j = 0, n = maps.GetLength(1) * _splats.Length; j < maps.GetLength(0); j++)
            Array.Copy(maps, j * n, _alphamaps, ((y + j) * alphamapResolution + x) * _splats.Length, n);
    }

    public float[,,] GetAlphamaps(int x, int y, int width, int height)
    {
        var maps = new float[height, width, _splats.Length];
        for (int j = 0, n = width * _splats.Length; j < height; j++)
            Array.Copy(_alphamaps, ((y + j) * alphamapResolution + x) * _splats.Length, maps, j * n, n);
        return maps;
    }
}

public class SplatPrototype
{
    public Texture texture { get; set; }
}

public class ParticleSystem : Component
{
    public bool enableEmission { get; set; } = true;

    public void Play() => Console.Out.WriteLine($"ParticleSystem: {name} plays");
}

public enum QueueMode { CompleteOthers, PlayNow }

public class Animation : Component
{
    public void Play(string clip) => Console.Out.WriteLine($"Animation: {name} plays {clip}");
    public void PlayQueued(string clip, QueueMode mode) => Play(clip);
}

public static class GUI
{
    // Not Unity's: what Label and Button drew since OnGUI began, for the host to read.
    public static readonly List<KeyValuePair<Rect, string>> Drawn = new();

    public static void Label(Rect position, string text, GUIStyle style) => Drawn.Add(new(position, text));

    // GUI rects have y down from the top of the screen.
    public static bool Button(Rect position, string text)
    {
        Drawn.Add(new(position, text));
        Vector3 m = Input.mousePosition;
        return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Camera.ScreenHeight - m.y));
    }
}

public class GUIStyle { }

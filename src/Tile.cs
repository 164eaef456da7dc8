/*
 * Grid cell component holding its coordinate, lock flag, occupying piece and item; it textures its
 * body from the terrain and shows a coloured highlight on demand.
 */
using UnityEngine;

public class Tile : MonoBehaviour 
{
    public const float TexScale = 0.07f;

    public IPiece Occupier;
    public IItem Item;

    public Renderer RendererBody;

    public Renderer HighlightBody;

    public Vector2 Coordinate;
    public bool Locked;

    public void Init(Vector2 coordinate, Material material)
    {
        Coordinate = coordinate;
        // Writes to the shared material, so the offset shift reaches every tile using it; each
        // call adds position times 0.07 to the current offset.
        RendererBody.sharedMaterial = material;

        RendererBody.sharedMaterial.mainTextureOffset = RendererBody.sharedMaterial.mainTextureOffset + new Vector2(transform.position.x * TexScale, transform.position.z * TexScale);
    }

    // Use this for initialization
    public void Start () 
    {
        HighlightBody.enabled = false;
	}

    public void Highlight(Color color)
    {
        HighlightBody.enabled = true;
        // Reading material gives this renderer its own copy, so the colour does not spread to
        // other tiles.
        HighlightBody.material.color = color;
    }

    public void Deselect()
    {
        HighlightBody.enabled = false;
        HighlightBody.material.color = Color.clear;
    }
}

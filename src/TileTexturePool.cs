/*
 * Finds the first material whose main texture has the same native texture ID as the given texture,
 * or returns null.
 */
using UnityEngine;

public class TileTexturePool : MonoBehaviour
{
    public Material[] Materials;

    public Material GetMaterial(Texture texture)
    {
        foreach (Material mat in Materials)
        {
            if (mat.mainTexture.GetNativeTextureID() == texture.GetNativeTextureID())
            {
                return mat;
            }
        }

        return null;
    }
}

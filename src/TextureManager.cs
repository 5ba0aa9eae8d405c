/*
 * Static store for the chosen language's textures keyed by sprite key; IsInitialized is true once
 * the map is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureManager : MonoBehaviour
{
    private static Dictionary<string, Texture2D> mapTexture;

    public static Dictionary<string, Texture2D> MapTexture
    {
        get { return mapTexture; }
        set { mapTexture = value; }
    }

    public static bool IsInitialized
    {
        get { return mapTexture != null; }
    }
}

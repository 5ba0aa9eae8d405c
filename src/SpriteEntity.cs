/*
 * Plain serializable record of one sprite's key, file name, download url and size.
 */
using System;

[Serializable]
public class SpriteEntity
{
    public string des;
    public string name;
    public string url;
    public int width;
    public int height;
}

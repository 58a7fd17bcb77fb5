// Stand-in of the NGUI plug-in: widgets keep what they show (label text, sprite name, colour),
// atlases hold named sprites with pixel rectangles over a texture. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    public string text = string.Empty;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;

    /// <summary>The printed size in font heights: one per character across, one per line down.</summary>
    public Vector2 relativeSize
    {
        get
        {
            int width = 0;
            string[] lines = (text ?? string.Empty).Split('\n');
            foreach (string line in lines)
            {
                width = System.Math.Max(width, line.Length);
            }
            return new Vector2(width, lines.Length);
        }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = string.Empty;

    /// <summary>The sprite's inner rectangle in the atlas texture's 0..1 coordinates.</summary>
    public Rect innerUV
    {
        get
        {
            UIAtlas.Sprite sprite = atlas == null ? null : atlas.GetSprite(spriteName);
            if (sprite == null || atlas.texture == null)
            {
                return new Rect();
            }
            float w = atlas.texture.width, h = atlas.texture.height;
            return new Rect(sprite.inner.x / w, sprite.inner.y / h, sprite.inner.width / w, sprite.inner.height / h);
        }
    }

    /// <summary>Scales the widget to the sprite's size in pixels.</summary>
    public void MakePixelPerfect()
    {
        UIAtlas.Sprite sprite = atlas == null ? null : atlas.GetSprite(spriteName);
        if (sprite != null)
        {
            transform.localScale = new Vector3(sprite.outer.width, sprite.outer.height, 1f);
        }
    }
}

public class UIAtlas : MonoBehaviour
{
    [System.Serializable]
    public class Sprite
    {
        public string name;
        public Rect outer;
        public Rect inner;
    }

    public Texture texture;
    public List<Sprite> spriteList = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        foreach (Sprite sprite in spriteList)
        {
            if (sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}

public static class NGUITools
{
    /// <summary>Sends the message to every object, wherever it has a receiver.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (GameObject go in Engine.Objects)
        {
            go.SendMessage(funcName);
        }
    }
}

/// <summary>NGUI's spring that pulls a dragged panel back; the game only turns it off and removes it.</summary>
public class SpringPosition : MonoBehaviour { }

// Stands in for UMA's texture-atlas types (namespace UMAUtility): the overlay elements and atlas
// definitions that the game fills before packing an atlas, and UVMap, which moves a mesh's UVs
// into the region of the atlas that its texture took. The packing draws nothing here.
using System.Collections.Generic;
using UnityEngine;

namespace UMAUtility
{
    /// <summary>One texture layer set (the textures, colour and UV scale/offset) of an overlay.</summary>
    public class OverlayElement
    {
        public int tagID;
        public Texture2D[] textureList;
        public Color color = Color.white;
        /// <summary>UV scale (r, g) and offset (b, a) of the textures.</summary>
        public Color TexUV_ST = new Color(1f, 1f, 0f, 0f);

        public int TextureCount
        {
            get { return (textureList != null) ? textureList.Length : 0; }
        }

        /// <summary>The colour that the texture at index is multiplied by.</summary>
        public Color GetMultiplier(int index)
        {
            return color;
        }

        /// <summary>The colour added to the texture at index.</summary>
        public Color GetAdditive(int index)
        {
            return new Color(0f, 0f, 0f, 0f);
        }

        public void Clear()
        {
            textureList = null;
            color = Color.white;
            TexUV_ST = new Color(1f, 1f, 0f, 0f);
        }
    }

    /// <summary>Where in the atlas one overlay goes.</summary>
    public class OverlayDefinition
    {
        public OverlayElement source;
        public Rect atlasRegion;
    }

    /// <summary>An atlas to pack: its size and the overlays in it.</summary>
    public class AtlasDefinition
    {
        public List<OverlayDefinition> ovDefs = new List<OverlayDefinition>();
        public Vector2 cropResolution;
        public int texCount;
        public float resolutionXScale = 1f;
        public float resolutionYScale = 1f;

        public AtlasDefinition(int width, int height)
        {
            cropResolution = new Vector2(width, height);
        }
    }

    public static class AtlasGenerator
    {
        /// <summary>The material that the atlas quads are drawn with.</summary>
        public static Material packMaterial;

        /// <summary>Draws the overlays into destinationTexture; nothing is drawn here.</summary>
        public static void PackTexture(AtlasDefinition atDef, int textureType, Camera renderCamera, Transform[] textureModuleList, RenderTexture destinationTexture)
        {
        }
    }

    /// <summary>Maps a UV in 0..1 into an atlas region: u * scaleU + offsetU, v * scaleV + offsetV.</summary>
    public struct UVMap
    {
        public float scaleU;
        public float offsetU;
        public float scaleV;
        public float offsetV;

        public UVMap(float scaleU, float offsetU, float scaleV, float offsetV)
        {
            this.scaleU = scaleU;
            this.offsetU = offsetU;
            this.scaleV = scaleV;
            this.offsetV = offsetV;
        }

        public static Vector2 operator *(UVMap map, Vector2 uv)
        {
            return new Vector2(uv.x * map.scaleU + map.offsetU, uv.y * map.scaleV + map.offsetV);
        }
    }
}

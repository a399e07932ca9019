/*
 * Packs textures into one atlas texture with a shared material, then points a MeshRenderer at one
 * packed sprite, chosen by index or by string key. Every lookup checks for null, because an empty
 * input leaves the rects, the lookup map and the atlas unset. Remapping rewrites UVs from the
 * originals kept by JBTextureAtlasMonoHelper, so repeated calls on one renderer do not compound.
 */
using System.Collections.Generic;
using MideRel.Logs;
using UnityEngine;

namespace MideRel.Textures
{
    public class JBTextureAtlas
    {
        /// <summary>
        /// On null or empty textures the constructor returns early, leaving the atlas, material,
        /// rects and lookup all null. PackTextures uses zero padding and a 2048 maximum size, marks
        /// the result no longer readable, and returns rects in 0..1 UV space in input order.
        /// </summary>
        public JBTextureAtlas(string[] keys, Texture2D[] textures, Shader shaderToUse = null)
        {
            if (textures == null || textures.Length == 0)
            {
                JellyLogger.Log("JBTextureAtlas: Tried to pack a null or empty texture array.", LogLevelType.Warn);
                return;
            }

            AtlasTexture = new Texture2D(2048, 2048, TextureFormat.ARGB32, false);

            _atlasRects = AtlasTexture.PackTextures(textures, 0, 2048, true);

            AtlasMaterial = new Material(shaderToUse ?? Shader.Find("Diffuse"))
            {
                mainTexture = AtlasTexture
            };

            // Keys are mapped only when their count equals the rect count; otherwise the by-key
            // methods return null and only index access works. Duplicate keys make Dictionary.Add
            // throw.
            if (keys != null && keys.Length == _atlasRects.Length)
            {
                _atlasLookup = new Dictionary<string, Rect>(_atlasRects.Length);
                for (var rIndex = 0; rIndex < _atlasRects.Length; rIndex++)
                {
                    _atlasLookup.Add(keys[rIndex], _atlasRects[rIndex]);
                }
            }
        }

        public Texture2D AtlasTexture { get; private set; }
        public Material AtlasMaterial { get; private set; }

        public void SetMeshSpriteByKey(MeshRenderer renderer, string key)
        {
            var spriteRect = GetRectByKey(key);
            if (!spriteRect.HasValue)
            {
                JellyLogger.Log("SetMeshSpriteByKey: No such key found {0}.", LogLevelType.Warn, key);
                return;
            }

            SetMeshUVAndMaterialForSprite(spriteRect.Value, renderer);
        }

        public void SetMeshSpriteByIndex(MeshRenderer renderer, int spriteIndex)
        {
            if (_atlasRects == null || spriteIndex < 0 || spriteIndex >= _atlasRects.Length)
            {
                JellyLogger.Log("SetMeshSpriteByIndex: No such index found {0}.", LogLevelType.Warn, spriteIndex);
                return;
            }

            SetMeshUVAndMaterialForSprite(_atlasRects[spriteIndex], renderer);
        }

        private void SetMeshUVAndMaterialForSprite(Rect uvRect, MeshRenderer renderer)
        {
            if (renderer == null || AtlasMaterial == null)
            {
                return;
            }

            var meshFilter = renderer.GetComponent<MeshFilter>();
            if (meshFilter == null)
            {
                return;
            }

            // Reading MeshFilter.mesh gives this renderer its own mesh instance, so the UV change
            // does not reach other objects that share the mesh asset.
            var rendererMesh = meshFilter.mesh;
            if (rendererMesh == null)
            {
                return;
            }

            renderer.material = AtlasMaterial;

            // The first call for a renderer attaches the helper to record the untouched UVs. Later
            // calls read those UVs back instead of the already remapped mesh.uv.
            var originalUV = (Vector2[])null;
            var monoHelper = renderer.GetComponent<JBTextureAtlasMonoHelper>();
            if (monoHelper == null)
            {
                var newHelper = renderer.gameObject.AddComponent<JBTextureAtlasMonoHelper>();
                newHelper.SetUV();
                originalUV = rendererMesh.uv;
            }
            else
            {
                originalUV = monoHelper.OriginalUV;
            }

            var newUV = new Vector2[originalUV.Length];
            for (var uvIndex = 0; uvIndex < newUV.Length; uvIndex++)
            {
                var originalUVPoint = originalUV[uvIndex];
                // Scales each original UV into the sprite rect: with rect x 0.5, y 0, width 0.25
                // and height 0.5, the corner (1, 1) becomes (0.75, 0.5).
                newUV[uvIndex] = new Vector2(originalUVPoint.x * uvRect.width + uvRect.x, originalUVPoint.y * uvRect.height + uvRect.y);
            }
            rendererMesh.uv = newUV;
        }

        /// <summary>
        /// Converts the normalized rect to pixels using the atlas size: in a 2048 by 2048 atlas,
        /// (0.5, 0.25, 0.25, 0.125) becomes position (1024, 512) and size (512, 256).
        /// </summary>
        public Rect? GetSpriteRectByKey(string key)
        {
            var entry = GetRectByKey(key);
            if (!entry.HasValue)
            {
                return null;
            }

            var rect = new Rect(entry.Value);
            rect.position = new Vector2(rect.position.x * AtlasTexture.width, rect.y * AtlasTexture.height);
            rect.size = new Vector2(rect.size.x * AtlasTexture.width, rect.size.y * AtlasTexture.height);

            return rect;
        }

        private Rect? GetRectByKey(string key)
        {
            if (AtlasTexture == null || _atlasRects == null || _atlasLookup == null)
            {
                return null;
            }

            var entry = new Rect();
            if (!_atlasLookup.TryGetValue(key, out entry))
            {
                return null;
            }

            return entry;
        }

        private readonly Dictionary<string, Rect> _atlasLookup;
        private readonly Rect[] _atlasRects;
    }
}

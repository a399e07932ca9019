/*
 * Holds a mesh's UVs as they were before atlas remapping. SetUV records them once and ignores
 * later calls, and leaves them null when the object has no mesh.
 */
using UnityEngine;

namespace MideRel.Textures
{
    public class JBTextureAtlasMonoHelper : MonoBehaviour
    {
        public Vector2[] OriginalUV { get; private set; }
        
        public void SetUV()
        {
            if (OriginalUV != null)
            {
                return;
            }

            var meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter == null || meshFilter.mesh == null)
            {
                return;
            }

            OriginalUV = meshFilter.mesh.uv;
        }
    }
}

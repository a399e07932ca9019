/*
 * Packs mesh filters into batches whose total vertex count stays within a cap, and merges each
 * batch into one new mesh in world space. Filters without a mesh are skipped. Batches follow the
 * filters' order and are named "Combo" plus their position in the result list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.MeshBaker
{
    public class Baker
    {
        private const int MAX_VERTS_TO_COMBINE = 55000;

        public static List<Mesh> CombineMeshes(MeshFilter[] filters, int maxVertsCountPerMesh = 55000)
        {
            // A caller's value can only lower the cap. For example, 60000 becomes 55000.
            maxVertsCountPerMesh = Mathf.Min(maxVertsCountPerMesh, MAX_VERTS_TO_COMBINE);            
            var resLists = new List<Mesh>();
            var instances = new List<CombineInstance>();
            int vertsAmount = 0;
            for (int i = 0; i < filters.Length; i++)
            {
                if (filters[i].sharedMesh != null)
                {
                    vertsAmount += filters[i].sharedMesh.vertexCount;
                    
                    // When adding this mesh would pass the cap, the batch gathered so far is
                    // merged, and counting restarts at this mesh's own count. With a cap of 100
                    // and meshes of 60 and 50: 60 fits, 110 passes the cap, so [60] is flushed and
                    // the count becomes 50.
                    if (vertsAmount > maxVertsCountPerMesh)
                    {
                        var newCombotedMesh = new Mesh();
                        newCombotedMesh.name = $"Combo {resLists.Count}";
                        newCombotedMesh.CombineMeshes(instances.ToArray());                        
                        resLists.Add(newCombotedMesh);

                        vertsAmount = filters[i].sharedMesh.vertexCount;
                        instances = new List<CombineInstance>();
                    }

                    var inst = new CombineInstance();
                    inst.mesh = filters[i].sharedMesh;
                    // Using localToWorldMatrix bakes each mesh into world coordinates.
                    inst.transform = filters[i].transform.localToWorldMatrix;                    
                    instances.Add(inst);
                }
            }

            // Flushes the last partial batch. An input with no meshes yields an empty list.
            if (instances.Count > 0)
            {
                var newCombotedMesh = new Mesh();
                newCombotedMesh.name = $"Combo {resLists.Count}"; 
                newCombotedMesh.CombineMeshes(instances.ToArray());
                resLists.Add(newCombotedMesh);
            }

            return resLists;
        }
    }
}

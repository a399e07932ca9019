/*
 * Static helpers make per-tile copies of a source mesh and write tile data into the vertex colors
 * of every vertex. Each method returns a new Mesh and none writes to the mesh it is given.
 * SetFixedTile stores an alpha value, SetRegularTile stores two values derived from world position
 * in red and green, and the progress methods replace only alpha or only RGB. The TilesFixed and
 * TilesRegular lists are not read by the code here.
 */
namespace BoardKings.Layouts
{
  using System.Collections.Generic;

  using UnityEngine;

  public class TilesMeshCtrl : MonoBehaviour
  {
    public List<MeshFilter> TilesFixed;
    public List<MeshFilter> TilesRegular;
    const float HALF = 0.5f;

    public static Mesh SetFixedTile(Mesh meshSource, float alpha, bool flipUv)
    {
      Mesh copyMeshData = CopyMeshData(meshSource);
      if (flipUv)
        copyMeshData.uv2 = FlipUv(copyMeshData.uv2);

      // Every vertex gets black with the tile's alpha.
      copyMeshData.colors = SetColors(new Color(0.0f, 0.0f, 0.0f, alpha), copyMeshData.vertices);
      copyMeshData.RecalculateBounds();
      return copyMeshData;
    }

    public static Mesh SetRegularTile(Mesh meshSource, bool flipUv, Vector3 worldPos)
    {
      Mesh copyMeshData = CopyMeshData(meshSource);
      if (flipUv)
        copyMeshData.uv2 = FlipUv(copyMeshData.uv2);
      // Sine and cosine of the coordinate sum are remapped from -1..1 to 0..1; for position
      // (1,0,0) this gives about 0.92 and 0.77, so tiles at different positions get different
      // values.
      float val1 = Mathf.Sin(worldPos.x + worldPos.y + worldPos.z) * HALF + HALF;
      float val2 = Mathf.Cos(worldPos.x + worldPos.y + worldPos.z) * HALF + HALF;
      copyMeshData.colors = SetColors(new Color(val1, val2, 0.0f, 0.0f), copyMeshData.vertices);
      return copyMeshData;
    }

    /// <summary>
    /// Unity's Mesh array getters return copies, so the new mesh holds its own arrays; vertices are
    /// assigned before triangles because triangle indices must refer to existing vertices.
    /// </summary>
    public static Mesh CopyMeshData(Mesh meshSource)
    {
      return new Mesh()
        {
          vertices = meshSource.vertices,
          triangles = meshSource.triangles,
          normals = meshSource.normals,
          tangents = meshSource.tangents,
          uv = meshSource.uv,
          uv2 = meshSource.uv2,
          colors = meshSource.colors,
          name = "Modifyed Mesh"
        };
    }

    public static Vector2[] FlipUv(Vector2[] uvs)
    {
      List<Vector2> vector2List = new List<Vector2>();
      foreach (Vector2 vector2 in uvs)
      {
        // Mirrors each point through the centre (0.5,0.5), flipping both axes: (0.2,0.9) becomes
        // (0.8,0.1).
        Vector2 vector2_ = (vector2 - new Vector2(0.5f, 0.5f)) * -1f + new Vector2(0.5f, 0.5f);
        vector2List.Add(vector2_);
      }
      return vector2List.ToArray();
    }

    public static Color[] SetColors(Color color, Vector3[] vertices)
    {
      // One entry per vertex, so the colors array length always matches the vertex count.
      Color[] colorArray = new Color[vertices.Length];
      for (int index = 0; index < colorArray.Length; ++index)
        colorArray[index] = color;
      return colorArray;
    }

    public static Mesh SetProgressValueByVertexAlpha(Mesh mesh, float val)
    {
      Mesh copyMeshData = CopyMeshData(mesh);
      Color color = Color.white;
      // Keeps the RGB of the first vertex color, or white when the mesh has no colors, and
      // replaces only alpha.
      if (copyMeshData.colors.Length > 0)
        color = copyMeshData.colors[0];
      color.a = val;
      copyMeshData.colors = SetColors(color, copyMeshData.vertices);
      return copyMeshData;
    }

    public static Mesh SetProgressRGBColor(Mesh mesh, Color color)
    {
      // Copies like CopyMeshData but leaves out tangents and uv2; it keeps the first vertex's
      // alpha, or 1 without colors, and takes RGB from the argument.
      Mesh mesh1 = new Mesh();
      mesh1.vertices = mesh.vertices;
      mesh1.triangles = mesh.triangles;
      mesh1.normals = mesh.normals;
      mesh1.uv = mesh.uv;
      mesh1.colors = mesh.colors;
      mesh1.name = "Modifyed Mesh";
      float a = 1f;
      if (mesh1.colors.Length > 0)
        a = mesh1.colors[0].a;
      Color color1 = new Color(color.r, color.g, color.b, a);
      mesh1.colors = SetColors(color1, mesh1.vertices);
      return mesh1;
    }
  }
}

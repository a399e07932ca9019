/*
 * Gives every tile model a random flat vertex colour by replacing its mesh with a copy that
 * carries the same geometry plus one colour on all vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BoardKings.Utils;
using DG.Tweening;
using BoardKings.Layouts;

public class SetVertexColor : MonoBehaviour
{
	public BoardKings.Layouts.Tool.ToolTiles Tiles;

	public void SetVertxColor ()
	{
		foreach(var _tile in Tiles.Tiles)
		{
			// build a new mesh, copying topology and assigning
			var meshFilter = _tile.Controller.Body.Model.GetComponent<MeshFilter>();
			// Reading MeshFilter.mesh gives this filter its own mesh instance rather than the
			// shared asset.
			var mesh       = meshFilter.mesh;
			var newMesh    = new Mesh();
			newMesh.vertices  = mesh.vertices;
			newMesh.triangles = mesh.triangles;
			newMesh.normals   = mesh.normals;
			newMesh.tangents  = mesh.tangents;
			newMesh.uv        = mesh.uv ;
			newMesh.uv2       = mesh.uv2;
			var colors = new List<Color>();
			// Integer Range excludes its upper bound, so the case is 0 to 3 and blue becomes 0,
			// 0.1, 0.2 or 0.3.
			int switchCase = UnityEngine.Random.Range(0,4);
			float x = 0f;
			switch(switchCase)
			{
			case 0:
				x = 0f;
				break;
			case 1:
				x = 0.1f;
				break;
			case 2:
				x = 0.2f;
				break;
			case 3:
				x = 0.3f;
				break;
			}
			// Red and green are uniform in 0 to 1 and alpha is 0; case 2, for example, gives a
			// blue of 0.2.
			var color = new Color(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f),x, 0);
			foreach (var vertice in newMesh.vertices)
			{
				colors.Add(color);
			}
			newMesh.colors = colors.ToArray();
			newMesh.RecalculateBounds();
			meshFilter.mesh = newMesh;
		}
		
	}


}

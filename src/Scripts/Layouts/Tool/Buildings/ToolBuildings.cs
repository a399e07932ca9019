/*
 * Keeps the editor's building marker objects as children of this transform. It creates them either
 * from saved building definitions or as one per tile, and links them to the tiles whose Building
 * field points at them. It also draws each marker as a gizmo. The Buildings list and each tile's
 * Building reference are the shared state. After any change, CalculateBuildingDrawData must run so
 * that each building's connectedTiles is current, because drawing sizes and connects boxes from
 * that list. Clear also resets tile connections through the scene's ToolTiles, so one must exist
 * when it runs.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Layouts.Definitions;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
	public class ToolBuildings : MonoBehaviour
	{
		private const string FORMATOR_CONNECT_UNDERSCORE = "{0}_{1}";

		public GameObject FabBuilding;
		public List<ToolBuilding> Buildings;

		public List<IGizmoActiveSelection> CurrSelection = new List<IGizmoActiveSelection>();

		public ToolLayout Layout;
		public int MinLevel;
		public int MaxLevel;

		private const float INIT_DISTANCE = 1f;

		public bool ShowGizmos = true;

		public void Init(DefinitionBuilding[] buildings)
		{
			Clear();

			foreach (var definition in buildings)
			{
				// Each marker copies the definition's world position and rotation and is parented
				// under this object.
				var building = Instantiate(FabBuilding, definition.transform.position, definition.transform.rotation, transform);

				var newBuilding = building.GetComponent<ToolBuilding>();
				newBuilding.Id = definition.Id;

				// Only dependency definitions carry the three parts; other definitions leave the
				// prefab's values in place.
				var dependencyDefinition = definition as DefinitionDependency;
				if (dependencyDefinition != null)
				{
					newBuilding.part_1 = dependencyDefinition.Part_1;
					newBuilding.part_2 = dependencyDefinition.Part_2;
					newBuilding.part_3 = dependencyDefinition.Part_3;
				}

				Buildings.Add(newBuilding);
			}
		}


		public void CreateBuildings(ToolTiles tiles)
		{
			Clear();

			foreach (var definition in tiles.Tiles)
			{
				AddBuilding(definition);
			}
		}

		public void CalculateBuildingDrawData()
		{
			foreach (var building in Buildings)
			{
				if (building == null){continue;}
				
				// The list is rebuilt from scratch by scanning every tile for a Building reference
				// equal to this building, so tiles that were unlinked drop out.
				var tiles = new List<ToolDefinitionTile>();

				foreach (var tile in Layout.Connections.Tiles.Tiles)
				{
					if (tile == null || tile.Building == null){continue;}
					
					if (tile.Building == building)
					{
						tiles.Add(tile);
					}
				}

				building.connectedTiles = tiles;
			}
		}

		private void OnDrawGizmos()
		{
			if (ShowGizmos)
			{
				DrawBuildings();
			}
		}

		private void DrawBuildings()
		{
			if (Buildings != null)
			{
				foreach (var building in Buildings)
				{
					Gizmos.color = new Color(0, 0, 0, 0.25f);

					// The box width is the number of connected tiles, so a building with 3 tiles
					// gets a 3 x 2 x 1 box.
					var size = new Vector3(building.connectedTiles.Count, 2, 1);
					// Every selection entry that is this building or one of its tiles turns the
					// box green and multiplies its size by 1.1. A selected building plus one
					// selected tile gives 1.21 times the size.
					foreach (var selection in CurrSelection)
					{
						if (selection == building)
						{
							Gizmos.color = Color.green;
							size *= 1.1f;
							// A match on the building itself skips the tile check for that same
							// selection entry.
							continue;
						}

						foreach (var tile in building.connectedTiles)
						{
							if (selection == tile)
							{
								Gizmos.color = Color.green;
								size *= 1.1f;
							}
						}
					}

					foreach (var tile in building.connectedTiles)
					{
						if (tile != null && building != null)
						{
							Gizmos.DrawLine(tile.transform.position, building.transform.position);
						}
						else
						{
							// A null tile means the cached links are stale, so the list is rebuilt
							// from the children and this drawing pass stops.
							Refresh();
							return;
						}
					}

					// The matrix puts the cubes in the building's local space; it is reset to
					// identity after each building.
					Gizmos.matrix = Matrix4x4.TRS(building.transform.position, building.transform.rotation,
						building.transform.localScale);

					string text = "Empty";
					// The box is raised by half its height so that its base sits on the building's
					// pivot; with height 2 the centre is 1 unit up.
					var offset = new Vector3(0, size.y / 2f, 0);
					var offsetSize = new Vector3(0.15f, 2, 0.15f);
					// Regular and landmark buildings draw the full-size box, and Steal and Card
					// draw a thin post. The other types get only the icon label.
					switch (building.Type)
					{
						case TileType.Regular:
							text = "Regular";
							Gizmos.DrawWireCube(offset, size);
							break;
						case TileType.Townhall:
							text = "Townhall";
							break;
						case TileType.Piggy:
							text = "Coin";
							break;
						case TileType.Police:
							text = "Police";
							break;
						case TileType.Train:
							text = "Train";
							break;
						case TileType.Steal:
							text = "Steal";
							Gizmos.DrawWireCube(offset, offsetSize);
							break;
						case TileType.Card:
							text = "Card";
							Gizmos.DrawWireCube(offset, offsetSize);
							break;
						case TileType.LandmarkRegular:
							text = "Landmark";
							Gizmos.DrawWireCube(offset, size);
							break;
						case TileType.LandmarkCard:
							text = "Landmark";
							Gizmos.DrawWireCube(offset, size);
							break;
					}

					// Unity's DrawIcon takes the text as the name of an icon image, drawn 2 units
					// above the building.
					Gizmos.DrawIcon(building.transform.position + Vector3.up * 2, text);
					Gizmos.matrix = Matrix4x4.identity;
				}
			}
		}


		public void AddBuilding(ToolDefinitionTile tile)
		{
			// The new building stands INIT_DISTANCE (1 unit) against the tile body's right
			// direction and faces along that right direction.
			var position = tile.transform.position - tile.Controller.Body.Direction.right * INIT_DISTANCE;
			var rotation = Quaternion.LookRotation(tile.Controller.Body.Direction.right);
			var building = Instantiate(FabBuilding, position, rotation, transform);
			var newBuilding = building.GetComponent<ToolBuilding>();
			// The tile link is set before the building is added so that the
			// CalculateBuildingDrawData below counts this tile as connected.
			tile.Building = newBuilding;
			newBuilding.Init(tile);
			Buildings.Add(newBuilding);

			CalculateBuildingDrawData();
		}

		public void Refresh()
		{
			// Replaces the list with every ToolBuilding found in this object's children, so the
			// list follows the hierarchy rather than earlier additions.
			Buildings = transform.GetComponentsInChildren<ToolBuilding>().ToList();
			CalculateBuildingDrawData();
		}

		public void Clear()
		{
			LayoutToolHelper.ClearChildren(transform);
			Buildings.Clear();
			FindObjectOfType<ToolTiles>().ResetBuildingsConnections();
			CalculateBuildingDrawData();
		}

		public void SetIds()
		{
			// Ids follow the current child order starting at 0, and names combine type and id,
			// such as "Regular_0".
			for (int i = 0; i < transform.childCount; i++)
			{
				var building = transform.GetChild(i).GetComponent<ToolBuilding>();
				building.Id = i;
				building.name = string.Format(FORMATOR_CONNECT_UNDERSCORE, building.Type, building.Id);
			}
		}
		
		public void SetTheme(IBoardSkinData theme)
		{
			// Refresh runs first so that the theme reaches buildings added in the hierarchy
			// outside this class.
			Refresh();
			foreach (var building in Buildings)
			{
				if (building == null || building.Body == null){continue;}
				
				ThemeUtils.ChangeBoardSkin(building.Body, theme);
			}
		}
	}
}

/*
 * Draws editor gizmos for the layout's anchor points while ShowGizmos is set: each assigned anchor
 * gets a translucent colored wire box and a named icon, and unassigned anchors are skipped.
 */
namespace BoardKings.Layouts.Tool
{
    using BoardKings.Layouts.Definitions;
    using UnityEngine;

    public class ToolAnchors : MonoBehaviour
    {
        public LayoutAnchors Anchors;

        public bool ShowGizmos;

        private void OnDrawGizmos()
        {
            if (this.ShowGizmos)
            {
                this.DrawGizmo(this.Anchors.CardPile, "CardPile", Vector3.one, Color.blue);
                this.DrawGizmo(this.Anchors.TrainWarp, "TrainLocation", Vector3.one, Color.green);
                this.DrawGizmo(this.Anchors.Mayor, "Mayor", Vector3.one, Color.red);
                this.DrawGizmo(this.Anchors.TownhallDoors, "TownhallDoor", Vector3.one, Color.magenta);
                this.DrawGizmo(this.Anchors.DiceLand, "Dice", Vector3.one, Color.cyan);
                this.DrawGizmo(this.Anchors.PoliceChief, "PoliceChief", Vector3.one, Color.cyan);
                this.DrawGizmo(this.Anchors.PiggybankBunny, "PiggybankBunny", Vector3.one, Color.cyan);
                this.DrawGizmo(this.Anchors.TrainConductor, "TrainConductor", Vector3.one, Color.cyan);
                this.DrawGizmo(this.Anchors.BigBertha, "BigBertha", Vector3.one, Color.red);
            }
        }

        public void DrawGizmo(Transform trans, string iconName, Vector3 size, Color color)
        {
            if (trans != null)
            {
                // Drawing in the anchor's local space makes the box follow its position, rotation
                // and scale.
                Gizmos.matrix = Matrix4x4.TRS(trans.position, trans.rotation, trans.localScale);

                // Keeps the given hue but fixes alpha at 0.3.
                Gizmos.color = new Color(color.r, color.g, color.b, 0.3f);

                // Offsetting the center by half the height puts the box's base on the anchor, e.g.
                // height 1 spans local heights 0 to 1.
                Gizmos.DrawWireCube(new Vector3(0, size.y / 2f, 0), size);

                Gizmos.DrawIcon(trans.position + Vector3.up * size.y / 2f, iconName);

                // Restores the identity matrix so gizmos drawn afterwards are not left in the
                // anchor's space.
                Gizmos.matrix = Matrix4x4.identity;
            }
        }
    }
}

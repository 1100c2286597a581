using UnityEngine;

// On a tile (or a child of it): up to two low obstacles the runner trips over when it runs through
// them on the ground in their lane. Each makes the runner stumble once per pass of the tile
// (RoadCell.initialise clears hasStumbled1/2 when the tile is placed on a new cell).
public class CellCollider : MonoBehaviour
{
	public bool hasStumbled1 = false;
	public bool hasStumbled2 = false;

	public bool useStumble1 = true;
	public float stumbleAcross1 = 0.3f;		// how far across the cell (0..1) the first obstacle lies
	public int stumbleLane1 = 0;			// its lane: -1 left, 0 middle, 1 right

	public bool useStumble2 = false;
	public float stumbleAcross2 = 0.7f;
	public int stumbleLane2 = 0;
}

/*
 * Models one square tile of a grid-based road: its type, heading, world position, mesh, the
 * pickups and decorations placed on it, and links to the tiles on its four sides. initialise
 * places and rotates the mesh through GetMeshOrientation, then links the new tile to the one
 * before it via assignPrevious, so cells are expected to be initialised in road order. reset
 * returns a cell to an unused state. Progress along a tile is a fraction from 0 to 1 that
 * getCellProgressPosition, getCellProgressDirection and getCellProgressRotation turn into a point,
 * a compass heading and a yaw; corner and T tiles switch heading at the halfway mark. getNext and
 * getPrevious walk the links, and the static helpers derive neighbour offsets, mesh rotations and
 * random decoration offsets from the same direction rules.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain class with no base type, so instances are created with new and hold references to scene
/// objects rather than being components themselves.
/// </summary>
public class RoadCell
{
	/// <summary>
	/// Values count up from 0 in declaration order, so inserting a value anywhere but the end
	/// renumbers every value after it; anything that stores or compares these as integers would
	/// shift with it.
	/// </summary>
	public enum cellType
	{
		I_Tile = 0,
		I_Tile_Jump,
		I_Tile_Duck,
		L_Tile,
		I_Tile_Switch,
		I_Tile_JumpDuck,
		I_Tile_Broken,
		/// <summary>
		/// The _L and _R variants share their rotation rows in GetMeshOrientation with a 180 degree
		/// difference: heading north, an _L tile uses yaw 0 and the matching _R tile uses yaw 180.
		/// </summary>
		I_Tile_Half_L,
		I_Tile_Half_R,
		I_Tile_Half_Front_L,
		I_Tile_Half_Rear_R,
		I_Tile_Half_Rear_L,
		I_Tile_Half_Front_R,
		I_Tile_Half_Both_L,
		I_Tile_Half_Both_R,
		I_Tile_Half_Wide_L,			// This tile has nothing in the RH lane
		I_Tile_Half_Wide_R,			// This tile has nothing in the LH lane

		I_Tile_Tunnel,				// This tile is a start and end of a tunnel
		I_Tile_TunnelInterior,		// This tile is the middle of a tunnel, no player interaction

		T_Tile,		// Adding in the T type of road

		/// <summary>
		/// ERROR and Opening_Tile match no row in GetMeshOrientation, so a mesh placed with either
		/// type gets the identity rotation whatever its direction.
		/// </summary>
		ERROR,
		Opening_Tile	// Start of game putting roads down in spaces
	}
	
	/// <summary>
	/// Single words are straight headings. Two-part names describe a corner: the first word is the
	/// heading over the first half of the tile and the second word the heading over the rest, so
	/// north_east runs north up to the centre and then east to the exit. The _T names are junctions
	/// entered heading that way, whose exit is one of the two perpendicular sides (east or west for
	/// north_T), chosen by the pD argument the movement methods take.
	/// </summary>
	public enum cellDirection
	{
		/// <summary>
		/// invalid is 0, so an unset value reads as invalid; getOppositeDirection,
		/// getCellProgressDirection and isValidTurnDirection also produce or rely on it for cases
		/// they do not handle.
		/// </summary>
		invalid = 0,
		/// <summary>
		/// random matches no branch anywhere in this class, so every method treats it like invalid:
		/// no neighbour, no offset, the centre point and the identity rotation.
		/// </summary>
		random,
		north,
		east,
		south,
		west,
		
		north_east,
		north_west,
		south_east,
		south_west,
		
		east_north,
		east_south,
		west_north,
		west_south,

		north_T,
		east_T,
		south_T,
		west_T
	}

	public cellType type;
	/// <summary>
	/// Scene object for this tile. initialise moves and rotates it and searches it for the
	/// CellCollider; reset only sets this reference to null.
	/// </summary>
	public GameObject mesh = null;
	
	/// <summary>
	/// Centre of the tile in world space; every progress point and every neighbour offset in this
	/// class is measured from here.
	/// </summary>
	public Vector3 position = new Vector3();
	
	/// <summary>
	/// Drives neighbour lookup, progress, mesh rotation and decoration side. It stays invalid until
	/// initialise assigns it, and reset does not clear it.
	/// </summary>
	public cellDirection direction = cellDirection.invalid;

	/// <summary>
	/// Within this class links are set only by assignPrevious, when a later cell is initialised
	/// with this one as previous; each call writes the link on both cells at once.
	/// </summary>
	public RoadCell neighbourN = null;
	public RoadCell neighbourE = null;
	public RoadCell neighbourS = null;
	public RoadCell neighbourW = null;
	
	/// <summary>
	/// initialise and reset both clear visited and current. inUse is true from initialise until the
	/// next reset, so it marks a cell that currently holds a placed tile.
	/// </summary>
	public bool visited = false;
	public bool current = false;
	public bool inUse = false;
		
	public int roadThemesIndex = 0;		// Index into RoadThemes so we know which theme this cell came from
	public RoadTheme.roadThemeSubSet roadThemeSubSet = RoadTheme.roadThemeSubSet.A;	// Sub index into theme tilesets (_A or _B)

	/// <summary>
	/// Both initialise and reset set this to false and neither derives it from type, so a cell
	/// typed I_Tile_TunnelInterior still reads false until something else sets it.
	/// </summary>
	public bool isTunnelInterior = false;		// True if this cell is the interior of a tunnel segment

	public GameObject decoArch = null;
	/// <summary>
	/// Has no initialiser and initialise does not create it, so it stays null on a cell that has
	/// never been through reset.
	/// </summary>
	public List<GameObject> decoObject;
	
	/// <summary>
	/// One reference per kind of pickup on each cell; reset clears these references only.
	/// </summary>
	public GameObject coinObject = null;
	public GameObject bombObject = null;
	public GameObject staminaObject = null;
	
	public string cellMessage;
	
	/// <summary>
	/// reset returns this to NONE, but initialise leaves it as it is, so a value set before
	/// initialise survives the call.
	/// </summary>
	public PowerupsController.PowerupType powerupType = PowerupsController.PowerupType.NONE;
	
    /// <summary>
    /// Looked up again on every initialise and cleared by reset. It can be null if the mesh has no
    /// CellCollider, so anything reading cellCollider must handle null.
    /// </summary>
    private CellCollider _cellCollider;

    public CellCollider cellCollider
    {
        get
        {
            return _cellCollider;
        }
    }

	/// <summary>
	/// Edge length of a tile in world units. Progress points run from -3 to +3 (half of it) around
	/// the centre, and neighbour centres sit one full length away.
	/// </summary>
	private const float _SCALING = 6.0f;					// All cube roads will be this size
	
	/// <summary>
	/// Order matters: direction is stored before GetMeshOrientation reads it, and the four links
	/// are cleared before assignPrevious so the new link to previous is not wiped. previous may be
	/// null for the first tile of a road, in which case no link is made. Deco, pickups and
	/// powerupType are not touched here.
	/// </summary>
	public void initialise(GameObject mesh, Vector3 pos, cellDirection dir, cellType type, RoadTheme.roadThemeSubSet subSet, RoadCell previous, int themeIndex)
	{
		this.mesh = mesh;
		
		this.position = pos;
		this.direction = dir;
		this.type = type;
		this.roadThemesIndex = themeIndex;
		this.roadThemeSubSet = subSet;
			
		// The mesh sits exactly at pos with no offset, so pos is the tile centre that the progress
		// and neighbour methods measure from.
		this.mesh.transform.position = pos;
		this.mesh.transform.rotation = GetMeshOrientation(direction, this.type, subSet);
		
		// Cleared first so that assignPrevious below is the only source of links on a freshly
		// placed cell.
		neighbourN = null;
		neighbourE = null;
		neighbourS = null;
		neighbourW = null;
		
		assignPrevious(previous);
		
		visited = false;
		current = false;
		inUse = true;
		
		cellMessage = string.Empty;
		
        isTunnelInterior = false;

        _cellCollider = null;
        // GetComponentInChildren searches the mesh object itself as well as its children, and
        // returns null when nothing is found, which the check below relies on.
        _cellCollider = (CellCollider)mesh.transform.GetComponentInChildren(typeof(CellCollider));
        if (_cellCollider != null)
        {
            // Both stumble flags are cleared so each placement of the mesh starts with them false.
            _cellCollider.hasStumbled1 = false;
            _cellCollider.hasStumbled2 = false;
        }
    }
	
	/// <summary>
	/// Returns the cell to an unused state. It keeps type, position, direction and the theme
	/// fields, and clears only this cell's own links, so a neighbour that still points here keeps
	/// that reference until it is itself reset or reinitialised.
	/// </summary>
	public void reset()
	{
		visited = false;
		current = false;
		inUse = false;
		
		neighbourN = null;
		neighbourS = null;
		neighbourE = null;
		neighbourW = null;
		
		mesh = null;
		
		decoArch = null;
		// A new empty list each time; the old list and whatever it held are simply dropped from
		// this cell.
		decoObject = new List<GameObject>();
		coinObject = null;
		staminaObject = null;
		bombObject = null;
		cellMessage = string.Empty;
		
        _cellCollider = null;

		powerupType = PowerupsController.PowerupType.NONE;

        isTunnelInterior = false;
    }

	/// <summary>
	/// Looks only at the links stored on other: true when other has this cell on any of its four
	/// sides. A link held only on this cell is not checked, and other must not be null or the
	/// member access throws.
	/// </summary>
	public bool isNeighbourOf(RoadCell other)
	{
		if(other.neighbourN == this) return true;
		if(other.neighbourS == this) return true;
		if(other.neighbourE == this) return true;
		if(other.neighbourW == this) return true;
		
		return false;
	}
	
	/// <summary>
	/// Says whether leaving this tile heading dir is possible, using the heading each tile type
	/// reports three quarters of the way across.
	/// </summary>
	public bool isValidTurnDirection(cellDirection dir)
	{
		// Straight and every other non-corner, non-T type accept only their own heading: an I_Tile
		// with direction east returns true for east and false for north.
		if(type != cellType.L_Tile			// Not an L or T tile, but direction is what we're looking for
		&& type != cellType.T_Tile
		&& direction == dir) return true;

		// For an L tile the heading at 0.75 is its exit heading, so a north_east tile yields east
		// and only east is accepted; a south_west tile accepts only west.
		if(type == cellType.L_Tile			// An L tile turning into direction at 75% across
		&& dir == getCellProgressDirection(0.75f, dir, dir)) return true;
		
		// For a T tile dir is passed in as the chosen branch; getCellProgressDirection returns it
		// only when it is one of the two side exits, so a north_T tile accepts east and west,
		// while north or south give invalid and therefore false.
		if(type == cellType.T_Tile			// An T tile turning into any direction at 75% across
		&& getCellProgressDirection(0.75f, dir, dir) != cellDirection.invalid) return true;

		return false;
	}
	
	/// <summary>
	/// Returns the neighbour on the exit side. For straight and corner tiles that side is fixed by
	/// the second heading (north_east exits east, so neighbourE) and pD is not read. For a T tile
	/// pD picks the branch, and any pD that is not a side exit of that T gives null. null also
	/// comes back when the link has not been made yet or the direction is invalid or random.
	/// </summary>
	public RoadCell getNext(cellDirection pD)
	{
		if(direction == cellDirection.north
		|| direction == cellDirection.east_north
		|| direction == cellDirection.west_north
		) return neighbourN;
		
		if(direction == cellDirection.south
		|| direction == cellDirection.east_south
		|| direction == cellDirection.west_south
		) return neighbourS;
		
		if(direction == cellDirection.east
		|| direction == cellDirection.north_east
		|| direction == cellDirection.south_east
		) return neighbourE;
		
		if(direction == cellDirection.west
		|| direction == cellDirection.north_west
		|| direction == cellDirection.south_west
		) return neighbourW;

        if(direction == cellDirection.north_T && pD == cellDirection.east) return neighbourE;
        if(direction == cellDirection.north_T && pD == cellDirection.west) return neighbourW;

        if(direction == cellDirection.south_T && pD == cellDirection.east) return neighbourE;
        if(direction == cellDirection.south_T && pD == cellDirection.west) return neighbourW;

        if(direction == cellDirection.east_T && pD == cellDirection.north) return neighbourN;
        if(direction == cellDirection.east_T && pD == cellDirection.south) return neighbourS;

        if(direction == cellDirection.west_T && pD == cellDirection.north) return neighbourN;
        if(direction == cellDirection.west_T && pD == cellDirection.south) return neighbourS;

        return null;
	}
	
	/// <summary>
	/// Returns the neighbour on the side opposite the exit getNext would use, with the same pD rule
	/// for T tiles. For a straight north tile that is neighbourS; for a north_east corner it is
	/// neighbourW.
	/// </summary>
	public RoadCell getPrevious(cellDirection pD)
	{
		if(direction == cellDirection.north
		|| direction == cellDirection.east_north
		|| direction == cellDirection.west_north
		) return neighbourS;
		
		if(direction == cellDirection.south
		|| direction == cellDirection.east_south
		|| direction == cellDirection.west_south
		) return neighbourN;
		
		if(direction == cellDirection.east
		|| direction == cellDirection.north_east
		|| direction == cellDirection.south_east
		) return neighbourW;
		
		if(direction == cellDirection.west
		|| direction == cellDirection.north_west
		|| direction == cellDirection.south_west
		) return neighbourE;

        if(direction == cellDirection.north_T && pD == cellDirection.east) return neighbourW;
        if(direction == cellDirection.north_T && pD == cellDirection.west) return neighbourE;

        if(direction == cellDirection.south_T && pD == cellDirection.east) return neighbourW;
        if(direction == cellDirection.south_T && pD == cellDirection.west) return neighbourE;

        if(direction == cellDirection.east_T && pD == cellDirection.north) return neighbourS;
        if(direction == cellDirection.east_T && pD == cellDirection.south) return neighbourN;

        if(direction == cellDirection.west_T && pD == cellDirection.north) return neighbourS;
        if(direction == cellDirection.west_T && pD == cellDirection.south) return neighbourN;

        return null;
	}
	
	/// <summary>
	/// Maps percentAcross, expected from 0 to 1, to a point on the tile's centre line. extent runs
	/// from -3 at 0 through 0 at the centre to +3 at 1. Values outside 0 to 1 are not clamped and
	/// give points past the tile edge.
	/// </summary>
	public Vector3 getCellProgressPosition(float percentAcross, cellDirection cD, cellDirection pD)
	{
		Vector3 pos = this.position;
		// Example: percentAcross 0.25 gives 6 * (0.25 - 0.5) = -1.5, so a north tile centred at z
		// 10 yields z 8.5 and a south tile yields z 11.5.
		float extent = _SCALING * (percentAcross - 0.5f);
		
		// The branches are not chained with else, but direction holds a single value, so at most
		// one block changes pos; directions that match none of them return the centre unchanged.
		if(direction == cellDirection.north)
		{
			pos.z += extent;
		}
		
		if(direction == cellDirection.south)
		{
			pos.z -= extent;
		}
		
		if(direction == cellDirection.east)
		{
			pos.x += extent;
		}
		
		if(direction == cellDirection.west)
		{
			pos.x -= extent;
		}
		
		// Corners move along the first heading up to the centre and then along the second. For
		// north_east at 0.25, extent -1.5 moves z back 1.5 into the southern half; at 0.75, extent
		// +1.5 moves x 1.5 east. At exactly 0.5 extent is 0, so either branch gives the centre.
		if(direction == cellDirection.north_east && percentAcross <= 0.5f) pos.z += extent;
		if(direction == cellDirection.north_east && percentAcross > 0.5f) pos.x += extent;
		
		
		if(direction == cellDirection.north_west && percentAcross <= 0.5f) pos.z += extent;
		if(direction == cellDirection.north_west && percentAcross > 0.5f) pos.x -= extent;
		
		
		if(direction == cellDirection.south_east && percentAcross <= 0.5f) pos.z -= extent;
		if(direction == cellDirection.south_east && percentAcross > 0.5f) pos.x += extent;
		
		
		if(direction == cellDirection.south_west && percentAcross <= 0.5f) pos.z -= extent;
		if(direction == cellDirection.south_west && percentAcross > 0.5f) pos.x -= extent;
		
		
		if(direction == cellDirection.east_north && percentAcross <= 0.5f) pos.x += extent;
		if(direction == cellDirection.east_north && percentAcross > 0.5f) pos.z += extent;
		
		
		if(direction == cellDirection.east_south && percentAcross <= 0.5f) pos.x += extent;
		if(direction == cellDirection.east_south && percentAcross > 0.5f) pos.z -= extent;
		
		
		if(direction == cellDirection.west_north && percentAcross <= 0.5f) pos.x -= extent;
		if(direction == cellDirection.west_north && percentAcross > 0.5f) pos.z += extent;
		
		
		if(direction == cellDirection.west_south && percentAcross <= 0.5f) pos.x -= extent;
		if(direction == cellDirection.west_south && percentAcross > 0.5f) pos.z -= extent;

		// T tiles use the same split at the centre. Past it pD picks the side, and a pD that is
		// neither side exit leaves the point at the centre for the rest of the tile.
		if(direction == cellDirection.north_T)
		{
			if(percentAcross <= 0.5f) pos.z += extent; else
			{
				if(pD == cellDirection.east) pos.x += extent;
				if(pD == cellDirection.west) pos.x -= extent;
			}
		}
		
		if(direction == cellDirection.south_T)
		{
			if(percentAcross <= 0.5f) pos.z -= extent; else
			{
				if(pD == cellDirection.east) pos.x += extent;
				if(pD == cellDirection.west) pos.x -= extent;
			}
		}
		
		if(direction == cellDirection.east_T)
		{
			if(percentAcross <= 0.5f) pos.x += extent; else
			{
				if(pD == cellDirection.north) pos.z += extent;
				if(pD == cellDirection.south) pos.z -= extent;
			}
		}
		
		if(direction == cellDirection.west_T)
		{
			if(percentAcross <= 0.5f) pos.x -= extent; else
			{
				if(pD == cellDirection.north) pos.z += extent;
				if(pD == cellDirection.south) pos.z -= extent;
			}
		}
		
		return pos;
	}
	
	/// <summary>
	/// Heading at a point on the tile, using the same split at 0.5 as getCellProgressPosition so
	/// the two stay in step: a west_south tile reports west up to and including 0.5 and south after
	/// it. Returns invalid for invalid or random directions and for the second half of a T tile
	/// when pD is not one of its side exits, which isValidTurnDirection depends on.
	/// </summary>
	public cellDirection getCellProgressDirection(float percentAcross, cellDirection cD, cellDirection pD)
	{
		cellDirection retDir = cellDirection.invalid;
		
		if(direction == cellDirection.north)
		{
			retDir =  cellDirection.north;
		}
		
		if(direction == cellDirection.south)
		{
			retDir =  cellDirection.south;
		}
		
		if(direction == cellDirection.east)
		{
			retDir =  cellDirection.east;
		}
		
		if(direction == cellDirection.west)
		{
			retDir =  cellDirection.west;
		}
		
		if(direction == cellDirection.north_east && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.north;
		}
		
		if(direction == cellDirection.north_east && percentAcross > 0.5f)
		{
			retDir =  cellDirection.east;
		}
		
		
		if(direction == cellDirection.north_west && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.north;
		}
		
		if(direction == cellDirection.north_west && percentAcross > 0.5f)
		{
			retDir =  cellDirection.west;
		}
		
		
		if(direction == cellDirection.south_east && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.south;
		}
		
		if(direction == cellDirection.south_east && percentAcross > 0.5f)
		{
			retDir =  cellDirection.east;
		}
		
		
		if(direction == cellDirection.south_west && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.south;
		}
		
		if(direction == cellDirection.south_west && percentAcross > 0.5f)
		{
			retDir =  cellDirection.west;
		}
		
		
		if(direction == cellDirection.east_north && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.east;
		}
		
		if(direction == cellDirection.east_north && percentAcross > 0.5f)
		{
			retDir =  cellDirection.north;
		}
		
		
		if(direction == cellDirection.east_south && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.east;
		}
		
		if(direction == cellDirection.east_south && percentAcross > 0.5f)
		{
			retDir =  cellDirection.south;
		}
		
		
		if(direction == cellDirection.west_north && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.west;
		}
		
		if(direction == cellDirection.west_north && percentAcross > 0.5f)
		{
			retDir =  cellDirection.north;
		}
		
		
		if(direction == cellDirection.west_south && percentAcross <= 0.5f)
		{
			retDir =  cellDirection.west;
		}
		
		if(direction == cellDirection.west_south && percentAcross > 0.5f)
		{
			retDir =  cellDirection.south;
		}


		// On a T the first half always reports the entry heading; the branch heading appears only
		// past the centre, and only if pD names one of the two sides.
		if(direction == cellDirection.north_T)
		{
			if(percentAcross <= 0.5f) retDir = cellDirection.north; else
			{
				if(pD == cellDirection.east) retDir = cellDirection.east;
				if(pD == cellDirection.west) retDir = cellDirection.west;
			}
		}
		
		if(direction == cellDirection.south_T)
		{
			if(percentAcross <= 0.5f) retDir = cellDirection.south; else
			{
				if(pD == cellDirection.east) retDir = cellDirection.east;
				if(pD == cellDirection.west) retDir = cellDirection.west;
			}
		}
		
		if(direction == cellDirection.east_T)
		{
			if(percentAcross <= 0.5f) retDir = cellDirection.east; else
			{
				if(pD == cellDirection.north) retDir = cellDirection.north;
				if(pD == cellDirection.south) retDir = cellDirection.south;
			}
		}
		
		if(direction == cellDirection.west_T)
		{
			if(percentAcross <= 0.5f) retDir = cellDirection.west; else
			{
				if(pD == cellDirection.north) retDir = cellDirection.north;
				if(pD == cellDirection.south) retDir = cellDirection.south;
			}
		}
		
		return retDir;
	}
	
	/// <summary>
	/// Yaw matching the heading getCellProgressDirection would report at the same point: north 0,
	/// east 90, south 180 and west 270 degrees about the Y axis. On corners and T tiles the value
	/// jumps at the halfway mark rather than turning gradually. Where no heading applies the result
	/// is the identity, the same yaw as north.
	/// </summary>
	public Quaternion getCellProgressRotation(float percentAcross, cellDirection cD, cellDirection pD)
	{
		Quaternion rot = Quaternion.identity;
		
		if(direction == cellDirection.north)
		{
			rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
		
		if(direction == cellDirection.south)
		{
			rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		}
		
		if(direction == cellDirection.east)
		{
			rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		if(direction == cellDirection.west)
		{
			rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		}
		
		if(direction == cellDirection.north_east && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
		
		if(direction == cellDirection.north_east && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.north_west && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
		
		if(direction == cellDirection.north_west && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.south_east && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		}
		
		if(direction == cellDirection.south_east && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.south_west && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		}
		
		if(direction == cellDirection.south_west && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.east_north && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		if(direction == cellDirection.east_north && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.east_south && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		if(direction == cellDirection.east_south && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.west_north && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		}
		
		if(direction == cellDirection.west_north && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
		
		
		if(direction == cellDirection.west_south && percentAcross <= 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		}
		
		if(direction == cellDirection.west_south && percentAcross > 0.5f)
		{
			rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		}


		// A T tile whose pD is neither side exit keeps the identity rotation past the centre, not
		// the entry heading's yaw, except on north_T where both happen to be 0.
		if(direction == cellDirection.north_T)
		{
			if(percentAcross <= 0.5f) rot = Quaternion.Euler(0.0f, 0.0f, 0.0f); else
			{
				if(pD == cellDirection.east) rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
				if(pD == cellDirection.west) rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
			}
		}
		
		if(direction == cellDirection.south_T)
		{
			if(percentAcross <= 0.5f) rot = Quaternion.Euler(0.0f, 180.0f, 0.0f); else
			{
				if(pD == cellDirection.east) rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
				if(pD == cellDirection.west) rot = Quaternion.Euler(0.0f, 270.0f, 0.0f);
			}
		}
		
		if(direction == cellDirection.east_T)
		{
			if(percentAcross <= 0.5f) rot = Quaternion.Euler(0.0f, 90.0f, 0.0f); else
			{
				if(pD == cellDirection.north) rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
				if(pD == cellDirection.south) rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			}
		}
		
		if(direction == cellDirection.west_T)
		{
			if(percentAcross <= 0.5f) rot = Quaternion.Euler(0.0f, 270.0f, 0.0f); else
			{
				if(pD == cellDirection.north) rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
				if(pD == cellDirection.south) rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			}
		}

		return rot;
	}
	
	/// <summary>
	/// Links previous and this cell both ways across previous's exit side, found from the second
	/// heading of previous.direction just as getNext does. Example: previous heading east_north
	/// exits north, so previous.neighbourN becomes this and this.neighbourS becomes previous. A
	/// previous whose direction is a _T value, invalid or random matches no branch and nothing is
	/// linked.
	/// </summary>
	private void assignPrevious(RoadCell previous)
	{
		if(previous == null) return;
		
		if(previous.direction == cellDirection.north
		|| previous.direction == cellDirection.east_north
		|| previous.direction == cellDirection.west_north
		)
		{
			previous.neighbourN = this;
			neighbourS = previous;
			return;
		}
		
		if(previous.direction == cellDirection.south
		|| previous.direction == cellDirection.east_south
		|| previous.direction == cellDirection.west_south
		)
		{
			previous.neighbourS = this;
			neighbourN = previous;
			return;
		}
		
		if(previous.direction == cellDirection.east
		|| previous.direction == cellDirection.north_east
		|| previous.direction == cellDirection.south_east
		)
		{
			previous.neighbourE = this;
			neighbourW = previous;
			return;
		}
		
		if(previous.direction == cellDirection.west
		|| previous.direction == cellDirection.north_west
		|| previous.direction == cellDirection.south_west
		)
		{
			previous.neighbourW = this;
			neighbourE = previous;
			return;
		}
	}
	
	/// <summary>
	/// Defined only for the four straight headings; every corner, T, invalid or random value gives
	/// invalid.
	/// </summary>
	public static cellDirection getOppositeDirection(cellDirection dir)
	{
		if(dir == cellDirection.north) return cellDirection.south;
		if(dir == cellDirection.south) return cellDirection.north;
		if(dir == cellDirection.east) return cellDirection.west;
		if(dir == cellDirection.west) return cellDirection.east;
		
		return cellDirection.invalid;
	}

	/// <summary>
	/// Centre of the tile that follows c: c.position plus one tile length toward c's exit side.
	/// Example: an east_north tile at (0, 0, 0) gives (0, 0, 6). For a _T tile the offset points
	/// straight ahead along its own heading, not toward a side exit; GetRelativeMeshPositionT
	/// covers the side branches.
	/// </summary>
	public static Vector3 GetRelativeMeshPosition(RoadCell c)
	{
		return c.position + (GetRelativeMeshPosition(c.direction) * _SCALING);
	}
	
	/// <summary>
	/// Centre of the tile on a chosen side branch of a T tile. Example: a north_T tile at (12, 0,
	/// 30) with newCellDir east gives (18, 0, 30). Any other combination, including a non-T tile or
	/// a newCellDir along the T's own axis, returns Vector3.zero, the world origin rather than
	/// c.position.
	/// </summary>
	public static Vector3 GetRelativeMeshPositionT(RoadCell c, cellDirection newCellDir)
	{
		Vector3 v = Vector3.zero;
		
		if(c.direction == cellDirection.north_T && newCellDir == cellDirection.east) v = c.position + (Vector3.right * _SCALING);
		if(c.direction == cellDirection.north_T && newCellDir == cellDirection.west) v = c.position + (Vector3.left * _SCALING);

		if(c.direction == cellDirection.south_T && newCellDir == cellDirection.east) v = c.position + (Vector3.right * _SCALING);
		if(c.direction == cellDirection.south_T && newCellDir == cellDirection.west) v = c.position + (Vector3.left * _SCALING);

		if(c.direction == cellDirection.east_T && newCellDir == cellDirection.north) v = c.position + (Vector3.forward * _SCALING);
		if(c.direction == cellDirection.east_T && newCellDir == cellDirection.south) v = c.position + (Vector3.back * _SCALING);

		if(c.direction == cellDirection.west_T && newCellDir == cellDirection.north) v = c.position + (Vector3.forward * _SCALING);
		if(c.direction == cellDirection.west_T && newCellDir == cellDirection.south) v = c.position + (Vector3.back * _SCALING);
		
		return v;
	}
	
	/// <summary>
	/// Unit vector toward the exit side of a heading, matching the neighbour getNext uses for
	/// straight and corner values; _T values give the vector of their own heading, and invalid or
	/// random give zero.
	/// </summary>
	public static Vector3 GetRelativeMeshPosition(cellDirection d)
	{
		Vector3 tmp = Vector3.zero;
		
		if(d == cellDirection.north) tmp = Vector3.forward;
		if(d == cellDirection.south) tmp = Vector3.back;
		if(d == cellDirection.east) tmp = Vector3.right;
		if(d == cellDirection.west) tmp = Vector3.left;
		
		if(d == cellDirection.north_T) tmp = Vector3.forward;
		if(d == cellDirection.south_T) tmp = Vector3.back;
		if(d == cellDirection.east_T) tmp = Vector3.right;
		if(d == cellDirection.west_T) tmp = Vector3.left;
		
		// Corners take their second heading: north_east exits east, so right; east_north exits
		// north, so forward.
		if(d == cellDirection.north_east) tmp = Vector3.right;
		if(d == cellDirection.north_west) tmp = Vector3.left;
		if(d == cellDirection.south_east) tmp = Vector3.right;
		if(d == cellDirection.south_west) tmp = Vector3.left;
		
		
		if(d == cellDirection.east_north) tmp = Vector3.forward;
		if(d == cellDirection.east_south) tmp = Vector3.back;
		if(d == cellDirection.west_north) tmp = Vector3.forward;
		if(d == cellDirection.west_south) tmp = Vector3.back;
		
		return tmp;
	}
	
	public static Quaternion GetMeshOrientation(cellDirection d, cellType t, RoadTheme.roadThemeSubSet subSet)
	{
        // Among straight tiles, some types use the same yaw for opposite headings (I_Tile is 0 for
        // both north and south), while the half tiles and I_Tile_Tunnel turn 180 degrees between
        // them, for example tunnel north 0 and south 180.
        if(d == cellDirection.north && t == cellType.I_Tile_TunnelInterior          ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Tunnel                  ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile                         ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_L                  ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_R                  ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Front_L            ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Front_R            ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Rear_L             ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Rear_R             ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Both_L             ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Both_R             ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Wide_L             ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Half_Wide_R             ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Broken                  ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Jump                    ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_JumpDuck                ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.north && t == cellType.I_Tile_Duck                    ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);

        if(d == cellDirection.south && t == cellType.I_Tile_TunnelInterior          ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Tunnel                  ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile                         ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_L                  ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_R                  ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Front_L            ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Front_R            ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Rear_L             ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Rear_R             ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Both_L             ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Both_R             ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Wide_L             ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Half_Wide_R             ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Broken                  ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Jump                    ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_JumpDuck                ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south && t == cellType.I_Tile_Duck                    ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);

        if(d == cellDirection.east && t == cellType.I_Tile_TunnelInterior           ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Tunnel                   ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile                          ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_L                   ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_R                   ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Front_L             ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Front_R             ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Rear_L              ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Rear_R              ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Both_L              ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Both_R              ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Wide_L              ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Half_Wide_R              ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Broken                   ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Jump                     ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_JumpDuck                 ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.east && t == cellType.I_Tile_Duck                     ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);

        if(d == cellDirection.west && t == cellType.I_Tile_TunnelInterior           ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Tunnel                   ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile                          ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_L                   ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_R                   ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Front_L             ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Front_R             ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Rear_L              ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Rear_R              ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Both_L              ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Both_R              ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Wide_L              ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Half_Wide_R              ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Broken                   ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Jump                     ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_JumpDuck                 ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.west && t == cellType.I_Tile_Duck                     ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);

        // A corner's yaw depends only on which two sides it joins, so the two corner headings that
        // join the same pair share a yaw: north_east and west_south both join the south and east
        // sides and both use 90.
        if(d == cellDirection.north_east && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
        if(d == cellDirection.north_west && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.east_north && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.east_south && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south_east && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.south_west && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west_north && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.west_south && t == cellType.L_Tile                    ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
		
		
        // Each T tile is rotated 180 degrees from the yaw of its own heading: north_T uses 180,
        // south_T 0, east_T 270 and west_T 90.
        if(d == cellDirection.north_T && t == cellType.T_Tile                       ) return Quaternion.Euler(0.0f, 180.0f, 0.0f);
        if(d == cellDirection.south_T && t == cellType.T_Tile                       ) return Quaternion.Euler(0.0f, 0.0f, 0.0f);
        if(d == cellDirection.east_T && t == cellType.T_Tile                        ) return Quaternion.Euler(0.0f, 270.0f, 0.0f);
        if(d == cellDirection.west_T && t == cellType.T_Tile                        ) return Quaternion.Euler(0.0f, 90.0f, 0.0f);
		
        // Switch tiles are checked last and also depend on subSet: set B is turned 180 degrees
        // from set A for the same heading, so north A is 0 and north B is 180.
        if(t == cellType.I_Tile_Switch)
        {
            if(d == cellDirection.north && subSet == RoadTheme.roadThemeSubSet.A) return Quaternion.Euler(0, 0, 0);
            if(d == cellDirection.north && subSet == RoadTheme.roadThemeSubSet.B) return Quaternion.Euler(0, 180, 0);
            if(d == cellDirection.south && subSet == RoadTheme.roadThemeSubSet.A) return Quaternion.Euler(0, 180, 0);
            if(d == cellDirection.south && subSet == RoadTheme.roadThemeSubSet.B) return Quaternion.Euler(0, 0, 0);
            if(d == cellDirection.east && subSet == RoadTheme.roadThemeSubSet.A) return Quaternion.Euler(0, 90, 0);
            if(d == cellDirection.east && subSet == RoadTheme.roadThemeSubSet.B) return Quaternion.Euler(0, 270, 0);
            if(d == cellDirection.west && subSet == RoadTheme.roadThemeSubSet.A) return Quaternion.Euler(0, 270, 0);
            if(d == cellDirection.west && subSet == RoadTheme.roadThemeSubSet.B) return Quaternion.Euler(0, 90, 0);
        }
		
		return Quaternion.identity;
	}
	
	/// <summary>
	/// Picks a random offset from the tile centre for a decoration, only toward sides the path from
	/// getCellProgressPosition does not cover: either side of a straight tile, the two sides a
	/// corner does not join (north_east runs from the south half to the east, so forward or left),
	/// and for a T tile the side opposite its entry (north_T gives forward). The unit vector is
	/// scaled by 4.5, past the 3 unit half length of a tile.
	/// </summary>
	public static Vector3 getValidDecoPos(RoadCell cell)
	{
		Vector3 retDir = Vector3.zero;
		// val below 0.5 picks the first option, so each side comes up about half the time; T tiles
		// ignore val, and invalid or random directions give a zero offset.
		float val = Random.Range(0.0f, 1.0f);
		
        if(cell.direction == cellDirection.north) retDir = (val < 0.5f) ? Vector3.left : Vector3.right;
        if(cell.direction == cellDirection.south) retDir = (val < 0.5f) ? Vector3.left : Vector3.right;
        if(cell.direction == cellDirection.east) retDir = (val < 0.5f) ? Vector3.forward : Vector3.back;
        if(cell.direction == cellDirection.west) retDir = (val < 0.5f) ? Vector3.forward : Vector3.back;
		
		if(cell.direction == cellDirection.north_T) retDir = Vector3.forward;
		if(cell.direction == cellDirection.south_T) retDir = Vector3.back;
		if(cell.direction == cellDirection.east_T) retDir = Vector3.right;
		if(cell.direction == cellDirection.west_T) retDir = Vector3.left;
		
		if(cell.direction == cellDirection.north_east) retDir = (val < 0.5f) ? Vector3.forward : Vector3.left;
		if(cell.direction == cellDirection.north_west) retDir = (val < 0.5f) ? Vector3.forward : Vector3.right;
		if(cell.direction == cellDirection.south_east) retDir = (val < 0.5f) ? Vector3.back : Vector3.left;
		if(cell.direction == cellDirection.south_west) retDir = (val < 0.5f) ? Vector3.back : Vector3.right;
		
		
		if(cell.direction == cellDirection.east_north) retDir = (val < 0.5f) ? Vector3.back : Vector3.right;
		if(cell.direction == cellDirection.east_south) retDir = (val < 0.5f) ? Vector3.forward : Vector3.right;
		if(cell.direction == cellDirection.west_north) retDir = (val < 0.5f) ? Vector3.back : Vector3.left;
		if(cell.direction == cellDirection.west_south) retDir = (val < 0.5f) ? Vector3.forward : Vector3.left;

		retDir *= 4.5f;
		
		return retDir;
	}
	
	/// <summary>
	/// Makes the same side choice as getValidDecoPos but returns the unit vector without scaling.
	/// It draws its own random value, so separate calls to the two methods are not guaranteed to
	/// pick the same side for one decoration.
	/// </summary>
	public static Vector3 getValidDecoDirection(RoadCell cell)
	{
		Vector3 retDir = Vector3.zero;
		float val = Random.Range(0.0f, 1.0f);
		
        if(cell.direction == cellDirection.north) retDir = (val < 0.5f) ? Vector3.left : Vector3.right;
        if(cell.direction == cellDirection.south) retDir = (val < 0.5f) ? Vector3.left : Vector3.right;
        if(cell.direction == cellDirection.east) retDir = (val < 0.5f) ? Vector3.forward : Vector3.back;
        if(cell.direction == cellDirection.west) retDir = (val < 0.5f) ? Vector3.forward : Vector3.back;
		
		if(cell.direction == cellDirection.north_T) retDir = Vector3.forward;
		if(cell.direction == cellDirection.south_T) retDir = Vector3.back;
		if(cell.direction == cellDirection.east_T) retDir = Vector3.right;
		if(cell.direction == cellDirection.west_T) retDir = Vector3.left;
		
		if(cell.direction == cellDirection.north_east) retDir = (val < 0.5f) ? Vector3.forward : Vector3.left;
		if(cell.direction == cellDirection.north_west) retDir = (val < 0.5f) ? Vector3.forward : Vector3.right;
		if(cell.direction == cellDirection.south_east) retDir = (val < 0.5f) ? Vector3.back : Vector3.left;
		if(cell.direction == cellDirection.south_west) retDir = (val < 0.5f) ? Vector3.back : Vector3.right;
		
		
		if(cell.direction == cellDirection.east_north) retDir = (val < 0.5f) ? Vector3.back : Vector3.right;
		if(cell.direction == cellDirection.east_south) retDir = (val < 0.5f) ? Vector3.forward : Vector3.right;
		if(cell.direction == cellDirection.west_north) retDir = (val < 0.5f) ? Vector3.back : Vector3.left;
		if(cell.direction == cellDirection.west_south) retDir = (val < 0.5f) ? Vector3.forward : Vector3.left;

		return retDir;
	}
}

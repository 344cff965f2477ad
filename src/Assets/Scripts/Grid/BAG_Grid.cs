/*
 * Keeps a per-bag occupancy grid that maps each cell, one local unit of this transform, to the
 * grocery filling it, and answers placement and neighbour queries against it. Each LateUpdate the
 * grid is rebuilt: SyncGridRepresentations copies the persistent reservedGrid over it,
 * UpdateGridState stamps every bagged grocery's shape at its bounds, and while a grocery is
 * dragged away from the conveyor its proposed drop spot is stamped too. Update feeds the grid to
 * the grouping manager, on demand during placement and twice a second during the bag check, while
 * a coroutine polls fullness against BagData's threshold. Queries therefore see the layout from
 * the last LateUpdate, and reservations only appear in grid after the next sync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BAG_Grid : MonoBehaviour
{
    /// <summary>
    /// Occupancy rebuilt every LateUpdate, indexed [column, row] with row 0 at the bottom; it has
    /// gridY + cellsAboveBag rows so that groceries poking out above the bag still register.
    /// </summary>
    public BAG_Grocery[,] grid;
    /// <summary>
    /// Cells claimed by ReserveDropSpace; unlike grid it is not wiped each frame, only by
    /// ClearReservedDropSpace, and it seeds grid at the start of every rebuild.
    /// </summary>
    public BAG_Grocery[,] reservedGrid;
    Bag bag;
    public int gridX = 8;
    /// <summary>
    /// gridX by gridY is the bag proper, the area used for fullness and most neighbour queries;
    /// changing these after Awake does not resize the arrays.
    /// </summary>
    public int gridY = 12;

    /// <summary>
    /// Extra rows stacked on top of the bag where a grocery may hang over the rim, provided it can
    /// still fall down into the bag (see IsPositionValidForGrocery).
    /// </summary>
    public int cellsAboveBag = 2;

    /// <summary>
    /// Starts true so the first placement frame runs a grouping check; set again through
    /// GridHasChanged.
    /// </summary>
    bool gridHasChanged = true;

    /// <summary>
    /// Latch so EventBagMinFull fires once per crossing above the threshold rather than on every
    /// poll.
    /// </summary>
    bool isMinFull = false;

    /// <summary>
    /// Seconds accumulated during the bag check, reset to zero after each grouping check.
    /// </summary>
    float timer = 0.0f;

    Transform _transform;
    /// <summary>
    /// Scratch values reused by several methods; their contents are only meaningful right after the
    /// call that fills them.
    /// </summary>
    Bounds _temp_bounds = new Bounds();
    Vector3 _temp_vector3 = new Vector3();

    void Awake()
    {
        // Both arrays are sized here from the inspector values, so gridX, gridY and cellsAboveBag
        // must be set before Awake; with the defaults they are 8 by 14.
        grid = new BAG_Grocery[gridX, gridY + cellsAboveBag];
        reservedGrid = new BAG_Grocery[gridX, gridY + cellsAboveBag];
        // The Bag must sit on the parent object; its bagData supplies the grocery list that the
        // grid stamps and measures.
        bag = this.transform.parent.GetComponent<Bag>();

        _transform = GetComponent<Transform>();

        // start watching the grid occupancy
        StartCoroutine(CheckBagFullness());
    }

    void Update()
    {
        // Nothing runs before a shift exists. In PLACEMENT and START the grouping check waits for
        // the gridHasChanged flag; in BAGCHECK it runs on a timer regardless of the flag.
        if (Managers.Game.currentShift != null)
        {
            // only check groupings while in placement mode or bagcheck
            if (Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT ||
                Managers.Game.currentShift.gameplayState == GameplayState.START)
            {
                if (gridHasChanged)
                {
                    CheckGroupings();
                    gridHasChanged = false;
                }
            }
            else if (Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
            {
                // Only advances during BAGCHECK; any leftover from an earlier bag check is kept.
                timer += Time.deltaTime;

                // checking all groupings twice per second
                if (timer > 0.5f)
                {
                    CheckGroupings();

                    timer = 0.0f;
                }
            }
        }
    }

    // LateUpdate is called every frame, if the Component is enabled.
    // LateUpdate is called after all Update functions have been called.
    void LateUpdate()
    {
        // Running after all Update calls means movement made in this frame's Updates is reflected
        // in the grid; Update's grouping checks consequently read the previous frame's grid.
        UpdateGridState();
    }

    /// <summary>
    /// Call after the layout changes during placement so the next Update re-runs CheckGroupings
    /// once.
    /// </summary>
    public void GridHasChanged()
    {
        gridHasChanged = true;
    }

    /// <summary>
    /// Rebuilds grid for this frame. Reserved cells go in first, then each grocery's filled shape
    /// cells from the lower-left corner of its bounds; a later grocery in the list overwrites an
    /// earlier one where they overlap, except that the dragged grocery never overwrites a cell
    /// already set. Cells falling outside the array are dropped.
    /// </summary>
    void UpdateGridState()
    {
        // resync grid reservation with reality
        SyncGridRepresentations();

        List<GroceryData> tempGroceries = bag.bagData.groceries;

        for (int i = 0; i < tempGroceries.Count; i++)
        {
            // Renderer bounds during BAGCHECK, collider bounds otherwise; either way the min
            // corner becomes shape cell (0,0).
            if (Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
            {
                tempGroceries[i].owner.GetRendererBounds(out _temp_bounds);
            }
            else
            {
                tempGroceries[i].owner.GetColliderBounds(ref _temp_bounds);
            }

            Vector3 bagPosition = _transform.InverseTransformPoint(_temp_bounds.min);

            // Temporarily adding in a fudge factor
            int posX = Mathf.FloorToInt(bagPosition.x + 0.1f);
            // The 0.1 tolerance lets a corner sitting just under a cell line count as that cell:
            // 2.95 gives floor(3.05) = 3, while 2.85 still gives 2.
            int posY = Mathf.FloorToInt(bagPosition.y + 0.1f);

            int shapeY = tempGroceries[i].GetShapeHeight();
            int shapeX = tempGroceries[i].GetShapeWidth();

            // Walks the shape's bounding box with shape index (0,0) at the lower-left, so shape
            // rows are read bottom-up.
            for (int yHeight = posY; yHeight < posY + shapeY; yHeight++)
            {
                for (int xWidth = posX; xWidth < posX + shapeX; xWidth++)
                {
                    int adjustedXIndex = xWidth - posX;
                    int adjustedYIndex = yHeight - posY;

                    // only populate the grid if the data value is also 1
                    if (tempGroceries[i].GetShapeValue(adjustedXIndex, adjustedYIndex) == 1)
                    {
                        if (xWidth >= 0 && yHeight >= 0 && xWidth < grid.GetLength(0) && yHeight < grid.GetLength(1))
                        {
                            // The dragged grocery fills only empty cells, so it does not overwrite
                            // reservations or groceries stamped before it in the list.
                            if (Managers.GroceryDrag.draggedGrocery != null && Managers.GroceryDrag.draggedGrocery == tempGroceries[i].owner)
                            {
                                // only populate it if it's not already populated by reserved spot
                                // this prevents jitter while dragging/dropping items without drawing over real geometry
                                if (grid[xWidth, yHeight] == null)
                                {
                                    grid[xWidth, yHeight] = tempGroceries[i].owner;
                                }
                            }
                            else
                            {
                                grid[xWidth, yHeight] = tempGroceries[i].owner;
                            }
                        }
                    }
                }
            }

        }

        // if we're dragging a grocery and away from the conveyor, represent its proposed location as well for
        // the purposes of being able to drop neatly among the geometry
        if (Managers.GroceryDrag.IsDraggingGrocery() && !Managers.GroceryDrag.dropOnConveyor)
        {
            // safePosition is a transform position; subtracting lowerLeftToTransform yields the
            // lower-left corner, the same reference point used for the bagged groceries above.
            Vector3 statePosition = Managers.GroceryDrag.safePosition - Managers.GroceryDrag.draggedGrocery.lowerLeftToTransform;
            Vector3 bagPosition = this._transform.InverseTransformPoint(statePosition);

            // Temporarily adding in a fudge factor
            int posX = Mathf.FloorToInt(bagPosition.x + 0.1f);
            int posY = Mathf.FloorToInt(bagPosition.y + 0.1f);

            int shapeY = Managers.GroceryDrag.draggedGrocery.groceryData.GetShapeHeight();
            int shapeX = Managers.GroceryDrag.draggedGrocery.groceryData.GetShapeWidth();

            for (int yHeight = posY; yHeight < posY + shapeY; yHeight++)
            {
                for (int xWidth = posX; xWidth < posX + shapeX; xWidth++)
                {
                    int adjustedXIndex = xWidth - posX;
                    int adjustedYIndex = yHeight - posY;

                    // only populate the grid if the data value is also 1
                    if (Managers.GroceryDrag.draggedGrocery.groceryData.GetShapeValue(adjustedXIndex, adjustedYIndex) == 1)
                    {
                        if (xWidth >= 0 && yHeight >= 0 && xWidth < grid.GetLength(0) && yHeight < grid.GetLength(1))
                        {
                            // Unlike the loop above, the proposed spot overwrites whatever is in
                            // the cell, so the dragged grocery can occupy both its current and its
                            // proposed cells this frame.
                            grid[xWidth, yHeight] = Managers.GroceryDrag.draggedGrocery;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls every half second for the object's lifetime. Fullness is measured against gridX *
    /// gridY only, so with 8 by 12 (96 cells) and the default 40 percent threshold, 39 filled cells
    /// (40.6%) fire EventBagMinFull and 38 (39.6%) re-arm it; exactly at the threshold neither
    /// happens.
    /// </summary>
    IEnumerator CheckBagFullness()
    {
        while (true)
        {
            float percentage = bag.bagData.GetFullnessPercentage(gridX, gridY);
            if (percentage > bag.bagData.minimumFullnessPercent)
            {
                // During BAGCHECK no event fires and the latch is left as it was, so if it was
                // clear the event fires on the first poll above the threshold after the bag check
                // ends.
                if (!isMinFull && Managers.Game.currentShift.gameplayState != GameplayState.BAGCHECK)
                {
                    EventManager.FireEvent(new EventBase(EventKind.EventBagMinFull, percentage));
                    isMinFull = true;
                }
            }

            if (percentage < bag.bagData.minimumFullnessPercent && isMinFull)
            {
                isMinFull = false;
            }

            // dispatch a DONE
            if (percentage >= 100.0f)
            {
                // The HUD bag button is pressed on every poll while fullness stays at or above 100
                // percent; values above 100 count too.
                if (BAG_HUD.instance.bagButton != null)
                {
                    BAG_HUD.instance.bagButton.Press();
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Box from this object's world position to gridX, gridY world units up and right; the offsets
    /// are added in world space, not through the transform's rotation or scale, and the rows above
    /// the bag are left out.
    /// </summary>
    public Bounds GetGridBounds()
    {
        Bounds gridBounds = new Bounds(transform.position, Vector3.zero);

        gridBounds.Encapsulate(new Vector3(transform.position.x + gridX, transform.position.y + gridY, transform.position.z));
        // Also hands the box to Util.DrawBounds in red on every call.
        Util.DrawBounds(gridBounds, false, Color.red, 1.0f);

        return gridBounds;
    }

    public int GetTopRow(BAG_Grocery grocery)
    {
        return GetTopRow(grocery.GetColliderBounds());
    }

    /// <summary>
    /// Row of the top cell covered by the bounds: local max y is rounded and one subtracted, so a
    /// top at 5.0 or 4.8 gives row 4.
    /// </summary>
    public int GetTopRow(Bounds bounds)
    {
        _temp_vector3 = _transform.InverseTransformPoint(bounds.max);

        return Mathf.RoundToInt(_temp_vector3.y) - 1; // 0-indexing
    }

    public int GetBottomRow(BAG_Grocery grocery)
    {
        return GetBottomRow(grocery.GetColliderBounds());
    }

    /// <summary>
    /// Rounds the local min y up, so a bottom at 2.0 gives row 2 but 2.01 already gives 3; the
    /// other edge getters round to nearest instead.
    /// </summary>
    public int GetBottomRow(Bounds bounds)
    {
        _temp_vector3 = _transform.InverseTransformPoint(bounds.min);

        return Mathf.CeilToInt(_temp_vector3.y);
    }

    public int GetRightColumn(BAG_Grocery grocery)
    {
        return GetRightColumn(grocery.GetColliderBounds());
    }

    /// <summary>
    /// Column of the rightmost covered cell: a right edge at 6.0 gives 5.
    /// </summary>
    public int GetRightColumn(Bounds bounds)
    {
        _temp_vector3 = _transform.InverseTransformPoint(bounds.max);

        return Mathf.RoundToInt(_temp_vector3.x) - 1; // 0-indexing
    }

    public int GetLeftColumn(BAG_Grocery grocery)
    {
        return GetLeftColumn(grocery.GetColliderBounds());
    }

    /// <summary>
    /// A left edge at 2.4 gives column 2, at 2.6 column 3.
    /// </summary>
    public int GetLeftColumn(Bounds bounds)
    {
        _temp_vector3 = _transform.InverseTransformPoint(bounds.min);

        return Mathf.RoundToInt(_temp_vector3.x);
    }

    /// <summary>
    /// Searches every lower-left cell from column 0 and row 0 up, with two rows of headroom above
    /// gridY, keeping the candidate with the smallest squared distance to position; on ties the
    /// first found wins. Returns false and leaves nearestGridPosition untouched when nothing fits.
    /// Candidates are world-space transform positions.
    /// </summary>
    public bool GetNearestValidGridPosition(Vector3 position, BAG_Grocery grocery, Orientation orientation, ref Vector3 nearestGridPosition)
    {
        List<Vector3> validPositions = GetValidGridPositions(grocery, orientation, Vector2.zero, new Vector2(gridX, gridY + 2));

        if (validPositions.Count == 0)
        {
            return false;
        }

        Vector3 nearestValidPosition = validPositions[0];
        float nearestDistance = float.PositiveInfinity;

        for (int i = 0; i < validPositions.Count; ++i)
        {
            float distance = (position - validPositions[i]).sqrMagnitude;

            if (distance < nearestDistance)
            {
                nearestValidPosition = validPositions[i];
                nearestDistance = distance;
            }
        }

        nearestGridPosition = nearestValidPosition;
        return true;
    }

    /// <summary>
    /// Tests whether the grocery, with its transform at position, would overlap another grocery in
    /// the current grid. Only the default-orientation shape is consulted, and cells outside the
    /// array are skipped, so a footprint partly or wholly off the grid counts as free.
    /// </summary>
    public bool IsPositionFree(Vector3 position, BAG_Grocery grocery)
    {
        grocery.GetColliderBounds(ref _temp_bounds);
        // position - centerToTransform becomes the bounds centre, so position is read as the
        // transform position, not the centre.
        _temp_bounds.center = position - grocery.centerToTransform;

        Vector3 bagPositionMin = this.transform.InverseTransformPoint(_temp_bounds.min);
        Vector3 bagPositionMax = this.transform.InverseTransformPoint(_temp_bounds.max);

        int minX = Mathf.FloorToInt(bagPositionMin.x + 0.05f);
        int minY = Mathf.FloorToInt(bagPositionMin.y + 0.05f);

        // Edges are shrunk by 0.05 before rounding outward: min x 2.97 gives floor(3.02) = 3 and
        // max x 5.03 gives ceil(4.98) = 5, so cells 3 and 4 are tested.
        int maxX = Mathf.CeilToInt(bagPositionMax.x - 0.05f);
        int maxY = Mathf.CeilToInt(bagPositionMax.y - 0.05f);

        for (int yHeight = minY; yHeight < maxY; yHeight++)
        {
            for (int xWidth = minX; xWidth < maxX; xWidth++)
            {
                int adjustedXIndex = xWidth - minX;
                int adjustedYIndex = yHeight - minY;

                // sometimes initialization doesn't include the entire bounds of a grocery, so we omit bad checks, but return invalid
                if (xWidth >= 0 && yHeight >= 0 && xWidth < grid.GetLength(0) && yHeight < grid.GetLength(1) &&
                    grocery.groceryData.GetShapeValue(adjustedXIndex, adjustedYIndex) == 1)
                {
                    // The grocery's own cells, including cells reserved for it, never block it.
                    if (grid[xWidth, yHeight] != null && grid[xWidth, yHeight] != grocery)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Moves the grocery so the lower-left corner of its collider bounds lands on the nearest cell
    /// corner along the chosen axes. A local x of 3.4 snaps to 3; -0.6 rounds to -1 and is clamped
    /// to 0. The clamp allows gridX itself, one past the last column, and up to the top of the rows
    /// above the bag.
    /// </summary>
    public void SnapGroceryToGrid(BAG_Grocery grocery, bool horizontal, bool vertical)
    {
        Bounds bounds = grocery.GetColliderBounds();
        Vector3 position = _transform.InverseTransformPoint(bounds.min);

        if (horizontal)
        {
            position.x = Mathf.Clamp(Mathf.RoundToInt(position.x), 0, gridX);
        }

        if (vertical)
        {
            position.y = Mathf.Clamp(Mathf.RoundToInt(position.y), 0, gridY + cellsAboveBag);
        }

        // Depth is flattened onto the grid plane.
        position.z = 0;

        Vector3 result = _transform.TransformPoint(position);
        grocery._transform.position = result + grocery.lowerLeftToTransform;
    }

    /// <summary>
    /// Rounds an arbitrary point to the nearest cell corner in grid space, with no clamping and the
    /// local z kept.
    /// </summary>
    public Vector3 SnapPositionToGrid(Vector3 position, bool horizontal, bool vertical)
    {
        Vector3 newPosition = _transform.InverseTransformPoint(position);

        if (horizontal)
        {
            newPosition.x = Mathf.RoundToInt(newPosition.x);
        }

        if (vertical)
        {
            newPosition.y = Mathf.RoundToInt(newPosition.y);
        }

        Vector3 result = _transform.TransformPoint(newPosition);
        return result;
    }

    /// <summary>
    /// True only when the grocery is in the grid and every one of its cells has itself or an empty
    /// cell directly below; any cell on row 0 makes it false. Cells reserved for this grocery are
    /// copied in at sync and scanned as its own, while other reservations count as occupied.
    /// </summary>
    public bool CanDropDown(BAG_Grocery grocery)
    {
        bool valid = true;
        bool found = false;

        for (int y = 0; y < gridY + cellsAboveBag; y++)
        {
            for (int x = 0; x < gridX; x++)
            {
                if (grid[x, y] == grocery)
                {
                    found = true;

                    if (y - 1 >= 0)
                    {
                        if (grid[x, y - 1] == grocery)
                        {
                            continue;
                        }
                        else if (grid[x, y - 1] != null)
                        {
                            valid = false;
                        }
                    }
                    else
                    {
                        valid = false;
                    }
                }
            }
        }

        if (!found)
        {
            valid = false;
        }

        return valid;
    }

    /// <summary>
    /// Claims, in reservedGrid, each empty cell directly beneath a cell of the grocery. The claim
    /// reaches grid at the next sync and then reads as the grocery's own cell, blocking others
    /// until ClearReservedDropSpace; called again after a sync, it extends one row further down.
    /// </summary>
    public void ReserveDropSpace(BAG_Grocery grocery)
    {
        for (int i = 0; i < gridY + cellsAboveBag; i++)
        {
            for (int j = 0; j < gridX; j++)
            {
                if (grid[j, i] == grocery)
                {
                    if (i - 1 >= 0)
                    {
                        if (grid[j, i - 1] == grocery)
                        {
                            continue;
                        }
                        else if (grid[j, i - 1] == null)
                        {
                            reservedGrid[j, i - 1] = grocery;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Frees every reservation held by the grocery; grid still shows them until the next rebuild.
    /// </summary>
    public void ClearReservedDropSpace(BAG_Grocery grocery)
    {
        for (int i = 0; i < gridY + cellsAboveBag; i++)
        {
            for (int j = 0; j < gridX; j++)
            {
                if (reservedGrid[j, i] == grocery)
                {
                    reservedGrid[j, i] = null;
                }
            }
        }
    }

    // returns the number of spaces that this item could be dropped down
    public int GetDistanceToGroceriesBelow(BAG_Grocery grocery)
    {
        // For each cell of the grocery, counts empty cells straight down until another grocery or
        // the floor; a walk meeting the grocery's own cell is discarded because the lower cell
        // answers for that column. The minimum wins: a cell at row 5 with rows 4 and 3 empty and
        // row 2 taken gives 2. The result stays 9999 when the grocery is not in the grid.
        int smallestCount = 9999;

        for (int i = 0; i < gridY + cellsAboveBag; i++)
        {
            for (int j = 0; j < gridX; j++)
            {
                int tempSmallestCount = 0;
                bool candidate = false;
                
                if (grid[j, i] == grocery)
                {
                    for (int k = i - 1; k >= 0; k--)
                    {
                        // hit this item, so test the next column
                        if (grid[j, k] == grocery)
                        {
                            candidate = true;
                            break;
                        }
                        // if this item is something else, we can't drop this item at this height
                        else if (grid[j, k] != null)
                        {
                            break;
                        }

                        tempSmallestCount++;
                    }

                    if (!candidate && tempSmallestCount < smallestCount)
                    {
                        smallestCount = tempSmallestCount;
                    }
                }
            }
        }

        return smallestCount;
    }

    public int GetEstimatedDistanceToGroceriesBelow(BAG_Grocery grocery, Bounds bounds, Orientation orientation)
    {
        // Estimates the same drop distance for bounds the grocery does not occupy yet, using its
        // shape in the given orientation instead of the grid's record of it.
        int smallestCount = 9999;

        Vector3 _ulCorner = _transform.InverseTransformPoint(new Vector3(bounds.min.x, bounds.max.y));
        Vector3 _lbCorner = _transform.InverseTransformPoint(bounds.min);
        
        int x = Mathf.FloorToInt(_ulCorner.x);
        int y = Mathf.FloorToInt(_ulCorner.y);

        int lowLeftColumn = Mathf.FloorToInt(_lbCorner.x);
        int lowBottomRow = Mathf.FloorToInt(_lbCorner.y);

        // Each column's walk starts one row under the top of the bounds; every filled shape cell
        // met resets the count, so only the empty run below the lowest filled cell is counted, up
        // to another grocery or row 0. Lowest filled cell at row 6, rows 5 and 4 empty, row 3
        // taken gives 2; the minimum over columns is returned.
        for (int i = x; i < x + grocery.groceryData.GetShapeWidth(orientation); i++)
        {
            int tempSmallestCount = 0;

            for (int j = y-1; j >= 0; j--)
            {
                int k = i - lowLeftColumn;

                int l = j - lowBottomRow;

                // if this is a gap in our item, we can drop lower
                if (l >= 0 && grocery.groceryData.GetShapeValue(k, l, orientation) == 1)
                {
                    tempSmallestCount = 0;
                    continue;
                }

                // below the dim line
                if (j < grid.GetLength(1) && i >= 0 && i < gridX)
                {
                    // something other than nothing or us
                    if (grid[i, j] != null && grid[i, j] != grocery)
                    {
                        break;
                    }
                }

                tempSmallestCount++;
            }

            if (tempSmallestCount < smallestCount)
            {
                smallestCount = tempSmallestCount;
            }
        }

        return smallestCount;
    }

    /// <summary>
    /// Builds an adjacency map from each bagged grocery to the groceries touching it, leaving out
    /// the dragged one, and passes it to the grouping manager. Dictionary.Add throws if two entries
    /// in the grocery list share an owner.
    /// </summary>
    public void CheckGroupings()
    {
        Dictionary<BAG_Grocery, List<BAG_Grocery>> groceryGraph = new Dictionary<BAG_Grocery, List<BAG_Grocery>>();

        List<GroceryData> tempGroceries = bag.bagData.groceries;

        for (int i = 0; i < tempGroceries.Count; i++)
        {
            List<BAG_Grocery> neighbors = new List<BAG_Grocery>();
            GetNeighbors(tempGroceries[i].owner, ref neighbors, false);

            groceryGraph.Add(tempGroceries[i].owner, neighbors);
        }

        Managers.Grouping.CheckGroupings(groceryGraph);

        // also inform group goals 
        BAG_Goal[] goals = Managers.Game.currentShift.goals;
        foreach (BAG_Goal goal in goals)
        {
            // An exact type match, so subclasses of BAG_GoalGroupGroceries are not passed on.
            if (goal.GetType() == typeof(BAG_GoalGroupGroceries))
            {
                Managers.Grouping.CheckGroupingGoal(groceryGraph, (BAG_GoalGroupGroceries)goal);
            }
        }
    }

    // gets all of the neighbors of this grocery in the grid
    public void GetNeighbors(BAG_Grocery grocery, ref List<BAG_Grocery> neighbors, bool includeDragged)
    {
        // All four directions append into one list, and the Contains check in the per-direction
        // overload keeps each neighbour once.
        GetNeighbors(grocery, Direction.ABOVE, ref neighbors, includeDragged);
        GetNeighbors(grocery, Direction.RIGHT, ref neighbors, includeDragged);
        GetNeighbors(grocery, Direction.BELOW, ref neighbors, includeDragged);
        GetNeighbors(grocery, Direction.LEFT, ref neighbors, includeDragged);
    }

    // gets a particular neighbor direction
    public void GetNeighbors(BAG_Grocery grocery, Direction direction, ref List<BAG_Grocery> neighbors, bool includeDragged)
    {
        // Scans only the bag proper, rows below gridY, so groceries in the rows above the bag are
        // never neighbours and the grid edge counts as no neighbour.
        BAG_Grocery tempGrocery = null;

        for (int i = 0; i < gridX; i++)
        {
            for (int j = 0; j < gridY; j++)
            {
                if (grid[i, j] == grocery)
                {
                    switch (direction)
                    {
                        case Direction.RIGHT:
                            if (i + 1 < gridX)
                            {
                                tempGrocery = grid[i + 1, j];
                            }
                            break;
                        case Direction.LEFT:
                            if (i - 1 >= 0)
                            {
                                tempGrocery = grid[i - 1, j];
                            }
                            break;
                        case Direction.ABOVE:
                            if (j + 1 < gridY)
                            {
                                tempGrocery = grid[i, j + 1];
                            }
                            break;
                        case Direction.BELOW:
                            if (j - 1 >= 0)
                            {
                                tempGrocery = grid[i, j - 1];
                            }
                            break;
                    }

                    if (tempGrocery != null && tempGrocery != grocery)
                    {
                        if (!neighbors.Contains(tempGrocery))
                        {
                            if (includeDragged)
                            {
                                neighbors.Add(tempGrocery);
                            }
                            else if (Managers.GroceryDrag.draggedGrocery == null || Managers.GroceryDrag.draggedGrocery != tempGrocery)
                            {
                                neighbors.Add(tempGrocery);
                            }
                        }
                                
                    }
                }
            }
        }
    }

    // Returns those groceries immediately below the given grocery.
    public List<BAG_Grocery> GetGroceriesBelow(BAG_Grocery grocery)
    {
        // Bounds become a clamped column range and bottom row; a bottom row of 0 leaves the list
        // empty.
        int leftColumn = GetLeftColumn(grocery);
        leftColumn = Mathf.Clamp(leftColumn, 0, gridX - 1);
        int rightColumn = GetRightColumn(grocery);
        rightColumn = Mathf.Clamp(rightColumn, 0, gridX - 1);
        int bottomRow = GetBottomRow(grocery);
        bottomRow = Mathf.Clamp(bottomRow, 0, gridY - 1);

        List<BAG_Grocery> groceriesBelow = new List<BAG_Grocery>();

        // First pass: in each column find the first other grocery below and keep the highest such
        // row.
        int highestValidYIndex = 0;
        for (int i = leftColumn; i <= rightColumn; i++)
        {
            for (int j = bottomRow - 1; j >= 0; j--)
            {
                if (grid[i, j] != null && grid[i, j] != grocery)
                {
                    if (j > highestValidYIndex)
                    {
                        highestValidYIndex = j;
                    }
                    
                    break;
                }
            }
        }

        // Second pass keeps only groceries met first at that highest row: a hit at row 4 in column
        // 3 and row 2 in column 4 returns only the grocery at row 4.
        for (int i = leftColumn; i <= rightColumn; i++)
        {
            for (int j = bottomRow - 1; j >= 0; j--)
            {
                // cover the cases where the grocery doesn't fully eclipse the column (like triangles)
                if (grid[i, j] != null && grid[i, j] != grocery && j == highestValidYIndex)
                {
                    if (!groceriesBelow.Contains(grid[i, j]))
                    {
                        groceriesBelow.Add(grid[i, j]);
                    }
                    
                    break;
                }
            }
        }

        return groceriesBelow;
    }

    // returns up to the number of given grids in a particular direction
    public List<BAG_Grocery> GetGroceriesInDirection(BAG_Grocery grocery, Direction direction, int gridDistance)
    {
        List<BAG_Grocery> groceries = new List<BAG_Grocery>();

        // The footprint becomes a half-open cell rectangle, right and top exclusive, clamped to
        // the bag proper; the bottom edge is rounded to nearest here rather than up as in
        // GetBottomRow.
        int leftColumn = GetLeftColumn(grocery);
        leftColumn = Mathf.Clamp(leftColumn, 0, gridX);

        int rightColumn = GetRightColumn(grocery) + 1;
        rightColumn = Mathf.Clamp(rightColumn, 0, gridX);

        Vector3 _offset = grocery.GetColliderBounds().min;
        Vector3 pos = this._transform.InverseTransformPoint(_offset);

        int bottomRow = Mathf.RoundToInt(pos.y);
        bottomRow = Mathf.Clamp(bottomRow, 0, gridY);

        int topRow = GetTopRow(grocery) + 1;
        topRow = Mathf.Clamp(topRow, 0, gridY);

        // The strip is gridDistance cells deep on the chosen side and spans the grocery's width or
        // height: for columns 2-3 and rows 1-2 (left 2, right 4, bottom 1, top 3), ABOVE with
        // distance 2 scans columns 2-3, rows 3-4. Diagonal cells are not included.
        Vector2 start = Vector2.zero;
        Vector2 end = Vector2.zero;

        // above
        if (direction == Direction.ABOVE)
        {
            start = new Vector2(leftColumn, topRow);
            end = new Vector2(rightColumn, topRow + gridDistance);
        }
        // below
        else if (direction == Direction.BELOW)
        {
            start = new Vector2(leftColumn, bottomRow - gridDistance);
            end = new Vector2(rightColumn, bottomRow);
        }
        // left
        else if (direction == Direction.LEFT)
        {
            start = new Vector2(leftColumn - gridDistance, bottomRow);
            end = new Vector2(leftColumn, topRow);
        }
        // right
        else if (direction == Direction.RIGHT)
        {
            start = new Vector2(rightColumn, bottomRow);
            end = new Vector2(rightColumn + gridDistance, topRow);
        }

        // Loop bounds are clipped to the bag proper, so cells above the bag are not searched.
        for (int i = Mathf.Max((int)start.x, 0); i < Mathf.Min((int)end.x, gridX); i++)
        {
            for (int j = Mathf.Max((int)start.y, 0); j < Mathf.Min((int)end.y, gridY); j++)
            {
                int x = Mathf.Clamp(i, 0, gridX - 1);
                int y = Mathf.Clamp(j, 0, gridY - 1);

                if (grid[x, y] != null && grid[x, y] != grocery)
                {
                    if (!groceries.Contains(grid[x, y]))
                    {
                        groceries.Add(grid[x, y]);
                    }
                }
            }
        }

        return groceries;
    }

    public List<BAG_Grocery> GetGroceriesInRadius(BAG_Grocery grocery, int gridRadius)
    {
        List<BAG_Grocery> groceries = new List<BAG_Grocery>();

        int leftColumn = GetLeftColumn(grocery);
        leftColumn = Mathf.Clamp(leftColumn, 0, gridX);

        int rightColumn = GetRightColumn(grocery) + 1;
        rightColumn = Mathf.Clamp(rightColumn, 0, gridX);

        Vector3 _offset = grocery.GetColliderBounds().min;
        Vector3 pos = this._transform.InverseTransformPoint(_offset);

        int bottomRow = Mathf.RoundToInt(pos.y);
        bottomRow = Mathf.Clamp(bottomRow, 0, gridY);

        int topRow = GetTopRow(grocery) + 1;
        topRow = Mathf.Clamp(topRow, 0, gridY);

        // The rectangle is grown by gridRadius on every side, corners included, and the grocery's
        // own footprint is scanned too.
        Vector2 start = new Vector2(leftColumn - gridRadius, bottomRow - gridRadius);
        Vector2 end = new Vector2(rightColumn + gridRadius, topRow + gridRadius);

        for (int i = (int)start.x; i < (int)end.x; i++)
        {
            for (int j = (int)start.y; j < (int)end.y; j++)
            {
                // Loop bounds are not clipped; indices past an edge are clamped onto border cells,
                // which are then visited repeatedly, and the Contains check keeps each grocery
                // once.
                int x = Mathf.Clamp(i, 0, gridX - 1);
                int y = Mathf.Clamp(j, 0, gridY - 1);

                if (grid[x, y] != null && grid[x, y] != grocery)
                {
                    if (!groceries.Contains(grid[x, y]))
                    {
                        groceries.Add(grid[x, y]);
                    }
                }
            }
        }

        return groceries;
    }

    /// <summary>
    /// Overwrites every cell, rows above the bag included, with the reservations, discarding the
    /// previous frame's occupancy.
    /// </summary>
    void SyncGridRepresentations()
    {
        for (int i = 0; i < grid.GetLength(1); i++)
        {
            for (int j = 0; j < grid.GetLength(0); j++)
            {
                grid[j, i] = reservedGrid[j, i];
            }
        }
    }

    List<Vector3> GetValidGridPositions(BAG_Grocery grocery, Orientation orientation)
    {
        return GetValidGridPositions(grocery, orientation, Vector2.zero, new Vector2(gridX, gridY));
    }

    /// <summary>
    /// Tries each lower-left cell whose bounding box fits between min and max; with max.x 8 and
    /// width 3, columns 0 to 5. Valid cells are returned as world-space transform positions via
    /// lowerLeftToTransform.
    /// </summary>
    List<Vector3> GetValidGridPositions(BAG_Grocery grocery, Orientation orientation, Vector2 min, Vector2 max)
    {
        List<Vector3> validPositions = new List<Vector3>();

        int sizeX = grocery.groceryData.GetShapeWidth(orientation);
        int sizeY = grocery.groceryData.GetShapeHeight(orientation);

        for (int i = (int)min.x; i <= (int)max.x - sizeX; i++)
        {
            for (int j = (int)min.y; j <= (int)max.y - sizeY; j++)
            {
                if (IsPositionValidForGrocery(grocery, orientation, i, j, sizeX, sizeY))
                {
                    Vector3 position = new Vector3(i, j, 0);

                    position += grocery.lowerLeftToTransform;
                    position = this.transform.TransformPoint(position);

                    validPositions.Add(position);
                }
            }
        }

        return validPositions;
    }

    /// <summary>
    /// Rejects a placement when a filled shape cell overlaps another grocery or another grocery's
    /// reservation. Cells at or beyond gridY but within the rows above the bag are not checked for
    /// overlap; they only mark the placement as hanging over the rim, and any cell higher than that
    /// rejects it.
    /// </summary>
    bool IsPositionValidForGrocery(BAG_Grocery grocery, Orientation orientation, int locationX, int locationY, int sizeX, int sizeY)
    {
        bool aboveSpot = false;

        for (int x = locationX; x < locationX + sizeX; x++)
        {
            for (int y = locationY; y < locationY + sizeY; y++)
            {
                int indexX = x - locationX;
                int indexY = y - locationY;

                if (x >= gridX || y >= gridY)
                {
                    if (y < gridY + cellsAboveBag)
                    {
                        aboveSpot = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (grocery.groceryData.GetShapeValue(indexX, indexY, orientation) == 1 && grid[x,y] != null && grid[x,y] != grocery)
                    {
                        return false;
                    }

                    // reserving a space is also invalid
                    if (grocery.groceryData.GetShapeValue(indexX, indexY, orientation) == 1 && reservedGrid[x, y] != null && reservedGrid[x, y] != grocery)
                    {
                        return false;
                    }
                }
            }
        }

        // A placement over the rim is kept only if the grocery could fall far enough to sit wholly
        // inside the bag.
        if (aboveSpot)
        {
            Bounds bounds = grocery.GetColliderBounds();

            // turned a quarter from the grocery's orientation, the bounds turn with it
            if (sizeX != grocery.groceryData.GetShapeWidth())
            {
                bounds.extents = new Vector3(bounds.extents.y, bounds.extents.x, bounds.extents.z);
            }

            // Moves the bounds so their min corner sits on the candidate cell in world space,
            // since center - min equals the extents.
            bounds.center = _transform.TransformPoint(new Vector3(locationX, locationY)) + (bounds.center - bounds.min);

            // object's estimated places to move up
            int extension = (locationY + sizeY-1) - (gridY-1);
            
            // no. of spaces it can drop down
            int distanceUnder = GetEstimatedDistanceToGroceriesBelow(grocery, bounds, orientation);

            // extension is how many rows the shape reaches past the bag's top row: with gridY 12,
            // locationY 10 and height 3 the top row is 12, giving 1, so the estimate must allow at
            // least one row of fall.
            if (distanceUnder < extension)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Draws the grocery graph.
    /// </summary>
    /// <param name="groceryGraph">Grocery graph.</param>
    public void DrawGroceryGraph(Dictionary<BAG_Grocery, List<BAG_Grocery>> groceryGraph)
    {
        // Debug.DrawLine with no duration draws for a single frame, so this must be called each
        // frame to keep the lines visible; a pair listed under both groceries is drawn twice.
        foreach(KeyValuePair<BAG_Grocery, List<BAG_Grocery>> pair in groceryGraph)
        {
            foreach (BAG_Grocery other in pair.Value)
            {
                Debug.DrawLine(pair.Key.GetColliderBounds().center, other.GetColliderBounds().center, Color.cyan);
            }
        }
    }
}

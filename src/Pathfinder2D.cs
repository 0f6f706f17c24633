using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Pathfinding;

/// <summary>
/// Grid A* pathfinder. Requests are queued and served over frames, and each result is handed back
/// through the caller's callback.
/// </summary>
public class Pathfinder2D : MonoBehaviour
{
    private static Pathfinder2D instance;

    public static Pathfinder2D Instance
    {
        get { return instance; }
        // The setter does nothing. Only Awake assigns the backing field, so the last instance to
        // wake is the one every caller sees.
        private set { }
    }

    public float Tilesize = 1;
    public float zStart = -10f, zEnd = 10f;

    private Node[,] Map; //The grid
    public int HeuristicAggression;
    public Vector2 MapStartPosition, MapEndPosition;

    public List<string> DisallowedTags;
    public List<string> IgnoreTags;

    public bool DrawMapInEditor;

    public bool MoveDiagonal = true;
    private float updateinterval = 1f;
    private float timeleft = 1f;
    private int frames;
    private int times;
    private int FPS = 60;
    private int averageFPS;
    private int maxSearchRounds;
    private float overalltimer;
    private int iterations;

    private List<QueuePath> queue = new List<QueuePath>();

    private Node[] openList;
    private Node[] closedList;
    private List<NodeSearch> sortedOpenList = new List<NodeSearch>();

    private Node startNode;
    private Node endNode;
    private Node currentNode;


    /// <summary>
    /// Assigned in Awake so other scripts can enqueue requests from their Start, before this
    /// object's Start has built the grid.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Guards the divisions by Tilesize used for grid size and cell lookup.
        if (Tilesize <= 0)
            Tilesize = 1;

        Instance.Create2DMap();
    }


    // Update is called once per frame
    void Update()
    {
        // calculate new FPS every updateinterval (example: every second)
        timeleft -= Time.deltaTime;
        frames++;
        if (timeleft <= 0.0)
        {
            // FPS is the frame count of the last interval, so it is always at least 1 and the
            // division below cannot be by zero.
            FPS = frames;
            averageFPS = averageFPS + frames;
            times++;
            timeleft = updateinterval;
            frames = 0;
        }

        float totalTime = 0;
        // Integer division gives the per-frame search budget in ms. For example, FPS 60 gives 16
        // and FPS 144 gives 6.
        float limitTime = 1000 / FPS;


        //Check if there are creatures in queue
        while (queue.Count > 0 && totalTime < limitTime)
        {
            // StartCoroutine runs FindPath synchronously up to its first yield, so the stopwatch
            // times the whole search. ElapsedMilliseconds is whole ms, so a search under 1 ms adds
            // nothing to the budget.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            //Create the new path
            StartCoroutine(PathHandler(queue[0].startPos, queue[0].endPos, queue[0].storeRef));

            //Remove from the queue
            queue.RemoveAt(0);

            //stop the timer for keep track of the time
            stopwatch.Stop();
            totalTime += stopwatch.ElapsedMilliseconds;
            overalltimer += stopwatch.ElapsedMilliseconds;
            iterations++;
        }

        DrawMapLines();
    }

    //Creates the grid
    private void Create2DMap()
    {
        //Calculates the size of the grid
        int startxInt = (int) MapStartPosition.x;
        int startyInt = (int) MapStartPosition.y;
        int endxInt = (int) MapEndPosition.x;
        int endyInt = (int) MapEndPosition.y;

        // Start and end are truncated to ints before sizing. For example, start (-10,-10), end
        // (10,10) and Tilesize 0.5 give a 40x40 grid.
        int x = (int) ((endxInt - startxInt) / Tilesize);
        int z = (int) ((endyInt - startyInt) / Tilesize);

        //Creates the grid
        Map = new Node[x, z];
        int listSize = x * z;
        // The open and closed arrays are indexed by node ID, so they must hold width*height
        // entries.
        SetListsSize(listSize);

        //Check for all the obstacles
        float rayDistance = 20f;
        for (int i = 0; i < z; i++)
        {
            for (int j = 0; j < x; j++)
            {
                // Cell centre, so sampling sits half a tile in from the cell edge.
                float xCoord = startxInt + j * Tilesize + Tilesize / 2;
                float zCoord = startyInt + i * Tilesize + Tilesize / 2;
                // Row-major ID, matching the x*z array size. Map is indexed [column, row].
                int _id = i * x + j;
                // Casts from the zStart plane along +z. The hit with the smallest z is the surface
                // nearest that plane and decides the cell.
                RaycastHit[] hits =
                    Physics.SphereCastAll(new Vector3(xCoord, zCoord, zStart), (Tilesize / 4), Vector3.forward, rayDistance);

                bool noHit = true;
                float prevZ = float.PositiveInfinity; // Set to Max so it always will check if the next GameObject is closer to the camera

                foreach (RaycastHit hit in hits)
                {
                    // A disallowed surface blocks the cell only if it is the nearest hit so far. A
                    // nearer walkable hit found later still overrides it.
                    if (DisallowedTags.Contains(hit.transform.tag)) // Checks if tag exist in list. Make the Node non walkable
                    {
                        if (hit.point.z < prevZ)
                        {
                            Map[j, i] = new Node(j, i, zCoord, _id, xCoord, 0, false);
                            noHit = false;
                            prevZ = hit.point.z;
                            continue;
                        }
                    }
                    else if (IgnoreTags.Contains(hit.transform.tag)) // Checks if tag exist in ignored list.
                    {
                        // Ignored tags never affect the cell, so geometry behind them decides it.
                        continue;
                    }

                    if (hit.point.z < prevZ)
                    {
                        // Walkable cells keep the surface z, which later becomes the waypoint
                        // depth.
                        Map[j, i] = new Node(j, i, zCoord, _id, xCoord, hit.point.z, true);
                        noHit = false;
                        prevZ = hit.point.z;
                    }
                }

                //Nothing was hit, so the node is not walkable
                if (noHit)
                    Map[j, i] = new Node(j, i, zCoord, _id, xCoord, 0, false);
            }
        }
    }

    //Insert the path in the queue list
    public void InsertInQueue(Vector3 startPos, Vector3 endPos, Action<List<IWaypoint>> listMethod)
    {
        QueuePath tempQueue = new QueuePath(startPos, endPos, listMethod);
        queue.Add(tempQueue);
    }


    //Will set the size of the lists for the nodes
    private void SetListsSize(int size)
    {
        //size 	= maximum possible nodes in the grid ( width * height )
        openList = new Node[size];
        closedList = new Node[size];
    }

    /// <summary>
    /// Wrapper coroutines. The result reaches the callback in the same frame the request leaves the
    /// queue.
    /// </summary>
    private IEnumerator PathHandler(Vector3 startPos, Vector3 endPos, Action<List<IWaypoint>> listMethod)
    {
        yield return StartCoroutine(SinglePath(startPos, endPos, listMethod));
    }

    private IEnumerator SinglePath(Vector3 startPos, Vector3 endPos, Action<List<IWaypoint>> listMethod)
    {
        FindPath(startPos, endPos, listMethod);
        yield return null;
    }

    /// <summary>
    /// Finds a path from start position to end position
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="listMethod"></param>
    public void FindPath(Vector3 startPos, Vector3 endPos, Action<List<IWaypoint>> listMethod)
    {
        // Every exit path invokes listMethod exactly once, with an empty list when no route
        // exists.
        List<IWaypoint> finalPath = new List<IWaypoint>();

        //Will be used to see if the end position was found in the map and can be added to the path
        bool ignoreLockedPoint = true;

        SetStartAndEndNode(startPos, endPos); //Set the startNode and endNode

        //Check if the startNode is not null
        if (startNode != null)
        {
            //Check if endNode is not null
            //endNode is only NULL if the closest node is unwalkable or off the grid
            //Set the endposition to the second closest node.
            //The closest node(in this case) could be a wall
            if (endNode == null)
            {
                // The requested end cell was unusable, so the exact endPos is not appended later
                // and the path stops at the nearest walkable cell.
                ignoreLockedPoint = false;
                FindEndNode(endPos);

                //Check if the new end Node is in the map or not
                if (endNode == null)
                {
                    // maxSearchRounds caps FindEndNode's ring growth and is reset on every return
                    // so the next request starts from zero.
                    maxSearchRounds = 0;
                    listMethod.Invoke(new List<IWaypoint>());
                    return;
                }
            }

            //Clear the lists for new search
            Array.Clear(openList, 0, openList.Length);
            Array.Clear(closedList, 0, openList.Length);

            if (sortedOpenList.Count > 0)
                sortedOpenList.Clear();

            //Put the startnode in the list
            openList[startNode.ID] = startNode;
            //Insert the start node in the BinaryHeap
            BHInsertNode(new NodeSearch(startNode.ID, startNode.F));

            bool Found = false;
            while (!Found)
            {
                //check if the open list is not empty
                //openlist will only be empty if there are no walkable path had be found
                if (sortedOpenList.Count == 0)
                {
                    print("Empty Openlist, closedList");
                    listMethod.Invoke(new List<IWaypoint>());
                    return;
                }

                //made a check for the lowest F and make the lowest value the current node
                int lowest = BHGetLowest();
                // Nodes in openList are per-search copies carrying parent links. Map cells
                // themselves never get parents.
                currentNode = openList[lowest];

                //Set the currentnode to the closed list and zero out the node from the open list
                closedList[currentNode.ID] = currentNode;
                openList[lowest] = null;


                // When start and end share a cell the loop ends at once, giving just [startPos,
                // endPos].
                if (currentNode.ID == endNode.ID)
                {
                    Found = true;
                }
                else
                {
                    if (MoveDiagonal)
                        NeighbourCheck();
                    else
                        NonDiagonalNeighborCheck();
                }
            }

            // The walk-back stops at the start copy, whose parent is null. The exact startPos is
            // added in its place.
            while (currentNode.parent != null)
            {
                finalPath.Add(currentNode);
                currentNode = currentNode.parent;
            }

            finalPath.Add(new Waypoint(startPos));

            finalPath.Reverse();

            if (ignoreLockedPoint)
            {
                finalPath.Add(new Waypoint(endPos));
            }

            //Check if the second to last waypoint is closer to end position than the end position
            //It will happen if the endNode is a lockedNode
            //in this case will eliminate the locked node from the path
            if (finalPath.Count > 2)
            {
                if (ignoreLockedPoint)
                {
                    // Drops the last grid node when endPos is closer to the node before it, so the
                    // character does not overshoot and come back.
                    if ((Vector3.Distance(finalPath[finalPath.Count - 1].position,
                            finalPath[finalPath.Count - 3].position)) <
                        (Vector3.Distance(finalPath[finalPath.Count - 3].position,
                            finalPath[finalPath.Count - 2].position)))
                    {
                        finalPath.RemoveAt(finalPath.Count - 2);
                    }

                    if (Vector3.Distance(finalPath[1].position, startPos) <
                        Vector3.Distance(finalPath[0].position, finalPath[1].position))
                    {
                        finalPath.RemoveAt(0);
                    }
                }
            }

            maxSearchRounds = 0;
            listMethod.Invoke(finalPath);
        }
        else
        {
            maxSearchRounds = 0;
            listMethod.Invoke(new List<IWaypoint>());
        }
    }

    /// <summary>
    /// Set the start and end node in the map
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    private void SetStartAndEndNode(Vector3 start, Vector3 end)
    {
        startNode = FindClosestNode(start); //start
        endNode = FindClosestNode(end); //end
    }

    /// <summary>
    /// Finds the closest node which is based on the position
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private Node FindClosestNode(Vector3 pos)
    {
        // Both branches compute (pos - (int)start) / Tilesize. For example, start -10, Tilesize 1
        // and pos.x 2.5 give column 12.
        int x = MapStartPosition.x >= 0
            ? Mathf.FloorToInt((float) ((pos.x - (int) MapStartPosition.x) / Tilesize))
            : Mathf.FloorToInt((float) ((pos.x + Mathf.Abs((int) MapStartPosition.x)) / Tilesize));
        int z = MapStartPosition.y >= 0
            ? Mathf.FloorToInt((float) ((pos.y - (int) MapStartPosition.y) / Tilesize))
            : Mathf.FloorToInt((float) ((pos.y + Mathf.Abs((int) MapStartPosition.y)) / Tilesize));
        if (x < 0 || x >= Map.GetLength(0) || z < 0 || z >= Map.GetLength(1))
            return null;
        Node closest = Map[x, z];

        // Returns a copy so the search never mutates Map.
        if (closest.walkable == true) //Check if closest node are walkable
            return new Node(x, z, closest.yCoord, closest.ID, closest.xCoord, closest.zCoord, closest.walkable);

        // Falls back to the first walkable cell of the 3x3 block, scanned from the lower-left,
        // which is not necessarily the nearest. Returns null when none is found.
        for (int i = z - 1; i < z + 2; i++)
        {
            for (int j = x - 1; j < x + 2; j++)
            {
                if (i > -1 && i < Map.GetLength(1) && j > -1 && j < Map.GetLength(0)) //Check if out of bounds
                {
                    if (Map[j, i].walkable == true)
                    {
                        return new Node(j, i, Map[j, i].yCoord, Map[j, i].ID, Map[j, i].xCoord, Map[j, i].zCoord,
                            Map[j, i].walkable);
                    }
                }
            }
        }

        return null;
    }

    //Will find the closest walkable node
    //for walkable nodes it will search for an path
    //for unreachable node it will search for closest close walkable nodePosition
    private void FindEndNode(Vector3 pos)
    {
        int x = MapStartPosition.x >= 0
            ? Mathf.FloorToInt((float) ((pos.x - (int) MapStartPosition.x) / Tilesize))
            : Mathf.FloorToInt((float) ((pos.x + Mathf.Abs((int) MapStartPosition.x)) / Tilesize));
        int z = MapStartPosition.y >= 0
            ? Mathf.FloorToInt((float) ((pos.y - (int) MapStartPosition.y) / Tilesize))
            : Mathf.FloorToInt((float) ((pos.y + Mathf.Abs((int) MapStartPosition.y)) / Tilesize));
        if (x < 0 || x >= Map.GetLength(0) || z < 0 || z >= Map.GetLength(1))
            return;
        Node closest = Map[x, z];

        List<Node> availableNodes = new List<Node>();

        int roundCount = 1;

        //Check if there are walkable nodes in the list.
        while (availableNodes.Count < 1 && maxSearchRounds < 10f / Tilesize)
        {
            availableNodes = EndNodeNeighbourCheck(x, z, roundCount);
            roundCount++;
            maxSearchRounds++;
        }

        //Find the closest node from the closest Node
        if (availableNodes.Count > 0)
        {
            int closestMovementCost = 99999999;
            Node support = null;
            foreach (Node n in availableNodes)
            {
                // Picks the ring cell with the lowest Manhattan cost to the target cell. On a tie
                // the first one in scan order wins.
                int movementCost = GetHeuristics(closest, n);
                if (movementCost < closestMovementCost)
                {
                    closestMovementCost = movementCost;
                    support = n;
                }
            }

            // endNode stays null when no ring held a walkable cell, and FindPath then returns an
            // empty path.
            endNode = new Node(support.x, support.y, support.yCoord, support.ID, support.xCoord, support.zCoord,
                support.walkable);
        }
    }

    //Check of walkable nodes on the ring around the position
    private List<Node> EndNodeNeighbourCheck(int x, int z, int r)
    {
        List<Node> nodelist = new List<Node>(); // List for the walkable nodes

        for (int i = z - r; i < z + r + 1; i++)
        {
            for (int j = x - r; j < x + r + 1; j++)
            {
                // Only cells on the border of the (2r+1) square qualify. For example, r=1 checks 8
                // cells and r=2 checks 16.
                if (i > -1 && j > -1 && i < Map.GetLength(1) && j < Map.GetLength(0) &&
                    (i < z - r + 1 || i > z + r - 1 || j < x - r + 1 || j > x + r - 1))
                {
                    if (Map[j, i].walkable == true)
                    {
                        nodelist.Add(Map[j, i]);
                    }
                }
            }
        }

        return nodelist;
    }

    /*
	Is accomplished by executing this algorithm:

	for each square in the 3x3 grid area around the currentNode position in the AstarMap:
		check if the square is walkable
		check if the square is not the currentNode square 
		check if the square exists in the openList
		
		if the square is walkable and the square is not the currentNode and the square don't exists in the openList:
//at this stage we are sure the square is walkable and we need to set up at first time
			set up the current square as child for the currentNode becoming the parent
			
			calculate the square Heuristics
			calculate the square MovementCost
			SquareFValue = HeuristicCost + MovementCost
			square parent node = the currentNode
			
			add the square to the open list
			
		if the square is walkable and the square is not the currentNode and the square exists in the openList:
//at this stage we are sure the node was set up and we must to check if the currentNode is best path,we must to set up this node as its perent
			check if the current MovementCost lower than the node MovementCost
			change the node parent to currentNode
			calculate node MovementCost
			calculate node FValue

	*/

    /// <summary>
    /// Check for surrounded nodes when the endNode are walkable
    /// </summary>
    private void NeighbourCheck()
    {
        int x = currentNode.x;
        int z = currentNode.y;

        for (int i = z - 1; i < z + 2; i++)
        {
            for (int j = x - 1; j < x + 2; j++)
            {
                if (i > -1 && i < Map.GetLength(1) && j > -1 && j < Map.GetLength(0))
                {
                    if (!(i == z && j == x))
                    {
                        // A diagonal step only needs the target cell to be walkable. The two
                        // orthogonal cells it cuts between are not checked.
                        if (Map[j, i].walkable == true && !OnClosedList(Map[j, i].ID))
                        {
                            //If the unit are walkable and not in clodedList
                            if (!OnOpenList(Map[j, i].ID)) //If the node aren't in openList
                            {
                                //Set up the node as a child of the currentNode
                                Node support = new Node(Map[j, i].x, Map[j, i].y, Map[j, i].yCoord, Map[j, i].ID,
                                    Map[j, i].xCoord, Map[j, i].zCoord, Map[j, i].walkable, currentNode);

                                //Calculate H, G and F values
                                support.H = GetHeuristics(Map[j, i].x, Map[j, i].y);
                                // G accumulates step costs of 10 or 14. F is G plus the heuristic,
                                // which is the key the heap orders on.
                                support.G = GetMovementCost(x, z, j, i) + currentNode.G;
                                support.F = support.H + support.G;

                                //Put in the list
                                openList[support.ID] = support;
                                //Insert the node in the BinaryHeap
                                BHInsertNode(new NodeSearch(support.ID, support.F));
                            }
                            else //Node already on the openlist
                            {
                                //Get the node from the openList and check if the current movement is lower than the node G and check if F is lower
                                Node support = GetNodeFromOpenList(Map[j, i].ID);

                                //if the nodes G-value is better in the current movement then change the parent and values
                                if (currentNode.G + GetMovementCost(x, z, j, i) < openList[Map[j, i].ID].G)
                                {
                                    support.parent = currentNode;
                                    support.G = currentNode.G + GetMovementCost(x, z, j, i);
                                    support.F = support.G + support.H;

                                    //Sort the openList by F after G and H is modified.
                                    BHSortNode(support.ID, support.F);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks for surrounding nodes when diagonal movement is disabled
    /// </summary>
    private void NonDiagonalNeighborCheck()
    {
        int x = currentNode.x;
        int z = currentNode.y;

        for (int i = z - 1; i < z + 2; i++)
        {
            for (int j = x - 1; j < x + 2; j++)
            {
                if (i > -1 && i < Map.GetLength(1) && j > -1 && j < Map.GetLength(0))
                {
                    if (!(i == z && j == x))
                    {
                        // A cost of 14 means a diagonal step, so only the four orthogonal
                        // neighbours pass.
                        if (GetMovementCost(x, z, j, i) < 14 && Map[j, i].walkable == true &&
                            !OnClosedList(Map[j, i].ID))
                        {
                            if (!OnOpenList(Map[j, i].ID)) //If the node aren't in openList
                            {
                                //Set up the node as a child of the currentNode
                                Node support = new Node(Map[j, i].x, Map[j, i].y, Map[j, i].yCoord, Map[j, i].ID,
                                    Map[j, i].xCoord, Map[j, i].zCoord, Map[j, i].walkable, currentNode);

                                //Calculate H, G and F values
                                support.H = GetHeuristics(Map[j, i].x, Map[j, i].y);
                                support.G = GetMovementCost(x, z, j, i) + currentNode.G;
                                support.F = support.H + support.G;

                                //Put in the list
                                openList[support.ID] = support;
                                //Insert the node in the BinaryHeap
                                BHInsertNode(new NodeSearch(support.ID, support.F));
                            }
                            else //Node already on the openlist
                            {
                                //Get the node from the openList and check if the current movement is lower than the node G and check if F is lower
                                Node support = GetNodeFromOpenList(Map[j, i].ID);

                                //if the nodes G-value is better in the current movement then change the parent and values
                                if (currentNode.G + GetMovementCost(x, z, j, i) < openList[Map[j, i].ID].G)
                                {
                                    support.parent = currentNode;
                                    support.G = currentNode.G + GetMovementCost(x, z, j, i);
                                    support.F = support.G + support.H;

                                    //Sort the openList by F after G and H is modified.
                                    BHSortNode(support.ID, support.F);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /**
		* Changes the F value of a NodeSearch item in the sorted open list
		* @param id
		* @param F
		**/
    private void ChangeFValue(int id, int F)
    {
        foreach (NodeSearch ns in sortedOpenList)
        {
            if (ns.ID == id)
                ns.F = F;
        }
    }

    /**
		* method used to call from openList the Node, want to check if not
    * is null
    * @param int id
    * @return boolean
    **/
    private bool OnOpenList(int id)
    {
        return openList[id] == null ? false : true;
    }

    /**
		* method used to call from closedList the Node, want to check if not
    * is null
    * @param int id
    * @return boolean
    **/
    private bool OnClosedList(int id)
    {
        return closedList[id] == null ? false : true;
    }

    /**
		* Obtaining heuristics distance between 2 Node
		* Aggression is used for change the Heuristics precision
		* @param int x
		* @param int y
		* @return int
		**/
    private int GetHeuristics(int x, int y)
    {
        int aggression = HeuristicAggression >= 0 ? HeuristicAggression : 0;
        // Manhattan distance scaled by 10*(1+aggression). For example, dx 3 and dy 2 give 50 at
        // aggression 0 and 100 at aggression 1. Negative aggression is treated as 0.
        return (int) (Mathf.Abs(x - endNode.x) * (10f + 10 * aggression)) +
               (int) (Mathf.Abs(y - endNode.y) * (10f + 10 * aggression));
    }

    /**
	* Obtaining heuristics distance between 2 Node
	* Aggression is used for change the Heuristics precision
	* @param a - Node
	* @param b - Node
	* @return int
	**/
    private int GetHeuristics(Node a, Node b)
    {
        int aggression = HeuristicAggression >= 0 ? HeuristicAggression : 0;
        return (int) (Mathf.Abs(a.x - b.x) * (10f + 10 * aggression)) +
               (int) (Mathf.Abs(a.y - b.y) * (10f + 10 * aggression));
    }

    /**
		* move cost method
		* - calculate distance between 2 Node
		*
		* @param sX
		* @param sY
		* @param nX
		* @param nY
		* @return distance
		When not moving diagonal, 10 is for horizontal and vertical movement cost
		If moving diagonal,14 is for diagonal movement on the grid
		*/
    private int GetMovementCost(int sX, int sY, int nX, int nY)
    {
        // 14 approximates 10*sqrt(2) for a diagonal step.
        return (sX == nX || sY == nY) ? 10 : 14; //true -> 1 : 1.4 which approximates the diagonal of a square
    }

    /**
		* Obtaining the node from openLIst
		* @param int id
		* @return Node
		**/
    private Node GetNodeFromOpenList(int id)
    {
        return openList[id] != null ? openList[id] : null;
    }

    /// <summary>
    /// Insert a node in the NodeSearchList
    /// </summary>
    /// <param name="ns"></param>
    private void BHInsertNode(NodeSearch ns)
    {
        if (sortedOpenList.Count == 0)
        {
            sortedOpenList.Add(ns);
            openList[ns.ID].sortedIndex = 0;
        }
        else
        {
            sortedOpenList.Add(ns);
            bool activeSwitch = true;
            int index = sortedOpenList.Count - 1;
            openList[ns.ID].sortedIndex = index;

            while (activeSwitch)
            {
                // Parent slot is (index-1)/2. For example, slots 5 and 6 both have slot 2 as their
                // parent.
                int parentNode = Mathf.FloorToInt((index - 1) / 2);

                if (index == 0)
                {
                    activeSwitch = false;
                    openList[sortedOpenList[index].ID].sortedIndex = 0;
                }
                else if (sortedOpenList[index].F < sortedOpenList[parentNode].F)
                {
                    NodeSearch temp = sortedOpenList[parentNode];
                    sortedOpenList[parentNode] = sortedOpenList[index];
                    sortedOpenList[index] = temp;
                    openList[sortedOpenList[index].ID].sortedIndex = index;
                    openList[sortedOpenList[parentNode].ID].sortedIndex = parentNode;
                    index = parentNode;
                }
                else
                {
                    activeSwitch = false;
                }
            }
        }
    }


    /// <summary>
    /// Updates an entry already in the heap after its F decreased, then sifts it up.
    /// </summary>
    private void BHSortNode(int id, int F)
    {
        bool activeSwitch = true;
        int index = openList[id].sortedIndex;
        sortedOpenList[index].F = F;

        while (activeSwitch)
        {
            int parentNode = Mathf.FloorToInt((index - 1) / 2);

            if (index == 0)
            {
                activeSwitch = false;
                openList[sortedOpenList[index].ID].sortedIndex = 0;
            }
            else if (sortedOpenList[index].F < sortedOpenList[parentNode].F)
            {
                NodeSearch temp = sortedOpenList[parentNode];
                sortedOpenList[parentNode] = sortedOpenList[index];
                sortedOpenList[index] = temp;
                openList[sortedOpenList[index].ID].sortedIndex = index;
                openList[sortedOpenList[parentNode].ID].sortedIndex = parentNode;
                index = parentNode;
            }
            else
            {
                activeSwitch = false;
            }
        }
    }

    /// <summary>
    /// Pops the minimum. The last entry moves to the root and sifts down through children 2n+1 and
    /// 2n+2. Returns -1 on an empty heap.
    /// </summary>
    private int BHGetLowest()
    {
        if (sortedOpenList.Count == 1)
        {
            int id = sortedOpenList[0].ID;
            sortedOpenList.RemoveAt(0);
            return id;
        }

        if (sortedOpenList.Count > 1)
        {
            int id = sortedOpenList[0].ID;
            sortedOpenList[0] = sortedOpenList[sortedOpenList.Count - 1];
            sortedOpenList.RemoveAt(sortedOpenList.Count - 1);
            // The moved entry's slot must be recorded before sifting, because the swaps below
            // update slots only for entries they move.
            openList[sortedOpenList[0].ID].sortedIndex = 0;
            int n = 0;
            bool activeSwitch = true;

            while (activeSwitch)
            {
                int lNode = n * 2 + 1;
                int rNode = (n * 2) + 2;
                int min = -1;

                if (lNode < sortedOpenList.Count)
                    min = lNode;
                else
                    break;

                if (rNode < sortedOpenList.Count && sortedOpenList[rNode].F < sortedOpenList[lNode].F)
                    min = rNode;

                if (sortedOpenList[n].F > sortedOpenList[min].F)
                {
                    NodeSearch temp = sortedOpenList[n];
                    sortedOpenList[n] = sortedOpenList[min];
                    sortedOpenList[min] = temp;
                    openList[sortedOpenList[n].ID].sortedIndex = n;
                    openList[sortedOpenList[min].ID].sortedIndex = min;
                    n = min;
                }
                else
                {
                    break;
                }
            }

            return id;
        }

        return -1;
    }

    private void OnDrawGizmosSelected()
    {
    }

    /// <summary>
    /// Runs every frame through Debug.DrawLine, so the lines show only in the Scene view. Lines sit
    /// 0.1 toward zStart so they draw in front of the surface.
    /// </summary>
    private void DrawMapLines()
    {
        if (DrawMapInEditor && Map != null)
        {
            for (int i = 0; i < Map.GetLength(1); i++)
            {
                for (int j = 0; j < Map.GetLength(0); j++)
                {
                    // Connects each cell to every walkable cell in its 3x3 block, including
                    // itself.
                    for (int z = i - 1; z < i + 2; z++)
                    {
                        for (int k = j - 1; k < j + 2; k++)
                        {
                            if (z >= 0 && k >= 0 && z < Map.GetLength(1) && k < Map.GetLength(0))
                            {
                                if (Map[k, z].walkable == true)
                                {
                                    Vector3 start = new Vector3(Map[j, i].xCoord,
                                        Map[j, i].yCoord, Map[j, i].zCoord - .1f);
                                    Vector3 end = new Vector3(Map[k, z].xCoord,
                                        Map[k, z].yCoord, Map[k, z].zCoord - .1f);
                                    Debug.DrawLine(start, end, Color.green);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    #region DynamicMapEditing

    /// <summary>
    /// Blocks the cells under the given points and reports exactly which ones changed, so the
    /// caller can pass that list back to DynamicRedoMapEdit.
    /// </summary>
    public void DynamicMapEdit(List<Vector3> checkList, Action<List<Vector2>> listMethod)
    {
        listMethod.Invoke(DynamicFindClosestNodes(checkList));
    }

    public void DynamicRedoMapEdit(List<Vector2> ids)
    {
        // Frees only the coordinates it is given. Blocking happens on Map, so searches started
        // after the call see it.
        foreach (Vector2 cords in ids)
        {
            Map[(int) cords.x, (int) cords.y].walkable = true;
        }
    }


    /// <summary>
    /// Finds the closest node which is based on the position
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    private List<Vector2> DynamicFindClosestNodes(List<Vector3> vList)
    {
        List<Vector2> list = new List<Vector2>();
        foreach (Vector3 v in vList)
        {
            int x = MapStartPosition.x >= 0
                ? Mathf.FloorToInt((float) ((v.x - (int) MapStartPosition.x) / Tilesize))
                : Mathf.FloorToInt((float) ((v.x + Mathf.Abs((int) MapStartPosition.x)) / Tilesize));
            int z = MapStartPosition.y >= 0
                ? Mathf.FloorToInt((float) ((v.y - (int) MapStartPosition.y) / Tilesize))
                : Mathf.FloorToInt((float) ((v.y + Mathf.Abs((int) MapStartPosition.y)) / Tilesize));


            // Points outside the grid are ignored.
            if ((x >= 0 && x < Map.GetLength(0)) && (z >= 0 && z < Map.GetLength(1)))
            {
                // Cells already unwalkable are not reported, so a later redo cannot free
                // geometry-blocked cells or cells blocked by another edit. A duplicate point is
                // reported once.
                if (Map[x, z].walkable == true)
                {
                    Map[x, z].walkable = false;
                    list.Add(new Vector2(x, z));
                }
            }
        }

        return list;
    }

    #endregion
}

using UnityEngine;

/// <summary>
/// Allows whole game area to be wrapped continually left or right.
/// Side boundaries are defined and sized within GameWorld prefab, then used to generate 2D edge collider.
/// Based on parent GameObject position and scaling.
/// </summary>
public class GameWorld : MonoBehaviour
{

    public float VerticalBounds;
    public float HorizontalBoundsOffset;
    public float EdgeColliderVerticalOffset;
    public bool UseWorldWrap = true;

    private EdgeCollider2D _edgeCollider;
    private Transform _leftBoundary;
    private Transform _rightBoundary;

    // Singleton instance.
    public static GameWorld instance { get; set; }

    public Vector2 minBounds { get; private set; }
    public Vector2 maxBounds { get; private set; }

    void Awake()
    {
        // The last GameWorld to wake becomes the shared instance.
        instance = this;
        _edgeCollider = GetComponent<EdgeCollider2D>();
        var leftBoundaryGo = GameObject.Find("LevelBoundaryLeft");
        if (leftBoundaryGo != null)
        {
            _leftBoundary = leftBoundaryGo.transform;
        }
        var rightBoundaryGo = GameObject.Find("LevelBoundaryRight");
        if (rightBoundaryGo != null)
        {
            _rightBoundary = rightBoundaryGo.transform;
        }

    }

    /// <summary>
    /// Bounds are set in Start, so a script reading minBounds, maxBounds, width or height in its
    /// own Awake still sees zero.
    /// </summary>
    void Start()
    {
        Vector2 min = transform.childCount > 0 ? (Vector2)transform.GetChild(0).position : Vector2.zero;
        Vector2 max = min;

        for (int i = 0; i < transform.childCount; i++)
        {
            // Starting min and max at the first child keeps the bounds to the children; with
            // every child at x 10..30, minBounds.x is 10.
            min = Vector2.Min(min, transform.GetChild(i).position);
            max = Vector2.Max(max, transform.GetChild(i).position);
        }

        /* use fixed height */
        min.x -= HorizontalBoundsOffset;
        max.x += HorizontalBoundsOffset;
        // Height ignores the children: VerticalBounds 50 gives y from -50 to 50, so height is 100.
        min.y = -VerticalBounds;
        max.y = VerticalBounds;

        minBounds = min;
        maxBounds = max;
        BuildEdgeCollider();
    }

    public float width
    {
        get { return maxBounds.x - minBounds.x; }
    }

    public float height
    {
        get { return maxBounds.y - minBounds.y; }
    }

    // Builds an Edge Collider that encloses this world area
    private void BuildEdgeCollider()
    {
        // If the collider or either boundary object is missing, the points are left as they are
        // and the area has no built edge.
        if (_edgeCollider == null)
        {
            return;
        }

        if (_leftBoundary == null)
        {
            return;
        }

        if (_rightBoundary == null)
        {
            return;
        }


        /* Work out left/ rigth intended boundaries taking into
         * account the position of this game world */
        float minX = _leftBoundary.position.x - transform.position.x;
        float maxX = _rightBoundary.position.x - transform.position.x;

        // Five points with the last equal to the first close the edge into a loop around the area.
        Vector2[] edgeVertices = new Vector2[5];
        edgeVertices[0] = new Vector3(minX, minBounds.y - EdgeColliderVerticalOffset);
        edgeVertices[1] = new Vector3(maxX, minBounds.y - EdgeColliderVerticalOffset);
        edgeVertices[2] = new Vector3(maxX, maxBounds.y + EdgeColliderVerticalOffset);
        edgeVertices[3] = new Vector3(minX, maxBounds.y + EdgeColliderVerticalOffset);
        edgeVertices[4] = new Vector3(minX, minBounds.y - EdgeColliderVerticalOffset);

        _edgeCollider.points = edgeVertices;
    }
}

/*
 * Drives a door panel's box collider while the door swings. Awake saves the collider's default
 * centre and size and the mesh size. SetPanelInfo links the door and its wall and finds the wall
 * side nearest the wall's origin. Open and close setup shrink the collider into a thin trigger
 * offset to one side, and OnTriggerEnter latches HasCollision on the first relevant contact until
 * a reset clears it.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{
    private const string CLOSE_STATE = "CLOSE";
    private const string OPEN_STATE = "OPEN";
    private const string NONE_STATE = "NONE";
    
    /// <summary>
    /// Setup sets the collider depth to 0.025, scales width by 0.7 and height by 0.9, and adds
    /// 0.0025 to the side offset.
    /// </summary>
    private const float Z_OFFSET = 0.0025f;
    private const float Z_SIZE_TARGET = 0.025f;
    private const float X_SIZE_MULTIPLIER = 0.7f;
    private const float Y_SIZE_MULTIPLIER = 0.9f;

    /// <summary>
    /// Set by PanelCollection to +1 or -1. Opening uses it as given and closing negates it, so the
    /// collider moves to opposite faces.
    /// </summary>
    private float zCenterOffsetDirection = 0;
    private Vector3 xyzSizeDefault;
    private Vector3 xyzCenterDefault;
    private Vector3 xyzExtentDefault;
    private Vector3 xyzMeshSizeDefault;

    public Door parentDoor;
    private Wall parentWall;

    /// <summary>
    /// The nearest wall side, which OnTriggerEnter ignores.
    /// </summary>
    private GameObject knownWallside;

    public bool doFlip;
    
    private BoxCollider _panelCollider;
    private Renderer _panelRenderer;
    
    /// <summary>
    /// The defaults are taken before any setup changes the collider, and every reset restores them.
    /// </summary>
    void Awake() 
    {
        xyzCenterDefault = PanelCollider.center;
        xyzSizeDefault = PanelCollider.size;
        xyzMeshSizeDefault = PanelRenderer.bounds.size;
    }
    void Update() 
    {
	}
    
    /// <summary>
    /// Each getter looks the component up once and then reuses the cached reference.
    /// </summary>
    private Renderer PanelRenderer => _panelRenderer = _panelRenderer != null ? _panelRenderer : GetComponent<Renderer>();

    private BoxCollider PanelCollider => _panelCollider = _panelCollider != null ? _panelCollider : GetComponent<BoxCollider>();

    Vector2 XYOffset
    {
        get
        {
            // Works out to x = 0.15 × 0.5 = 0.075 and y = 0.05 × 0.8 ≈ 0.04; setup uses only x,
            // moving the collider centre to -0.075.
            float x = 0.15f;
            float y = 0.050000012f;

            x = Mathf.Abs(x) * 0.5f;
            y = Mathf.Abs(y) * 0.8f;

            Vector2 xy = Vector2.zero;
            xy.x = x;
            xy.y = y;
            
            return xy;
        }
    }

    bool CanOffsetCollider
    {
        get
        {
            // Slide, slide-cavity and garage doors keep a full-size collider at the default
            // centre, and they ignore wall sides and windows.
            return parentDoor.type != Door.Type.Slide &&
                parentDoor.type != Door.Type.SlideCavity &&
                parentDoor.type != Door.Type.Garage;
        }
    }

    bool IsWallCollidable
    {
	    get { return CanOffsetCollider; }
    }

    bool IsWindowCollidable
    {
	    get { return CanOffsetCollider; }
    }

    public void SetPanelInfo(Door door)
    {
        // A null argument keeps the current door, so the call with a null door from
        // PanelCollection.Add leaves an earlier link in place.
        parentDoor = door != null ? door : parentDoor;

        if (parentDoor == null)
            return;

        parentWall = parentDoor.opening.wall;
        if (parentWall == null)
            Debug.LogWarning("Panel.SetPanelInfo: can't find parent wall for " + parentDoor.opening.description);
        FindKnownWallside();
    }

    public static float GetDefaultPanelThickness()
    {
        // Both thickness values are scaled by the camera's w2dScaleFactor.
        return Door.defaultDoorThickness * CameraController.self.w2dScaleFactor;
    }

    public float GetPanelThickness()
    {
        return parentDoor.doorThickness * CameraController.self.w2dScaleFactor;
    }

    /// <summary>
    /// The hinge is the grandparent pivot. The start point sits half a thickness off the hinge
    /// along the panel pivot's forward axis, on the side chosen by doFlip, and the end runs
    /// panelSize along -right. For example, thickness 0.04 puts the start 0.02 off the hinge.
    /// </summary>
    public void GetWorldEndPoints(out Vector3 startPt, out Vector3 endPt, out Vector3 hingePt)
    {
        var panelPivotXForms = transform.parent;
        var doorPivotXForms = panelPivotXForms.parent;
        hingePt = doorPivotXForms.position;
        startPt = hingePt;
        var thickness = parentDoor.doorThickness;
        if (this.doFlip)
        {
            startPt -= panelPivotXForms.forward * thickness/2;
        }
        else
        {
            startPt += panelPivotXForms.forward * thickness / 2;
        }
        endPt = startPt - panelPivotXForms.right * parentDoor.panelSize;
    }

    void FindKnownWallside()
    {
        // Keeps the side whose mesh-bounds centre is closest to the wall's position. Because of d
        // >= min, a tie keeps the side found first.
        float? min = null;
        knownWallside = null;

        WallSide ws = null;
        // Without a wall (SetPanelInfo has logged it) no side is known.
        while (parentWall != null && null != (ws = parentWall.ForEachWallSide(ws)))
        {
            if (ws.gameObject == null)
                continue;

            var bounds = ws.gameObject.GetMeshBounds();
            var d = Vector3.Distance(bounds.center, parentWall.transform.position);
            if (min != null && d >= min)
                continue;

            knownWallside = ws.gameObject;
            min = d;
        }
    }

    public bool HasCollision { get; private set; }

    void OnTriggerEnter(Collider collision)
    {
        // Once latched, further contacts are ignored until ResetForNewCollision clears the flag.
        if (HasCollision)
        {
            return;
        }
        // Collisions we care about:
        var collidedWithADoor = collision.tag == "Door";
        var collidedWithWindow = IsWindowCollidable && collision.tag == "Window";
        var collidedWithOpenableItem = collision.GetComponent<ObjectInfo>() != null;
        var collidedWithWallSide = IsWallCollidable && collision.tag == "WallSide";
	    // For skirting, the skirting's wall is looked up to test whether it is curved.
	    var bIsSkirtingCollidedWithCurvedWall = collision.CompareTag("Skirting") && collision.gameObject.GetComponent<SkirtingObj>().skirting.wallSide.wall.IsCurved();

        // DOOR & WINDOW CHECKS
        if (!collidedWithADoor &&
            !collidedWithOpenableItem &&
            !collidedWithWindow &&
            !collidedWithWallSide &&
            !bIsSkirtingCollidedWithCurvedWall)
        {
            return;
        }

        // WALL CHECKS
        if (collidedWithWallSide && knownWallside == collision.gameObject)
        {
            return;
        }

        // MORE DOOR & WINDOW CHECKS
        if (collidedWithADoor)
        {
            // Doing this because it seems that when we turn off the door panel's collider,
            // we suddenly get a OnTriggerEnter from our original door panel.
            // (trigger enter from panel2 to panel1).  wonky.
            var collidedPanel = collision.GetComponent<Panel>();
            // Panels of the same door never count against each other.
            if (collidedPanel && collidedPanel.parentDoor == this.parentDoor)
            {
                return;
            }
        }

        HasCollision = true;
    }

    public float ColliderOffsetDirection { set { zCenterOffsetDirection = value; } }
	
    float BoxCenterZ 
    {
        get { return this.PanelCollider.center.z; }
        set 
        {
            Vector3 xyz = PanelCollider.center;
            xyz.z = value;
            PanelCollider.center = xyz;
        }
    }

    float BoxCenterX 
    {
	    get { return this.PanelCollider.center.x; }
	    set 
	    {
	        Vector3 xyz = PanelCollider.center;
	        xyz.x = value;
	        PanelCollider.center = xyz;
	    }
    }
	
    float OffsetZPos 
    {
	    // |centre z| + |mesh depth| + 0.0025. With centre z 0 and mesh depth 0.04 this gives
	    // 0.0425, so opening with direction 1 puts the centre at z 0.0425 and closing puts it at
	    // -0.0425.
	    get { return (Mathf.Abs(xyzCenterDefault.z) + Mathf.Abs(xyzMeshSizeDefault.z) + Z_OFFSET); }
    }

    public void SetupForOpeningState()
    {
        // The reset runs first, so HasCollision is cleared and the collider is back at its
        // defaults before the new shape is applied.
        ResetForNewCollision();
        if (CanOffsetCollider) {
            Vector3 xyz = xyzSizeDefault;
            xyz.x = xyzSizeDefault.x * X_SIZE_MULTIPLIER;
            xyz.y = xyzSizeDefault.y * Y_SIZE_MULTIPLIER;
            xyz.z = Z_SIZE_TARGET;
            this.PanelCollider.size = xyz;

            BoxCenterZ = zCenterOffsetDirection * OffsetZPos;
            BoxCenterX = -this.XYOffset.x;
        }

        this.PanelCollider.isTrigger = true;
        // Opening uses continuous dynamic detection on the door's Rigidbody and closing uses
        // discrete, so the door must carry a Rigidbody.
        this.parentDoor.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        this.SetState(OPEN_STATE);
    }

    public void SetupForClosingState()
    {
        ResetForNewCollision();
        if (CanOffsetCollider) {
            Vector3 xyz = this.xyzSizeDefault;
            xyz.x = this.xyzSizeDefault.x * X_SIZE_MULTIPLIER;
            xyz.y = this.xyzSizeDefault.y * Y_SIZE_MULTIPLIER;
            xyz.z = Z_SIZE_TARGET;
            this.PanelCollider.size = xyz;

            this.BoxCenterZ = -this.zCenterOffsetDirection * OffsetZPos;
            this.BoxCenterX = -this.XYOffset.x;
        }

        this.PanelCollider.isTrigger = true;
        this.parentDoor.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;
        this.SetState(CLOSE_STATE);
    }

    public void ResetForNewCollision()
    {
        // Makes the collider solid and default-sized again and clears the latch.
        // ResetForFinishedState does the same but leaves HasCollision as it was.
        this.PanelCollider.isTrigger = false;
        this.HasCollision = false;
        this.PanelCollider.center = xyzCenterDefault;
        this.PanelCollider.size = xyzSizeDefault;
        this.SetState(NONE_STATE);
    }

    public void ResetForFinishedState()
    {
        this.PanelCollider.isTrigger = false;
        this.PanelCollider.center = xyzCenterDefault;
        this.PanelCollider.size = xyzSizeDefault;
    }

    void SetState(string state)
    {
    }
}

/*
 * Lays out a GUI element inside its parent's bounds, or the whole screen for a root, in GUI camera
 * world space. ManualInit records the starting scale and reference bounds; UpdateLepy then
 * optionally rescales the element and places it by fractional anchors, recursing up the Parent
 * chain first so each parent is placed before its child reads its bounds. getBounds supplies those
 * bounds from the renderer, the stored VirtualBounds, or, for inactive cascading elements, the
 * parent.
 */
using UnityEngine;

public class IconGlue : MonoBehaviour 
{
    public IconGlue Parent;

    public Vector2 ParentDelta;
    public Vector2 LocalDelta;

    public bool UseCascade;

    public bool ScaleX;
    public bool ScaleY;

    /// <summary>
    /// Target size as a fraction of the parent's size on each scaled axis.
    /// </summary>
    public float SizeX = 0.5f;
    public float SizeY = 0.5f;

    /// <summary>
    /// Used when there is no renderer; UpdateLepy refreshes it from a renderer on each layout, and
    /// placement reads only its extents and size.
    /// </summary>
    public Bounds VirtualBounds;
    public Renderer RemoteRenderer;

    /// <summary>
    /// Baseline whose ratio to the parent's size drives scaling; calling ManualInit again after
    /// rescaling changes that baseline.
    /// </summary>
    Bounds OrginalBounds;

    Renderer _renderer;
    Transform _transform;

    Vector3 org_scale = Vector3.one;
	void Awake () 
    {
        _renderer   =   renderer;
        _transform  =   transform;
        ManualInit();
	}
	
	void Start() 
    {

	}

    void Update()
    {

    }

	
    void OnEnable()
    {

    }

    [ContextMenu("ManualInit")]
    public void ManualInit()
    {
        // Bounds source order: own renderer, then RemoteRenderer, then VirtualBounds.
        org_scale   =   transform.localScale;

        if (renderer != null)
        {
            OrginalBounds = renderer.bounds;
        }
        else if (RemoteRenderer != null)
        {
            OrginalBounds = RemoteRenderer.bounds;
        }
        else
        {
            OrginalBounds = VirtualBounds;
        }
    }

    public void UpdateLepy(Camera GUICamera)
    {
        // This component is not marked to run in edit mode, so its Awake need not have cached
        // these before an editor layout.
        if (Application.isEditor)
        {
            _renderer       =   renderer;
            _transform      =   transform;

            
        }

        Bounds cur_parent_bounds = new Bounds(Vector3.zero, Vector3.zero);

        // A root spans the whole screen, unprojected at z 0 through the GUI camera.
        if (Parent == null)
        {
            cur_parent_bounds.SetMinMax(GUICamera.ScreenToWorldPoint(new Vector3(0, 0, 0)),
                                        GUICamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)));        
        }
        else
        {
            // Every ancestor is laid out first; each call repeats its whole chain, so shared
            // parents are placed several times per pass.
            Parent.UpdateLepy(GUICamera);
            cur_parent_bounds = Parent.getBounds();
        }

        Vector3 post = _transform.position;

        Vector3 new_pos = cur_parent_bounds.min;

        // Element-to-parent size ratio; ScaleX sets scale to SizeX / ratio, so bounds 1 wide in a
        // parent 4 wide give ratio 0.25 and, with SizeX 0.5, a factor of 2. With both flags the
        // smaller factor wins, and the 100000 start lets Min ignore an unscaled axis. Scale is
        // applied to org_scale, so repeated calls do not compound.
        float delta_x = OrginalBounds.size.x / cur_parent_bounds.size.x;
        float delta_y = OrginalBounds.size.y / cur_parent_bounds.size.y;

        if (ScaleX || ScaleY)
        {
            float sx = 100000f;
            float sy = 100000f;
            if (ScaleX)
            {
                sx = SizeX / delta_x;
            }

            if (ScaleY)
            {
                sy = SizeY / delta_y;
            }

            _transform.localScale = org_scale * Mathf.Min(sx, sy);
        }

        {
            // Bounds are re-read after scaling so placement uses the new size.
            if (_renderer != null)
            {
                VirtualBounds = _renderer.bounds;
            }
            else if (RemoteRenderer != null)
            {
                VirtualBounds = RemoteRenderer.bounds;
            }
        }

        new_pos.z = post.z;

        // ParentDelta picks a point on the range where the element stays inside the parent: x 0
        // puts its left edge on the parent's left, 1 its right edge on the right; y is inverted,
        // so 0 is the top. Parent 0..10, element 2 wide, x 0.5 gives centre 1 + (9 - 1) * 0.5 = 5.
        new_pos.x +=
        VirtualBounds.extents.x +
        ((cur_parent_bounds.max.x - VirtualBounds.extents.x) -
        (cur_parent_bounds.min.x + VirtualBounds.extents.x)) * ParentDelta.x;

        new_pos.y +=
        VirtualBounds.extents.y +
        ((cur_parent_bounds.max.y - VirtualBounds.extents.y) -
        (cur_parent_bounds.min.y + VirtualBounds.extents.y)) * (1f - ParentDelta.y);

        // LocalDelta then shifts by multiples of the element's own size.
        new_pos.x += VirtualBounds.size.x * LocalDelta.x;
        new_pos.y += VirtualBounds.size.y * LocalDelta.y;

        _transform.position = new_pos;
     
    }

    void OnDrawGizmos()
    {
        if (renderer == null)
        {
            Gizmos.color =  Color.white;
            Gizmos.DrawWireCube(transform.position + VirtualBounds.center, VirtualBounds.size);
        }
        else
        {
            Gizmos.color = Color.blue;
            Bounds bounds = getBounds();
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }

        


    }

    /// <summary>
    /// Cascading inactive elements report their parent's bounds, so children glued to a hidden
    /// element attach to its parent; otherwise the renderer's bounds, or VirtualBounds recentred on
    /// this position.
    /// </summary>
    public Bounds getBounds()
    {
        bool omg_get_bounds_from_parent = false;

        if (UseCascade && !gameObject.activeSelf)
        {
            omg_get_bounds_from_parent = true;
        }

        if (!omg_get_bounds_from_parent)
        {
            if (renderer == null)
            {
                Bounds _bounds1 = VirtualBounds;
                _bounds1.center = transform.position;
                return _bounds1;
            }
            else
            {
                return renderer.bounds;
            }
        }
        else
        {
            if (Parent != null)
            {
                return Parent.getBounds();
            }

        }

        // A cascading inactive element with no parent returns VirtualBounds with its stored
        // centre.
        return VirtualBounds;
    }

    [ContextMenu("asdasd")]
    void Echo()
    {
        print(renderer.bounds.center);
        print(renderer.bounds.extents);

    }
}

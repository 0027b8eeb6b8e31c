/*
 * Fades a sprite, text mesh or plain renderer by lerping its colour between the colour captured at
 * startup and that same colour at zero alpha. The renderer is hidden once the fade is nearly
 * transparent. With ActOnChildren set, Alpha is only forwarded to the GUIVisualElement components
 * beneath it instead of colouring this object. Start position, local position and scale are
 * recorded at Awake.
 */
using UnityEngine;

public class GUIVisualElement : MonoBehaviour
{
    [HideInInspector]
	public TextMesh text_mesh;

	[HideInInspector]
    public SpriteRenderer sprite_renderer;

	[HideInInspector]
    public Color orginal_material_color;

	[HideInInspector]
	public Color orginal_transparent_material_color;

	[HideInInspector]
	public Vector3 orginal_position;

    [HideInInspector]
    public Vector3 orginal_local_position;

    [HideInInspector]
    public Vector3 orginal_scale;

	public bool ActOnChildren;

    private float _alpha;

    public float Alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            _alpha = value;
            setAlpha();
        }
    }

    private GUIVisualElement[] children_elements;

    private void Awake()
    {
		text_mesh=gameObject.GetComponent<TextMesh>();
		sprite_renderer=gameObject.GetComponent<SpriteRenderer>();

		orginal_position=transform.position;

        orginal_local_position=transform.localPosition;

        orginal_scale=transform.localScale;

		if (ActOnChildren)
		{
			// Awake gathers only active children, and the array also holds this component, which
			// setAlpha skips. UpdateChildArray refetches including inactive children and re-saves
			// their colours.
			children_elements=gameObject.transform.GetComponentsInChildren<GUIVisualElement>(false);
		}

        SaveStartColors();
    }

    private void Start()
    {
    }

    public void SaveStartColors()
    {
        if (sprite_renderer != null)
        {
            orginal_material_color = sprite_renderer.color;
        }
        else if (renderer)
        {
			// A text mesh's colour is read from the TextMesh rather than from its material.
			if(text_mesh==null){
				orginal_material_color = renderer.material.color;
			}else{
                orginal_material_color = text_mesh.color;
            }
        }


		// The transparent copy keeps RGB, so the lerp only changes alpha. For example, white at
		// _alpha 0.5 becomes (1,1,1,0.5).
		orginal_transparent_material_color=orginal_material_color;
		orginal_transparent_material_color.a=0;
    }

	public void UpdateChildArray()
	{
		if (ActOnChildren)
		{
			children_elements=gameObject.transform.GetComponentsInChildren<GUIVisualElement>(true);

			for (int i=0; i!=children_elements.Length; i++)
			{
				children_elements[i].SaveStartColors();
			}
		}
	}

    private void setAlpha()
    {
        if (ActOnChildren)
        {
            for (int i = 0; i != children_elements.Length; i++)
            {
                if (children_elements[i] != null && children_elements[i] != this)
                {
                // This goes through each child's setter, so nested ActOnChildren elements pass the
                // value further down.
                children_elements[i].Alpha = _alpha;
                }
            }
        }
        else
        {
			Renderer r=null;

			Color c=Color.Lerp(orginal_transparent_material_color,orginal_material_color,_alpha);
			
			if(sprite_renderer!=null){
				sprite_renderer.color =c;
				r=sprite_renderer;
			}else if(text_mesh!=null){
				text_mesh.color=c;
				r=text_mesh.renderer;
			}else if (renderer)
            {
                renderer.material.color =c;
				r=renderer;
            }

			if(r!=null){
				// Below 0.01 the renderer is switched off, and any higher alpha switches it back
				// on if it was off.
				if(_alpha<0.01f){
					r.enabled=false;
				}else if(r.enabled==false){
					r.enabled=true;
				}
			}
        }

    }

}

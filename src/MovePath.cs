/*
 * Shows a troop route preview as a row of arrow objects. SetSource fixes the start point, heading
 * and owning base position; UpdatePath asks the NavMeshAgent for a path to the aim point, smooths
 * it through RNS with extra nodes along the heading, and walks the spline placing arrows about 2.5
 * units apart. HidePath turns every arrow off; GameGUI calls UpdatePath while aiming and HidePath
 * on release.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovePath : MonoBehaviour 
{
    public static MovePath singleton;
    
    Vector3 base_position;

    public GameObject ArrowPrefab;

    Vector3 Source;
    Vector3 Dir;
    Vector3 Destination;

    NavMeshAgent    nav_agent;
    NavMeshPath     path;


    RNS smooth_path;

    void Awake()
    {
        singleton = this;
    }
    
    void Start() 
    {
        nav_agent       = GetComponent<NavMeshAgent>();
        path            = new NavMeshPath();

        smooth_path     = GetComponent<RNS>();

        // A fixed pool of 50 arrows, parented here and hidden, is reused by every update instead
        // of creating objects per frame.
        Arrows = new GameObject[50];
        
        for (int i = 0; i != Arrows.Length; i++)
        {
            Arrows[i]               = (GameObject)Instantiate(ArrowPrefab, Vector3.zero, Quaternion.identity);


            Arrows[i].transform.parent = transform;

            Arrows[i].SetActive(false);
        }
	}

    public void SetSource(Vector3 p,Vector3 base_pos, Vector3 dir)
    {
        base_position   =   base_pos;
        Source          =   p;
        Dir             =   dir;
        // Disabling the agent around the move lets the transform jump straight to p; re-enabling
        // places the agent there for CalculatePath.
        nav_agent.enabled = false;
        transform.position = p;
        nav_agent.enabled = true;
    }

    List<Vector3> debug = new List<Vector3>();
    bool activated = false;

    public void UpdatePath(Vector3 p)
    {
        // Aim points within 5 units of the base count as no target: the preview is hidden once and
        // nothing is computed.
        if (Vector3.Distance(base_position, p) < 5f)
        {
            if (activated)
            {
                activated = false;
                HidePath();
            }
            return;
        }


        // onPathActivated fires only on the change into an active path, not on every update.
        if (!activated)
        {
            if (Game.onPathActivated != null)
            {
                Game.onPathActivated();
            }

            activated = true;
        }
        Destination     =   p;

        nav_agent.CalculatePath(Destination, path);
        
        
        if (path != null)
        {
            // Fewer than two corners gives no route, and the previous arrows stay as they were.
            if (path.corners.Length < 2)
            {
                return;
            }
            smooth_path.Clear();
            // Nodes at 0, 1 and 2 units along Dir make the spline leave the source on that
            // heading; corner 0 is skipped as it is the agent's position at Source.
            smooth_path.AddNode(Source);
            smooth_path.AddNode(Source + Dir * 1f);
            smooth_path.AddNode(Source + Dir * 2f);

            for (int i = 1; i != path.corners.Length; i++)
            {
                smooth_path.AddNode(path.corners[i]);
            }

            smooth_path.BuildSpline();

            // RNS maps time linearly onto length, so this step equals 2 units of path, e.g. 0.04
            // on a 50-unit path.
            float step = (1f / smooth_path.GetMaxLength());

            step *= 2.0f;

            Vector3 v1 = smooth_path.GetPosition(0.0f);
            v1.y = 0f;

            Vector3 last;
            // The first arrow sits 3 units behind the start, against Dir, on the ground; back_pos
            // then tracks the last placed arrow.
            Vector3 back_pos = v1 - Dir * 3f;

            v1 = back_pos;


            int last_good = 0;
            Arrows[last_good].transform.position = v1;

            last_good++;



            
            last = smooth_path.GetPosition(0);
            last.y = 0f;

            for (float t = 0f; t < 1.0f; )
            {
            
                last = smooth_path.GetPosition(t);
                last.y = 0f;

                // An arrow goes at the previous sample once that is over 2.5 units from the last
                // arrow, facing the current sample; an arrow already visible moves halfway to its
                // new spot, smoothing motion across frames.
                if (Vector3.Distance(back_pos, v1) > 2.5f)
                {
                    if (Arrows[last_good].activeInHierarchy)
                    {
                        Arrows[last_good].transform.position = Vector3.Lerp(Arrows[last_good].transform.position, v1, 0.5f);
                    }
                    else
                    {
                        Arrows[last_good].transform.position = v1;
                    }
					Arrows[last_good].transform.LookAt(last);
                    
                    Arrows[last_good].SetActive(true);
                    last_good++;

                    // When the source is within 2.5 units of the target, the walk stops after this
                    // arrow.
                    if (Vector3.Distance(Source, p)<2.5f)
                    {
                        break;
                    }
                    else
                    {

                        back_pos = v1;
                    }
                }


                v1 = last;

                t += step;
            }

            // Arrows past the last one placed are hidden, clearing leftovers from a longer earlier
            // path.
            for (int i = last_good; i < Arrows.Length; i++)
            {
                Arrows[i].SetActive(false);
            }
    
            
        }


    }

    GameObject[] Arrows;

    public void HidePath()
    {
        activated = false;

        for (int i = 0; i < Arrows.Length; i++)
        {
            Arrows[i].SetActive(false);
        }
    }
}

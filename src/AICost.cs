/*
 * Builds a cost record for every other Base in the scene, for the base on the same GameObject, and
 * groups those records by race so target picks can be made. Init runs once, from Start or from the
 * first UpdateCostLists, and fills costs. UpdateCostLists then sorts each record into the allied,
 * empty (race None) or enemy list and refreshes its distance and troop-difference values. The
 * three group lists hold the same cCost objects as costs, so a value updated through one list is
 * seen in all. getRandom picks among the nearest few records of a group.
 */
using UnityEngine;
using System.Collections.Generic;

public class AICost : MonoBehaviour {

    /// <summary>
    /// move_cost is the straight-line distance from this base to target. fight_cost is host troops
    /// minus target troops, so a positive value means the host outnumbers the target.
    /// </summary>
    [System.Serializable]
    public class cCost{
        public float move_cost;
        public float fight_cost;
        public Base target;
    }

    private bool initialized = false;

    [HideInInspector]
    public Base host;

    public List<cCost> costs = new List<cCost>();

    public List<cCost> enemies_costs = new List<cCost>();
    public List<cCost> allies_costs = new List<cCost>();
    public List<cCost> empty_costs = new List<cCost>();

    void Start () {
        Init();
    }

    /// <summary>
    /// The initialized flag makes the scene scan run once even though both Start and
    /// UpdateCostLists call this. Bases created after that scan never get a record.
    /// </summary>
    void Init(){

        if(!initialized){

            host = gameObject.GetComponent<Base>();

            Base[] bases = GameObject.FindObjectsOfType<Base>();
            for(int i = 0; i != bases.Length; i++){
                // The host is skipped, so costs ends up with one entry fewer than the number of
                // bases found.
                if(bases[i] != host){
                    cCost c = new cCost();
                    c.target = bases[i];
                    costs.Add(c);
                }
            }
            UpdateMoveCosts();
            initialized = true;
        }
    }

    public void UpdateCostLists(){

        Init();

        enemies_costs.Clear();
        allies_costs.Clear();
        empty_costs.Clear();

        for(int i = 0; i != costs.Count; i++){
            // Races are read again on every call because bases change owner. The race match is
            // tested first, so if the host itself is race None, neutral targets go to allies_costs
            // and not to empty_costs.
            if(costs[i].target._Race == host._Race)
                allies_costs.Add(costs[i]);
            else if(costs[i].target._Race == eRace.None)
                empty_costs.Add(costs[i]);
            else
                enemies_costs.Add(costs[i]);
        }
        UpdateMoveCosts();
        UpdateFightCosts();

        PrepareEmptyAttack();
        PrepareAttack();
        
    }

    void UpdateMoveCosts(){

        for(int i = 0; i != costs.Count; i++){
            costs[i].move_cost = Vector3.Distance(transform.position, costs[i].target.transform.position);
        }
    }

    void UpdateFightCosts(){
        for(int i = 0; i != costs.Count; i++){
            costs[i].fight_cost = host._Troops - costs[i].target._Troops;
        }
    }

    public bool isEmptyTargetAvailable(){

        if(empty_costs.Count > 0)
            return true;

        return false;
    }

    public bool isAttackTargetAvailable(){

        if(enemies_costs.Count > 0)
            return true;

        return false;
    }

    void PrepareAttack(){
        if(enemies_costs.Count == 0)
            return;

        
    }

    void PrepareEmptyAttack(){
        if(empty_costs.Count == 0)
            return;
        
    }

    public Base getRandomEmpty(int spreed){

        if(empty_costs.Count == 0)
            return null;

        return getRandom(empty_costs, spreed);
    }

    public Base getRandomEnemy(int spreed){

        if(enemies_costs.Count == 0)
            return null;

        return getRandom(enemies_costs, spreed);
    }

    public Base getRandomAlly(int spreed, bool nearest){

        if(allies_costs.Count == 0)
            return null;
        
        return null;
    }

    Base getRandom(List<cCost> bases, int spreed){

        if(bases.Count == 0)
            return null;

        // The list passed in is sorted in place by ascending move_cost, so the shared enemy or
        // empty list is left reordered.
        bases.Sort(delegate(cCost A, cCost B){

            float n=0;

            n = A.move_cost - B.move_cost;
            if(n < 0) return -1;
            if(n > 0) return 1;

            return 0;
        });

        // The integer Random.Range excludes its upper bound. With spreed 3 and 5 records it picks
        // index 0, 1 or 2, the three nearest. With spreed 0 it gets Range(0,0), which returns 0,
        // the nearest.
        int i = Random.Range(0, Mathf.Min(spreed,bases.Count));

        return bases[i].target;
    }
}

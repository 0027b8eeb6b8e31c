/*
 * Models a capturable base that holds a troop count and a level. While the game runs it grows or
 * drains troops, sends half of them out as a unit, and resolves arriving units as reinforcement or
 * attack. The level indexes a per-type UnitLevel table from Commons, which sets growth time, troop
 * cap and upgrade price. Changes to troops, level and race are pushed through the _Troops setter
 * and the onLevelChanged and onRaceChanged delegates to the banner, shield, building material,
 * Game and AI. Game events toggle m_play, and Update only grows troops while it is set.
 */
using UnityEngine;

public class Base : MonoBehaviour {


    int _level = 0;
    public int _StartLevel;
    public int _StartTroops;

    public eBaseType _Type;
    public eRace _Race;

    public GameObject _Shield;
    public Transform _ShieldPivot;

    public TextMesh _TroopsNoText;
    
    public Transform _Spawn;
    public Transform _Gate;

    public RankBanner _RankBanner;

    public GameObject _BuildingModel;

    bool m_selected = false;

    UnitLevel[] m_unit_levels;

    UnitLevel m_current_unit_level;

    float m_life_clock=0;

    bool m_play = false;

    GameObject selector;

    TroopsShield troops_shield;

    /// <summary>
    /// Each assignment updates the label, notifies Game and re-checks the shield blink. Writing the
    /// backing field _troops directly skips all three.
    /// </summary>
    public int _Troops{
        set{
            _troops = value;
            _TroopsNoText.text = _troops.ToString();
            Game.singleton.TroopsChanged();
            onTroopsChange();
        }
        get{
            return _troops;
        }
    }
    int _troops = 1;

    public int _Level{
        set{
            // The value is clamped to 0..5 before listeners hear it, whatever Commons MaxLevel
            // says.
            _level = Mathf.Clamp(value, 0, 5);
            if(onLevelChanged != null){
                onLevelChanged(_level);
            }
        }
        get{
            return _level;
        }
    }

    public System.Action<int> onLevelChanged;
    public System.Action<eRace> onRaceChanged;

    void Start () {
        troops_shield = _ShieldPivot.GetComponent<TroopsShield>();

        // The order matters here. The level is set before ChangeType so the table lookup uses the
        // start level. _Troops is set last because its setter calls onTroopsChange, which reads
        // the unit level that ChangeType picked.
        _Level = _StartLevel;
        ChangeType(_Type);
        ChangeRace(_Race);
        _Troops = _StartTroops;

        // A random start between -2 and 0 seconds staggers the first growth tick across bases.
        m_life_clock = Random.Range(-2f,0f);
    }

    /// <summary>
    /// OnEnable runs before Start, so these listeners are already attached when Start applies the
    /// initial level and race. _RankBanner and a TroopsShield on _ShieldPivot must exist.
    /// </summary>
    void OnEnable(){
        Game.onGameStart += onGameStart;
        Game.onGameWon += onGameEnd;
        Game.onGameOver += onGameEnd;
        Game.onGamePause += onGamePause;
        Game.onGameResume += onGameResume;

        onLevelChanged += _RankBanner.onLevelChanged;
        onRaceChanged += _RankBanner.onRaceChanged;
        onRaceChanged += EventRaceChanged;

        TroopsShield shield_scr = _ShieldPivot.GetComponent<TroopsShield>();
        onRaceChanged   += shield_scr.onRaceChanged;
        onLevelChanged  += shield_scr.onLevelChanged;
    }

    void OnDisable(){
        Game.onGameStart -= onGameStart;
        Game.onGameWon -= onGameEnd;
        Game.onGameOver -= onGameEnd;
        Game.onGamePause -= onGamePause;
        Game.onGameResume -= onGameResume;

        onLevelChanged -= _RankBanner.onLevelChanged;
        onRaceChanged -= _RankBanner.onRaceChanged;
        onRaceChanged -= EventRaceChanged;

        TroopsShield shield_scr = _ShieldPivot.GetComponent<TroopsShield>();
        onRaceChanged   -= shield_scr.onRaceChanged;
        onLevelChanged  -= shield_scr.onLevelChanged;
    }

    void onGameStart(){
        m_play = true;
    }

    void onGameEnd(){
        m_play = false;
    }

    void onGameResume(){
        m_play = true;
    }

    void onGamePause(){
        m_play = false;
    }

    void Update () {
        if(!m_play) return;
        
        HandleGrow();
    }

    void onTroopsChange(){
        if(isUpgradeReady()){
            troops_shield.EnableBlink();
        }else{
            troops_shield.DisableBlink();
        }
    }

    /// <summary>
    /// Only a player-owned base that is not already selected passes.
    /// </summary>
    public bool canUserSelect(){

        if(!Game.singleton.isPlayerRace(_Race))
            return false;

        if(m_selected) return false;
        
        return true;
    }

    public void Select(){
        selector = Commons._Singleton.GetSelectorMarker();
        selector.SetActive(true);
        selector.transform.position = transform.position;

        m_selected = true;

        // Gives MovePath the start of paths from this base: the gate position, the base centre and
        // the gate's facing.
        MovePath.singleton.SetSource(_Gate.transform.position, transform.position, _Gate.transform.forward);

        // UnSelect removes this handler, so each Select has to be matched by one UnSelect or the
        // upgrade handler is added twice.
        GameMenuSystem.singleton.onClickButton += OnGUIButton;

        if(Game.onBaseSelected != null){
            Game.onBaseSelected(this);
        }
    }

    public void UnSelect(){
        m_selected = false;

        GameMenuSystem.singleton.onClickButton -= OnGUIButton;
        // The marker is hidden through its own HideMe, which drives its Animator.
        // DontRequireReceiver avoids an error if no component handles the message.
        selector.SendMessage("HideMe", SendMessageOptions.DontRequireReceiver);

        if(Game.onBaseUnselected != null){
            Game.onBaseUnselected(this);
        }
    }

    void OnGUIButton(eButtonID id, GameObject sender){

        if(id == eButtonID.UpgradeButton)
        if(m_selected){
            Upgrade();
        }
    }

    public void Upgrade(){

        // An upgrade needs the level below MaxLevel and troops at least equal to the price.
        // isUpgradeReady asks for one troop more than the price, so the blink only shows when an
        // upgrade would leave at least one troop.
        if(_Level >= Commons._Singleton.MaxLevel) return;
        if(_Troops < m_current_unit_level.UpgradePrice) return;
        
        _Troops -= m_current_unit_level.UpgradePrice;

        // The effect is turned -90 degrees about X and removed after 3 seconds.
        GameObject go =   (GameObject)GameObject.Instantiate(Commons._Singleton._BaseUpgradeFx, transform.position, Quaternion.AngleAxis(-90f, Vector3.right));
        GameObject.Destroy(go,3f);

        ChangeLevel(_Level+1);

        Sfx.singleton.PlayUpgradeFight();

    }

    public void Target(){
        if(!Game.singleton.isPlayerRace(_Race)){
        }
    }


    void HandleGrow(){

        // Neutral bases neither grow nor drain.
        if(_Race == eRace.None) return;

        if(_Type == eBaseType.Factory){
            m_life_clock += Time.deltaTime;


            if(m_current_unit_level != null){

                // A tick fires every half GrowTime, so GrowTime 2 gives one step per second. The
                // count moves one toward MaxTroops: up when below the cap, down when a
                // reinforcement pushed it above.
                if(m_life_clock >= m_current_unit_level.GrowTime * 0.5f){
                    m_life_clock = 0;

                    if(_Troops < m_current_unit_level.MaxTroops) _Troops++;
                    if(_Troops > m_current_unit_level.MaxTroops) _Troops--;
                }

            }
            
        }

        if(_Type == eBaseType.Tower){
            m_life_clock += Time.deltaTime;

            // Towers never gain troops on their own. They only shed any surplus above MaxTroops.
            if(m_life_clock >= m_current_unit_level.GrowTime *0.5){
                m_life_clock = 0;
                if(_Troops > m_current_unit_level.MaxTroops) _Troops--;
            }
        }
    }

    public void SendTroops(Base destination_base){

        // At least 2 troops are needed so that one stays behind.
        if(_Troops < 2) return;

        Vector3 rand_dir = Random.onUnitSphere;
        rand_dir.y = 0;

        // Mathf.RoundToInt rounds .5 to the even number. With 5 troops it sends 2 and keeps 3;
        // with 3 troops it sends 2 and keeps 1.
        int send_troops = Mathf.RoundToInt(_Troops * 0.5f);



        // The unit prefab is chosen by the race's integer value. A random horizontal offset of up
        // to one unit from the gate spreads the spawns.
        GameObject u = (GameObject)GameObject.Instantiate(Commons._Singleton.UnitPrefabs[(int)this._Race], _Gate.position + rand_dir, _Gate.rotation);
        NavMeshAgent agent = u.GetComponent<NavMeshAgent>();
        Unit unit          = u.GetComponent<Unit>();

        // Troops are deducted below even if the prefab has no NavMeshAgent. In that case the
        // spawned unit gets no count, target or race.
        if(agent){
            agent.velocity = _Gate.forward*10f;
            if(destination_base){
                agent.destination = destination_base._Gate.position;                
            }

            unit.TroopsNo = send_troops;
            unit.Target = destination_base;
            unit.SetRace(_Race);

            Sfx.singleton.PlayAttack();

        }

        _Troops -= send_troops;
    }

    //Receive troops from another unit

    public void DeployTroops(Unit unit){

        // A unit of the same race reinforces the base and can push it above MaxTroops, which
        // HandleGrow then drains.
        if(unit._Race == _Race){
            _Troops += unit.TroopsNo;
        }else{

            //damage troops
            GameObject go =  (GameObject)GameObject.Instantiate(Commons._Singleton._FightFx);
            go.transform.position = transform.position;
            GameObject.Destroy(go, 3f);

            // Incoming troops are divided by the defence ratio for this type and level, and the
            // result is floored.
            int my_damages = Mathf.FloorToInt(unit.TroopsNo / Commons._Singleton.GetDefenseRatio(_Type,_Level));
            // The field takes the damage first: a recount must not see the old race below zero.
            _troops -= my_damages;
            if(_troops >= 0) _Troops = _troops;

            // If exactly zero troops remain, the base becomes neutral and drops one level. If the
            // count goes below zero, the attacker takes it with the surplus as its garrison. For
            // example, 4 defenders hit for 6 gives -2, so the base turns to the attacker's race
            // with 2 troops.
            if(_Troops == 0){
                ChangeRace(eRace.None);
                DecraseLevel();
            }

            if(_Troops < 0){
                _Troops = -_Troops;
                ChangeRace(unit._Race);
                DecraseLevel();
            }

            Sfx.singleton.PlayMeleeCombat();
        }
    }

    /// <summary>
    /// The base's own listeners run first, then the AI, and then Game recounts troops.
    /// </summary>
    void ChangeRace(eRace new_race){
        _Race = new_race;

        if(onRaceChanged != null){
            onRaceChanged(_Race);
        }

        if(AI.onBaseRaceChanged != null)
            AI.onBaseRaceChanged(this);

        Game.singleton.UpdateTroopsNo();
    }

    public void EventRaceChanged(eRace race){
         // The material comes from the current _Type and _Race fields, not from the race argument.
         _BuildingModel.renderer.material = Commons._Singleton.GetBuildingMaterial(_Type, _Race);
    }

    void ChangeType(eBaseType new_type){

        // Only Factory, Tower and Lab map to a level table.
        m_unit_levels   = null;
        m_current_unit_level = null;

        if(new_type == eBaseType.Factory){
            m_unit_levels = Commons._Singleton.FactoryLevels;
        }

        if(new_type == eBaseType.Tower){
          m_unit_levels = Commons._Singleton.TowerLevels;
        }

        if(new_type == eBaseType.Lab){
            m_unit_levels = Commons._Singleton.LabLevels;
        }

        // The clamp makes a level past the table's end use its last entry.
        m_current_unit_level = m_unit_levels[Mathf.Clamp(_Level, 0, m_unit_levels.Length - 1)];

        ChangeLevel(_Level);

    }

    /// <summary>
    /// Called when a base is emptied or captured. The level never goes below 0.
    /// </summary>
    public void DecraseLevel(){
        if(_Level > 0){
            _Level--;
            
            if(m_unit_levels != null)
                m_current_unit_level = m_unit_levels[Mathf.Clamp(_Level, 0, m_unit_levels.Length - 1)];

        }
    }

    void ChangeLevel(int new_level){

        // Does nothing until ChangeType has set a current unit level.
        if(m_current_unit_level == null)
            return;

        _Level = new_level;

        if(m_unit_levels != null){
            m_current_unit_level = m_unit_levels[Mathf.Clamp(_Level, 0, m_unit_levels.Length - 1)];
        }
    }

    /// <summary>
    /// max_level lets a caller cap readiness below Commons MaxLevel. The default is 10.
    /// </summary>
    public bool isUpgradeReady(int max_level=10){

        if(_Troops >= m_current_unit_level.UpgradePrice+1){
            
            if(_Level < Commons._Singleton.MaxLevel && _Level < max_level){
                return true;
            }else{
                return false;
            }

        }
        return false;
    }

    public UnitLevel GetUpgradeLevel(){
        return m_current_unit_level;
    }


	/* Editor */

	[ContextMenu("Update Race")]
    void EditorUpdateRace(){

    	// Runs from the component's context menu. It finds the shield among the children rather
    	// than through _ShieldPivot.
    	TroopsShield shield_scr = this.gameObject.GetComponentInChildren<TroopsShield>();

    	shield_scr.onRaceChanged(_Race);

        _BuildingModel.renderer.material = Commons._Singleton.GetBuildingMaterial(_Type, _Race);
    }
}

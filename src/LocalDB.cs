/*
 * Keeps the player's saved data in PlayerPrefs behind static members: counters, settings and
 * flags, lazily parsed JSON lists for achievements and per-car upgrade bitmasks, and a score table
 * capped at 20. Init fills the cached fields, so their getters return saved values only after it
 * has run. It also sorts and rewrites the achievement list and starts a connection check whose
 * callback either refetches the score table or loads the saved copy. Setters write PlayerPrefs
 * directly, and save() flushes them. AnimationUV, a component that scrolls a material's texture
 * offset every frame, sits here too.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using IceEngine.Utils;



/// <summary>
/// Plain name, score and time record; the RankObj overload of _compareTo orders it by score,
/// highest first.
/// </summary>
[Serializable]
public class RankObj
{
	public string name {
		get;
		set;
	}
	
	public int score {
		get;
		set;
	}
	
	public string time {
		get;
		set;
	}
}

/// <summary>
/// One achievement entry read from and written to JSON. Status drives ordering: status 1 sorts
/// first and is what hasNewAchievements counts, and saveAchievement only ever raises it.
/// </summary>
[Serializable]
public class AchievementStatusObj
{
    public string name
    {
        get;
        set;
    }
	
	public int status {
		get;
		set;
	}
	
	public int index {
		get;
		set;
	}
	
	public int gold {
		get;
		set;
	}
	
	public string introduction {
		get;
		set;
	}
}


/// <summary>
/// Static-only store; the private constructor stops anyone making instances.
/// </summary>
public sealed class LocalDB 
{
	#region Constants
	
	/// <summary>
	/// PlayerPrefs keys; changing any string leaves data already saved under the old key unread.
	/// </summary>
	private const string SOUND_OFF = "com.selvivan.DeathMoto3D.soundOff";
    private const string RANK_LIST = "com.selvivan.DeathMoto3D.ranklist";
	private const string SELECT_CAR = "com.selvivan.DeathMoto3D.selectCar";
    private const string UNLOCK_CAR = "com.selvivan.DeathMoto3D.unlockCar";
	private const string REINFORCED_COIN_LIST = "com.selvivan.DeathMoto3D.reinforcedCoinList";
	private const string REINFORCED_SCORE_LIST = "com.selvivan.DeathMoto3D.reinforcedScoreList";
	private const string REINFORCED_NITROGEN_LIST = "com.selvivan.DeathMoto3D.reinforcedNitrogen";
	
	private const string GOLD = "com.selvivan.DeathMoto3D.gold";
	private const string GOLD_NO_CONSUME = "com.selvivan.DeathMoto3D.goldNoConsume";
	private const string RUN_DISTANCE = "com.selvivan.DeathMoto3D.runDistance";
	private const string RUN_TIME = "com.selvivan.DeathMoto3D.runTime";
	private const string DESTROY_MOTO_NUM = "com.selvivan.DeathMoto3D.destroyMotoNum";
	private const string DESTROY_POLICECAR_NUM = "com.selvivan.DeathMoto3D.destoryPoliceCarNum";
	
	private const string GRAVITY_SENSOR = "com.selvivan.DeathMoto3D.gravitySensor";
	private const string IS_GRAVITY_SENSOR = "com.selvivan.DeathMoto3D.isGravitySensor";

	private const string MUSIC_VOLUME = "com.selvivan.DeathMoto3D.musicVolume";
	private const string SOUND_VOLUME = "com.selvivan.DeathMoto3D.soundVolume";

	private const string IS_BUTTON_CONTROL = "com.selvivan.DeathMoto3D.buttonControl";
	
	
	private const string ACHIEVEMENT_STATUS = "com.selvivan.DeathMoto3D.achievementStatus";
	private const string HAS_CLICKED_ACHIEVEMENTDLG = "com.selvivan.DeathMoto3D.hasClickedAchievementDlg";
	private const string HAS_GOT_ACHIEVEMENT = "com.selvivan.DeathMoto3D.hasGotAchievement";
	private const string HAS_ATTACKING_MOTO = "com.selvivan.DeathMoto3D.hasAttackingMoto";
	private const string HAS_BUYING_MOTO = "com.selvivan.DeathMoto3D.hasBuyingMoto";
	private const string HAS_UPGRADE_MOTO = "com.selvivan.DeathMoto3D.hasUpgradeMoto";

    private const string LAST_GAME_DAY = "com.selvivan.DeathMoto3D.lastGameDay";
    private const string START_GAME_SECOND = "com.selvivan.DeathMoto3D.startGameSecond";

    private const string REWARD_STATE = "com.selvivan.DeathMoto3D.rewardState";
    private const string REWARD_LEVEL = "com.selvivan.DeathMoto3D.rewardLevel";
    private const string REWARD_COUNT = "com.selvivan.DeathMoto3D.rewardCount";
	
	#endregion

    #region Variables
    /// <summary>
    /// Cached score table; null means not loaded yet, and the rankList getter fills it from
    /// PlayerPrefs on first use.
    /// </summary>
    private static List<TaltetixRankItem> _rankList;
	/// <summary>
	/// Stays -1 until Init reads the saved selection.
	/// </summary>
	private static int _selectCar = -1;
	/// <summary>
	/// Per-car upgrade bitmasks indexed by car number, each loaded lazily by its property and
	/// padded with zeros when a higher car index is used.
	/// </summary>
	private static List<int> _reinforcedCoinList;
	private static List<int> _reinforcedScoreList;
	private static List<int> _reinforcedNitrogenList;
	
	/// <summary>
	/// Achievement list, re-sorted with _compareTo by Init and by every saveAchievement change.
	/// </summary>
	private static List<AchievementStatusObj> _achievementsStatusList;
	#endregion

	private LocalDB() {}

	/// <summary>
	/// Set before any work starts, so a second Init returns at once even if the first did not
	/// finish.
	/// </summary>
	private static bool _hasInit;
	public static void Init()
	{
		if(_hasInit) return;
		_hasInit = true;

        // The callback can run after Init returns. When connected it refetches the table;
        // otherwise the self-assignment just forces the rankList getter to load the saved copy.
        NetUtil.checkConnection(delegate (bool c)
        {
                if (c)
                {
                    UpdateRankList();
                }
                else {
                    _rankList = rankList;
                }          
        }, 3);

        // Flags are stored as 1 or 0 and read back as true only for exactly 1. Gravity sensing
        // defaults to on with sensitivity 0.5; every other flag or counter defaults to false or 0.
        _isGravitySensor = PlayerPrefs.GetInt(IS_GRAVITY_SENSOR,1) == 1?true:false;
        _gravitySensor =  PlayerPrefs.GetFloat(GRAVITY_SENSOR,0.5f);
        _hasClickedAchievementDlg = PlayerPrefs.GetInt(HAS_CLICKED_ACHIEVEMENTDLG,0) == 1?true:false;
        _hasGotAchievement = PlayerPrefs.GetInt(HAS_GOT_ACHIEVEMENT,0) == 1?true:false;
        _hasAttackingMoto = PlayerPrefs.GetInt(HAS_ATTACKING_MOTO,0) == 1?true:false;
        _hasBuyingMoto = PlayerPrefs.GetInt(HAS_BUYING_MOTO,0) == 1?true:false;
        _hasUpgradeMoto = PlayerPrefs.GetInt(HAS_UPGRADE_MOTO,0) == 1?true:false;
        _runTime = PlayerPrefs.GetFloat(RUN_TIME,0);
        _destroyMotoNum = PlayerPrefs.GetInt(DESTROY_MOTO_NUM,0);
        _destroyPoliceCarNum = PlayerPrefs.GetInt(DESTROY_POLICECAR_NUM,0);
        _runDistance = PlayerPrefs.GetFloat(RUN_DISTANCE,0);
        _goldNoConsume = PlayerPrefs.GetInt(GOLD_NO_CONSUME,0);
        _gold =  PlayerPrefs.GetInt(GOLD,0);

		// Loading through the getter (saved JSON, else the bundled asset), then sorting and
		// writing back, makes the stored order match _compareTo from the start.
		_achievementsStatusList = achievementsStatusList;
        _achievementsStatusList.Sort(_compareTo);
		PlayerPrefs.SetString( ACHIEVEMENT_STATUS, JsonMapper.ToJson(achievementsStatusList));

        // Flushes to disk, including the achievement JSON just written.
        save();

		_selectCar = PlayerPrefs.GetInt(SELECT_CAR,0);
		// The saved car is kept only if its bit is set in the unlockCar mask. For example, car 2
		// with mask 0b011 gives (1<<2) & 3 = 0, so the selection becomes car 0. This writes the
		// field directly, so the fallback is not stored.
		_selectCar = (( 1 << _selectCar) & unlockCar) != 0 ? _selectCar : 0;
	}
	
	
	/// <summary>
	/// Resources path of the default achievement JSON, used when nothing is saved yet.
	/// </summary>
	public static string FileName = "Text/achievement";
	private static TextAsset asset;
	/// <summary>
	/// Rebuilds _achievementsStatusList from a Resources text asset holding a JSON array of
	/// objects. It logs errors for a missing asset or an empty result, and it writes nothing to
	/// PlayerPrefs; callers such as Init do that.
	/// </summary>
	private static void CreateAchievementStatusFromTxt(string fileName){
		asset = Resources.Load(FileName) as TextAsset;
		
		if(asset == null )
		{
			Debug.LogError("can't find achievements text");
		}
		
		_achievementsStatusList = new List<AchievementStatusObj>();
		if(asset.text != null && asset.text != string.Empty)
		{
			// Each field is cast directly from JsonData, so every entry must carry name, status,
			// index, gold and introduction with matching types.
			List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(asset.text);
			foreach (JsonData jsonData in lists)
			{
				AchievementStatusObj obj = new AchievementStatusObj();
				obj.name = (string)jsonData["name"];
				obj.status = (int)jsonData["status"];
				obj.index = (int)jsonData["index"];
				obj.gold = (int)jsonData["gold"];
				obj.introduction = (string)jsonData["introduction"];
				_achievementsStatusList.Add(obj);
			}
		}
		
		if(_achievementsStatusList.Count == 0)
		{
			Debug.LogError("can't generate achievements status list");
		}
	}
	
	/// <summary>
	/// On first call this parses the saved JSON or, when nothing is saved, falls back to the
	/// bundled asset. Later calls return the same cached list, so any change a caller makes is
	/// shared and is kept once a saveAchievement writes it.
	/// </summary>
	public static List<AchievementStatusObj> achievementsStatusList {
		get {
			if(_achievementsStatusList == null)
			{
			    string jsonString  = PlayerPrefs.GetString(ACHIEVEMENT_STATUS,null);

				_achievementsStatusList = new List<AchievementStatusObj>();
				if(jsonString != null && jsonString != string.Empty)
				{
					List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(jsonString);
					foreach (JsonData jsonData in lists)
					{
						AchievementStatusObj obj = new AchievementStatusObj();
						obj.name = (string)jsonData["name"];
						obj.status = (int)jsonData["status"];
						obj.index = (int)jsonData["index"];
						obj.gold = (int)jsonData["gold"];
						obj.introduction = (string)jsonData["introduction"];
						_achievementsStatusList.Add(obj);
					}
				}
				else
				{
					CreateAchievementStatusFromTxt(FileName);

				}
			}
			
			return _achievementsStatusList;
		}
	}

    /// <summary>
    /// 清除本地存储
    /// </summary>
    public static void Clear()
    {
        PlayerPrefs.DeleteAll();
    }
	
	/// <summary>
	/// Counts entries with status 1, loading the list first when needed.
	/// </summary>
	public static int hasNewAchievements {
		get {

            int ret = 0;
            // Same load order as the achievementsStatusList getter, and the result is cached for
            // both.
            if (_achievementsStatusList == null)
            {
                string jsonString = PlayerPrefs.GetString(ACHIEVEMENT_STATUS, null);

                if (jsonString == null || jsonString == string.Empty)
                {
                    CreateAchievementStatusFromTxt(FileName);
                }
                else {
                    _achievementsStatusList = new List<AchievementStatusObj>();
                    List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(jsonString);
                    foreach (JsonData jsonData in lists)
                    {
                        AchievementStatusObj obj = new AchievementStatusObj();
                        obj.name = (string)jsonData["name"];
                        obj.status = (int)jsonData["status"];
                        obj.index = (int)jsonData["index"];
                        obj.gold = (int)jsonData["gold"];
                        obj.introduction = (string)jsonData["introduction"];
                        _achievementsStatusList.Add(obj);
                    }
                }                
            }
            {
                // For example, statuses 1, 1, 2, 0 give a count of 2.
                foreach( AchievementStatusObj obj in _achievementsStatusList)
                {
                    if (obj.status == 1)
                    {
                        ret++;
                    }
                }
            }
			return ret;
		}
	}
	
	/// <summary>
	/// Returns the status of the last entry with this name; Equals compares names case-sensitively.
	/// </summary>
	public static int getAchievementStatus(string pname)
	{
		int statusIndex = achievementsStatusList.FindLastIndex(delegate (AchievementStatusObj p) 
		                           { return p.name.Equals(pname); }); 
		if(statusIndex == -1 )
		{
		    Debug.LogError("can't find the achievement item");
		}
		
		return achievementsStatusList[statusIndex].status;
	}
	
	/// <summary>
	/// Same lookup, keyed by the index field rather than list position; after sorting the two
	/// differ.
	/// </summary>
	public static int getAchievementStatus(int index)
	{
		int statusIndex = achievementsStatusList.FindLastIndex(delegate (AchievementStatusObj p) 
		                                                         { return p.index.Equals(index); }); 
		if(statusIndex == -1 )
		{
			Debug.LogError("can't find the achievement item");
		}
		
		return achievementsStatusList[statusIndex].status;
	}
	
	/// <summary>
	/// Status only moves upward: an equal or lower value returns without writing, so stored 2 with
	/// new 1 is ignored and stored 0 with new 1 is saved. A change re-sorts the list, which shifts
	/// list positions, and rewrites the whole JSON.
	/// </summary>
	public static void saveAchievement( string pname, int status)
	{
		int statusIndex = achievementsStatusList.FindLastIndex(delegate (AchievementStatusObj p) 
		                           { return p.name.Equals(pname); }); 
		
		if(achievementsStatusList[statusIndex].status == status || achievementsStatusList[statusIndex].status > status) return;
		achievementsStatusList[statusIndex].status = status;
		achievementsStatusList.Sort(_compareTo);
        PlayerPrefs.SetString(ACHIEVEMENT_STATUS, JsonMapper.ToJson(achievementsStatusList));		
	}

    /// <summary>
    /// Same rules as the name overload, matching on the index field.
    /// </summary>
    public static void saveAchievement(int indexDB, int status)
    {

        int statusIndex = achievementsStatusList.FindLastIndex(delegate (AchievementStatusObj p)
                                   { return p.index.Equals(indexDB); });

        if (achievementsStatusList[statusIndex].status == status || achievementsStatusList[statusIndex].status > status) return;
        achievementsStatusList[statusIndex].status = status;
        achievementsStatusList.Sort(_compareTo);
        PlayerPrefs.SetString(ACHIEVEMENT_STATUS, JsonMapper.ToJson(achievementsStatusList));
    }

    /// <summary>
    /// 修改更新排行榜。 联网换成服务器
    /// </summary>
    private static void UpdateRankList(Action onResult = null)
    {
        // Only the success callback touches the cache. It replaces the whole table with the
        // returned list, runs onResult, then sorts, trims and saves it.
        TaltetixRank.GetRank("Scores", 0, 20, -1,
            delegate(List<TaltetixRankItem> re2)
            {
                _rankList = re2;
                if (onResult != null)
                {
                    onResult();
                }

                SaveRankList();
            }, null);
    }

    /// <summary>
    /// Adds the score to the local table at once and uploads it. After a successful upload the
    /// table is refetched. That refetch replaces the local list, so this entry stays only if the
    /// returned list contains it.
    /// </summary>
    public static void addScore(string pname ,int score)
    {
        TaltetixRankItem item = new TaltetixRankItem();
        item.data = pname;
        item.countryCode = TaltetixAd.Instance.GetCountryCode();
        item.uid = TaltetixAd.Instance.GetUniqueIdentifier();
        item.score = score;

        //do upload
        TaltetixRank.Upload("Scores", item, -1, 
            delegate(string c)
            {
                UpdateRankList(delegate()
                {
                    SaveRankList();
                });
            }, null);

        // The getter loads the saved table first if nothing is cached, so the new item joins the
        // existing entries.
        rankList.Add(item);
        SaveRankList();
    }
	
	/// <summary>
	/// Lazily loads the saved table, a JSON array of objects with uid, data, countryCode and score,
	/// as written by SaveRankList.
	/// </summary>
	public static List<TaltetixRankItem> rankList {
		get {
		    if( _rankList == null)
            {
				_rankList = new List<TaltetixRankItem>();

				string csvString = PlayerPrefs.GetString(RANK_LIST,null);
			    if(csvString != null && csvString != string.Empty)
			    {    
					List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(csvString);
					for(int length = lists.Count,i= 0; i < length; i++)
					{
						JsonData jsonData = lists[i];
						TaltetixRankItem obj = new TaltetixRankItem();
                        obj.uid = (string)jsonData["uid"];
                        obj.data = (string)jsonData["data"];
                        obj.countryCode = (string)jsonData["countryCode"];
						// The cast needs the stored score to read back as a double; the string
						// round trip then turns it into the float score field.
						obj.score = float.Parse(((double)jsonData["score"]).ToString());
						_rankList.Add(obj);
					}
			    }
            }


		    return _rankList;
		}
		
	}
	
	/// <summary>
	/// Highest score first: 300 against 150 returns -1, so 300 comes first. Equal scores return 0,
	/// and List.Sort is not stable, so tied entries can swap places.
	/// </summary>
	private static int _compareTo(TaltetixRankItem obj1, TaltetixRankItem obj2){
		return obj1.score > obj2.score ? -1: ( obj1.score == obj2.score ? 0 : 1); 
	}

	private static int _compareTo(RankObj obj1, RankObj obj2){
		return obj1.score > obj2.score ? -1: ( obj1.score == obj2.score ? 0 : 1); 
	}

	/// <summary>
	/// Status 1 entries come before all others, and each group runs by ascending index. For
	/// example, (status 0, index 1), (status 1, index 5) and (status 2, index 3) sort to indexes 5,
	/// 1, 3.
	/// </summary>
	private static int _compareTo(AchievementStatusObj obj1, AchievementStatusObj obj2){
		if(obj1.status == 1 && obj2.status == 1)
		{
			if(obj1.index < obj2.index) return -1;
			if(obj1.index > obj2.index) return 1;
			return 0;
		}

		if(obj1.status == 1) return -1;
		if(obj2.status == 1) return 1;

		if(obj1.index < obj2.index) return -1;
		if(obj1.index > obj2.index) return 1;
		return 0;
	}

    /// <summary>
    /// Sorts the table, keeps the best 20 and writes it as JSON. For example, 23 entries give
    /// removeCount 3, and RemoveRange(20, 3) drops positions 20 to 22. RANK_LIST is written only
    /// here, so the stored table holds at most 20 entries.
    /// </summary>
    private static void SaveRankList(){

        rankList.Sort(_compareTo);
        int removeCount = rankList.Count - 20;
        if (removeCount > 0)
        {
            rankList.RemoveRange(20, removeCount);
        }

        string returnCsv = JsonMapper.ToJson(rankList);
        PlayerPrefs.SetString(RANK_LIST, returnCsv);
    }


	
	/// <summary>
	/// Coin upgrade bitmasks, one int per car, parsed from a JSON int array. Padding done by the
	/// get methods below stays in memory until an add method saves the list.
	/// </summary>
	public static List<int> reinforcedCoinList{
		get {
			if(_reinforcedCoinList == null)
			{
				string csvString = PlayerPrefs.GetString(REINFORCED_COIN_LIST,null);
				
				_reinforcedCoinList = new List<int>();

				if(csvString != null && csvString != string.Empty)
				{ 
					List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(csvString);
					foreach (JsonData jsonData in lists)
					{
						_reinforcedCoinList.Add( (int)jsonData);
					}
				}
      		}

      		return _reinforcedCoinList;
    	}
	}

	/// <summary>
	/// Same as reinforcedCoinList, for the score upgrade.
	/// </summary>
	public static List<int> reinforcedScoreList{
		get {
			if(_reinforcedScoreList == null)
			{
				string csvString = PlayerPrefs.GetString(REINFORCED_SCORE_LIST,null);
				
				_reinforcedScoreList = new List<int>();
				
				if(csvString != null && csvString != string.Empty)
				{ 
					List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(csvString);
					foreach (JsonData jsonData in lists)
					{
						_reinforcedScoreList.Add( (int)jsonData);
					}
				}
			}
			
			return _reinforcedScoreList;
		}
	}
	
	/// <summary>
	/// Same as reinforcedCoinList, for the nitrogen upgrade.
	/// </summary>
	public static List<int> reinforcedNitrogenList{
		get {
			if(_reinforcedNitrogenList == null)
			{
				string csvString = PlayerPrefs.GetString(REINFORCED_NITROGEN_LIST,null);
				
				_reinforcedNitrogenList = new List<int>();

				if(csvString != null && csvString != string.Empty)
				{ 
					List<JsonData> lists = JsonMapper.ToObject<List<JsonData>>(csvString);
					foreach (JsonData jsonData in lists)
					{
						_reinforcedNitrogenList.Add( (int)jsonData);
					}
				}
			}
			
			return _reinforcedNitrogenList;
		}
	}

    /// <summary>
    /// 静音
    /// </summary>
	public static bool soundOff
    {
		get {
			// Uncached and read straight from PlayerPrefs, so it works before Init; any positive
			// stored int counts as muted.
			return PlayerPrefs.GetInt(SOUND_OFF, 0) > 0;
		}

        set {
			PlayerPrefs.SetInt(SOUND_OFF, value ? 1 : 0);
		}
	}

    #region Res and car & reward

    /// <summary>
    /// This setter does not check unlockCar; Init falls back to car 0 on the next launch if the
    /// saved index is locked.
    /// </summary>
    public static int selectCar
    {
        get {
			return _selectCar;
		}
        set 
        {
			_selectCar = value;         
			PlayerPrefs.SetInt(SELECT_CAR, value);
		}
    }
    
    /// <summary>
    /// Bitmask of unlocked cars, bit n for car n; the default 1 leaves car 0 open. The byte cast
    /// keeps only the low 8 bits, so a stored 0x1FF reads as 0xFF.
    /// </summary>
    public static byte unlockCar 
    { 
        get
        {
            return (byte)PlayerPrefs.GetInt(UNLOCK_CAR, 1);
        }
        set
        {
			PlayerPrefs.SetInt(UNLOCK_CAR, value);
		}
    }
	
	/// <summary>
	/// The fields here are filled by Init, so a getter read before Init returns 0 instead of the
	/// saved value. Each setter updates the field and PlayerPrefs together.
	/// </summary>
	private static int _gold;
	public static int gold{
		get { return _gold;}
        set 
        {
			_gold = value;
			PlayerPrefs.SetInt(GOLD, value);
		}
	}
	private static int _goldNoConsume;
	public static int goldNoConsume{
		get { return _goldNoConsume;}
        set 
        {
			_goldNoConsume = value ;
			PlayerPrefs.SetInt(GOLD_NO_CONSUME, value);
		}
	}
	private static float _runDistance;
	public static float runDistance{
		get { return _runDistance;}
        set {
			_runDistance = value ;
			PlayerPrefs.SetFloat(RUN_DISTANCE, value);
		}
	}
	private static float _runTime;
	public static float runTime{
		get { return _runTime;}
        set {
			_runTime = value;
			PlayerPrefs.SetFloat(RUN_TIME, value);
		}
	}
	private static int _destroyMotoNum;
	public static int destroyMotoNum{
		get { return _destroyMotoNum;}
        set {
			_destroyMotoNum = value ;
			PlayerPrefs.SetInt(DESTROY_MOTO_NUM, value);
		}
	}
	private static int _destroyPoliceCarNum;
	public static int destroyPoliceCarNum{
		get { return _destroyPoliceCarNum;}
        set {
			_destroyPoliceCarNum = value ;
			PlayerPrefs.SetInt(DESTROY_POLICECAR_NUM,value);
		}
	}
    #endregion


    #region Setting
	/// <summary>
	/// Sensitivity, 0.5 by default from Init; no range is enforced here.
	/// </summary>
	private static float _gravitySensor;
    public static float gravitySensor
    {
        get { return _gravitySensor; }
        set
        {
			_gravitySensor = value;
			PlayerPrefs.SetFloat(GRAVITY_SENSOR, value);
		}
    }
	
	/// <summary>
	/// Each flag below keeps its cached field and its stored 1 or 0 in step.
	/// </summary>
	private static bool _isGravitySensor;
	public static bool isGravitySensor{
		get {
			return _isGravitySensor;
		}
        
        set {
            if (value)
            {
				_isGravitySensor = true;
                PlayerPrefs.SetInt(IS_GRAVITY_SENSOR, 1);
            }else{
				_isGravitySensor = false;
				PlayerPrefs.SetInt(IS_GRAVITY_SENSOR, 0);
			}
		}
	}
	
	private static bool _hasClickedAchievementDlg;
	public static bool hasClickedAchievementDlg{
		get {
			return _hasClickedAchievementDlg;
		}
        set {
            if (value)
            {
				_hasClickedAchievementDlg = true;
				PlayerPrefs.SetInt(HAS_CLICKED_ACHIEVEMENTDLG, 1);
            }else{
				_hasClickedAchievementDlg = false;
				PlayerPrefs.SetInt(HAS_CLICKED_ACHIEVEMENTDLG, 0);
			}
		}
	}
	
	private static bool _hasGotAchievement;
	public static bool hasGotAchievement{
		get {
			return _hasGotAchievement;
		}
        set {
            if (value)
            {
				_hasGotAchievement = true;
				PlayerPrefs.SetInt(HAS_GOT_ACHIEVEMENT, 1);
            }else{
				_hasGotAchievement = false;
				PlayerPrefs.SetInt(HAS_GOT_ACHIEVEMENT, 0);
			}
		}
	}
	
	private static bool _hasAttackingMoto;
	public static bool hasAttackingMoto{
		get {
			return _hasAttackingMoto;
		}
        set {
            if (value)
            {
				_hasAttackingMoto = true;
				PlayerPrefs.SetInt(HAS_ATTACKING_MOTO, 1);
            }else{
				_hasAttackingMoto = false;
				PlayerPrefs.SetInt(HAS_ATTACKING_MOTO, 0);
			}
		}
	}
	
	private static bool _hasUpgradeMoto;
	public static bool hasUpgradeMoto{
		get {
			return _hasUpgradeMoto;
		}
        set {
            if (value)
            {
				_hasUpgradeMoto = true;
				PlayerPrefs.SetInt(HAS_UPGRADE_MOTO, 1);
            }else{
				_hasUpgradeMoto = false;
				PlayerPrefs.SetInt(HAS_UPGRADE_MOTO, 0);
			}
		}
	}
	
	private static bool _hasBuyingMoto;
	public static bool hasBuyingMoto{
		get {
			return _hasBuyingMoto;
		}
        set {
            if (value)
            {
				_hasBuyingMoto = true;
				PlayerPrefs.SetInt(HAS_BUYING_MOTO, 1);
            }else{
				_hasBuyingMoto = false;
				PlayerPrefs.SetInt(HAS_BUYING_MOTO, 0);
			}
		}
	}

	/// <summary>
	/// Uncached like soundOff; 0.5 when never set.
	/// </summary>
	public static float soundVolume
    {
		get {
			return PlayerPrefs.GetFloat(SOUND_VOLUME, 0.5f);
		}
		
		set {
			PlayerPrefs.SetFloat(SOUND_VOLUME, value);
		}
	}

	/// <summary>
	/// Same as soundVolume, for music.
	/// </summary>
	public static float musicVolume
    {
		get {
			return PlayerPrefs.GetFloat(MUSIC_VOLUME, 0.5f);
		}
		
		set {
			PlayerPrefs.SetFloat(MUSIC_VOLUME, value);
		}
	}
	#endregion
	
	
	/// <summary>
	/// Pads the list with zeros up to selectedCar, then sets bit selectedRank. For example, car 3
	/// on a 1-entry list adds three zeros, and rank 2 ORs in 4. Through the byte cast, rank 8 or
	/// higher adds nothing, because (byte)(1&lt;&lt;8) is 0.
	/// </summary>
	public static void addReinforcedCoin(int selectedCar, int selectedRank)
	{
		int reinforcedCoinListCount =  reinforcedCoinList.Count;
		if(reinforcedCoinListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedCoinListCount + 1; i++)
			{
				reinforcedCoinList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedCoinList[selectedCar];
		
		hasReinforced |=  (byte)(1 << selectedRank);
		reinforcedCoinList[selectedCar] = hasReinforced;
		
		PlayerPrefs.SetString(REINFORCED_COIN_LIST,JsonMapper.ToJson(reinforcedCoinList));
	}
	
	/// <summary>
	/// Adds the next rank bit: 0 becomes 1, otherwise the mask is ORed with itself shifted left.
	/// For a run of bits from bit 0 this adds one more bit, so 0b011 becomes 0b111.
	/// </summary>
	public static void addReinforcedCoin(int selectedCar)
	{
		int reinforcedCoinListCount =  reinforcedCoinList.Count;
		if(reinforcedCoinListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedCoinListCount + 1; i++)
			{
				reinforcedCoinList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedCoinList[selectedCar];
		
        if(hasReinforced ==0)
        {
            hasReinforced = 1;
        }
        else{
            hasReinforced |= (hasReinforced << 1);
        }
		
		reinforcedCoinList[selectedCar] = hasReinforced;
		
		PlayerPrefs.SetString(REINFORCED_COIN_LIST,JsonMapper.ToJson(reinforcedCoinList));
	}
	
	/// <summary>
	/// Returns the position of the lowest clear bit, that is, how many ranks are set in a row from
	/// rank 0. Mask 0b111 gives 3, 0b101 gives 1 and 0 gives 0.
	/// </summary>
	public static int getReinforcedCoinRank(int selectedCar)
	{
		int reinforcedCoinListCount =  reinforcedCoinList.Count;
		if(reinforcedCoinListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedCoinListCount + 1; i++)
			{
				reinforcedCoinList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedCoinList[selectedCar];
		
		
		
		int selectedRank = 0;
		int j = 0;
		while(true)
		{
			int tempHasReinforced = hasReinforced >> j;         
			if( (tempHasReinforced & 0x01) == 0x00){
				selectedRank = j;    
				break;   
			}
			j++;
		}
		
		return selectedRank;
	}
	
	/// <summary>
	/// Same as addReinforcedCoin with a rank, for the score list.
	/// </summary>
	public static void addReinforcedScore(int selectedCar, int selectedRank)
	{
		int reinforcedScoreListCount =  reinforcedScoreList.Count;
		if(reinforcedScoreListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedScoreListCount + 1; i++)
			{
				reinforcedScoreList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedScoreList[selectedCar];
		
		hasReinforced |= (byte)(1 << selectedRank);
		reinforcedScoreList[selectedCar] = hasReinforced;
		
		PlayerPrefs.SetString(REINFORCED_SCORE_LIST,JsonMapper.ToJson(reinforcedScoreList));
	}

    /// <summary>
    /// Same as addReinforcedCoin without a rank, for the score list.
    /// </summary>
    public static void addReinforcedScore(int selectedCar)
    {
        int reinforcedScoreListCount = reinforcedScoreList.Count;
        if (reinforcedScoreListCount - 1 < selectedCar)
        {
            for (int i = 0; i < selectedCar - reinforcedScoreListCount + 1; i++)
            {
                reinforcedScoreList.Add(0);
            }

        }

        int hasReinforced = reinforcedScoreList[selectedCar];

        if (hasReinforced == 0)
        {
            hasReinforced = 1;
        }
        else
        {
            hasReinforced |= (hasReinforced << 1);
        }

        reinforcedScoreList[selectedCar] = hasReinforced;

        PlayerPrefs.SetString(REINFORCED_SCORE_LIST, JsonMapper.ToJson(reinforcedScoreList));
    }
	
	/// <summary>
	/// Same as getReinforcedCoinRank, for the score list.
	/// </summary>
	public static int getReinforcedScoreRank(int selectedCar)
	{
		int reinforcedScoreListCount =  reinforcedScoreList.Count;
		if(reinforcedScoreListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedScoreListCount + 1; i++)
			{
				reinforcedScoreList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedScoreList[selectedCar];
		
		
		int selectedRank = 0;
		int j = 0;
		while(true)
		{
			int tempHasReinforced = hasReinforced >> j;         
			if( (tempHasReinforced & 0x01) == 0x00){
				selectedRank = j;    
				break;   
			}
			j++;
		}
		
		return selectedRank;
	}
	
	/// <summary>
	/// Same as addReinforcedCoin with a rank, for the nitrogen list.
	/// </summary>
	public static void addReinforcedNitrogen(int selectedCar, int selectedRank)
	{
		int reinforcedNitrogenListCount =  reinforcedNitrogenList.Count;
		if(reinforcedNitrogenListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedNitrogenListCount + 1; i++)
			{
				reinforcedNitrogenList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedNitrogenList[selectedCar];
		
		hasReinforced |= (byte)(1 << selectedRank);
		reinforcedNitrogenList[selectedCar] = hasReinforced;
		
		PlayerPrefs.SetString(REINFORCED_NITROGEN_LIST,JsonMapper.ToJson(reinforcedNitrogenList));
	}

    /// <summary>
    /// Same as addReinforcedCoin without a rank, for the nitrogen list.
    /// </summary>
    public static void addReinforcedNitrogen(int selectedCar)
    {
        int reinforcedNitrogenListCount = reinforcedNitrogenList.Count;
        if (reinforcedNitrogenListCount - 1 < selectedCar)
        {
            for (int i = 0; i < selectedCar - reinforcedNitrogenListCount + 1; i++)
            {
                reinforcedNitrogenList.Add(0);
            }

        }

        int hasReinforced = reinforcedNitrogenList[selectedCar];

        if (hasReinforced == 0)
        {
            hasReinforced = 1;
        }
        else
        {
            hasReinforced |= (hasReinforced << 1);
        }

        reinforcedNitrogenList[selectedCar] = hasReinforced;

        PlayerPrefs.SetString(REINFORCED_NITROGEN_LIST, JsonMapper.ToJson(reinforcedNitrogenList));
    }
	
	/// <summary>
	/// Same as getReinforcedCoinRank, for the nitrogen list.
	/// </summary>
	public static int getReinforcedNitrogenRank(int selectedCar)
	{
		int reinforcedNitrogenListCount =  reinforcedNitrogenList.Count;
		if(reinforcedNitrogenListCount - 1 < selectedCar)
		{
			for(int i = 0; i < selectedCar - reinforcedNitrogenListCount + 1; i++)
			{
				reinforcedNitrogenList.Add(0);
			}
			
		}
		
		int hasReinforced = reinforcedNitrogenList[selectedCar];
		
		
		
		int selectedRank = 0;
		int j = 0;
		while(true)
		{
			int tempHasReinforced = hasReinforced >> j;         
			if( (tempHasReinforced & 0x01) == 0x00){
				selectedRank = j;    
				break;   
			}
			j++;
		}
		
		return selectedRank;
	}


    /// <summary>
    /// Setters only set PlayerPrefs values; this call writes them to disk now.
    /// </summary>
    public static void save()
    {
		PlayerPrefs.Save();
    }
}

/// <summary>
/// Scrolls a texture by adding uvAnimationRate times deltaTime to an offset every LateUpdate. For
/// example, rate (0, 1) at 60 fps adds about 0.0167 per frame, one texture height per second.
/// </summary>
public class AnimationUV : MonoBehaviour
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 0.0f, 1.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate()
	{
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		// The offset keeps growing while the renderer is disabled and is applied only when it is
		// enabled, so the texture jumps ahead on re-enable.
		if( this.renderer.enabled )
		{
			// renderer.materials gives this renderer its own material instances, so other objects
			// sharing the material are not scrolled. materialIndex must be below the material
			// count.
			this.renderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
		}
	}
}

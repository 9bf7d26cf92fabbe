/*
 * Loads the game's catalogue from JSON files in streaming assets and keeps each player's progress
 * in PlayerPrefs. Model.Start reads config.json and mission_packs.json and builds a Mission for
 * each pack. It then runs each mission's Init in turn, which loads that mission's level file and
 * builds Level objects chained through Previous and Next. Mission, Level and LevelObject derive
 * from Storable, so each one restores its saved fields at the end of its constructor and writes
 * them back under its own key when SaveState is called. Model also holds shared static settings,
 * the online flag with its change event, and the JSON-to-collection helpers that every loader
 * uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NativeAlert;
using SimpleJSON;
using UnityEngine;

namespace GhostBuster {
    /// <summary>
    /// One playable level. Its storage key joins the mission key and the level index, so mission
    /// key "m1" with index 2 gives "m1_level_2". Only the index, score, time and completion flag
    /// are saved; everything else is read again from the mission's level file on each run.
    /// </summary>
    public class Level : Storable {
        
        public int Index { get; private set; }
        public int MaxTime { get; private set; }
        public float Speed { get; private set; }
        public int FinalScore { get; private set; }
        public int TimeTook { get; private set; }
        /// <summary>
        /// Stars are worked out from TimeTook rather than FinalScore, so a level that was never
        /// finished is rated with time 0.
        /// </summary>
        public int Stars {
            get {
                return GetStarsForScore(TimeTook);
            }
        }
        
        /// <summary>
        /// Places a value against the three thresholds, which must hold at least three entries or
        /// the indexing throws. With thresholds 10, 20 and 30: 25 gives 2, 30 gives 3, and 5 falls
        /// through every branch to the final return. The lowest possible result is therefore 1,
        /// never 0.
        /// </summary>
        public int GetStarsForScore(int time) {
            if (time >= StarThresholdPoints[0] && time < StarThresholdPoints[1]) {
                return 1;
            } else if (time >= StarThresholdPoints[1] && time < StarThresholdPoints[2]) {
                return 2;
            } else if (time >= StarThresholdPoints[2]) {
                return 3;
            }
            return 1;
        }
        
        public int TempScore;
        public bool Completed { get; private set; }
        public Ghost[] Ghosts { get; private set; }
        public int[] StarThresholdPoints { get; private set; }
        
        /// <summary>
        /// Set by Mission.Init. The first level's Previous and the last level's Next stay null.
        /// </summary>
        public Level Previous;
        public Level Next;

        public Mission Mission { get; private set; }
        
        public Level(int index, Mission mission, JSONNode data) : base(mission.Key + "_level_" + index) {
            
            Index = index;
            Mission = mission;
            MaxTime = data["maxTime"].AsInt;
            Speed = data["speed"].AsFloat;
            Ghosts = Model.ProcessArray<Ghost>(data["ghosts"], (i, o) => {
                return new Ghost(i, mission, o);
            });
            // Threshold values are taken from the object's values in the order its keys are
            // enumerated, and the keys themselves are ignored. The dictionary that
            // ProcessDictionary returns is not kept; only the list filled inside the lambda is
            // used.
            var thresholds = new List<int>();
            Model.ProcessDictionary<int>(data["StarsThresholdPoints"], (i, o) => {
                thresholds.Add(o.AsInt);
				return default(int);
			});
            StarThresholdPoints = thresholds.ToArray();
            
            // Runs last so that saved values overwrite what was just read from data, Index
            // included.
            LoadState();
        }
        
        /// <summary>
        /// True only for the first level of the first mission.
        /// </summary>
        public bool First {
            get {
                return Mission.Index == 0 && Index == 0;
            }
        }
        
        /// <summary>
        /// Reporting the same score again for a level that is already completed returns without
        /// saving. Any other score, higher or lower, replaces the stored score and time. SaveState
        /// then defers the actual write to the end of the frame.
        /// </summary>
        public void SetFinalScore(int val, int time) {
            if (val == FinalScore && Completed) {
                return;
            }
            Completed = true;
            FinalScore = val;
            TimeTook = time;
            SaveState();
        }
        
        protected override JSONNode ToJSON() {
            JSONClass obj = new JSONClass();
            obj["index"].AsInt = Index;
            obj["finalScore"].AsInt = FinalScore;
            obj["timeTook"].AsInt = TimeTook;
            obj["completed"].AsBool = Completed;
            return obj;
        }
        
        protected override void FromJSON(JSONNode json) {
            Index = json["index"].AsInt;
            FinalScore = json["finalScore"].AsInt;
            TimeTook = json["timeTook"].AsInt;
            Completed = json["completed"].AsBool;
        }
        
    }
    
    /// <summary>
    /// A placed object whose physics values and image come from a type template in the mission's
    /// Objects table, with per-object values taking precedence. Its state is never written: ToJSON
    /// returns null, which makes the save coroutine exit before writing anything.
    /// </summary>
    public class LevelObject : Storable {
        
        public int Index { get; private set; }
        public string Type { get; private set; }
        public float GravityMultiplier { get; private set; }
        public float Mass { get; private set; }
        public float Bounciness { get; private set; }
        public float Friction { get; private set; }
        public string Image { get; private set; }
        public Vector3 Position { get; private set; }
        public float Rotation { get; private set; }
        
        /// <summary>
        /// Returns b's entry when it compares unequal to null, otherwise a's. For example, a
        /// template mass of 2 with no mass on the object gives 2, while an object mass of 5 gives
        /// 5.
        /// </summary>
        private JSONNode ProcessProperties(JSONNode a, JSONNode b, string key) {
            if (b[key] != null) {
                return b[key];
            }
            return a[key];
        }
        
        /// <summary>
        /// Holds zero or one name, because a null from Common.BundleName is filtered out and
        /// Distinct cannot remove anything from a single entry.
        /// </summary>
        public string[] BundleNames {
            get {
                return new string[] {
                    Common.BundleName(Image)
                }.Where(o => o != null).Distinct().ToArray();
            }
        }
        
        public LevelObject(int index, Mission chapter, JSONNode data) : base("chapterObject_" + index) {
            
            Index = index;
            Type = (string)data["type"];
            
            // The mission's Objects table must contain this type; a missing type makes the
            // dictionary indexer throw KeyNotFoundException.
            var o = chapter.Objects[Type];

            GravityMultiplier = ProcessProperties(o, data, "gravityMultiplier").AsFloat;
            Mass = ProcessProperties(o, data, "mass").AsFloat;
            Bounciness = ProcessProperties(o, data, "bounciness").AsFloat;
            Friction = ProcessProperties(o, data, "friction").AsFloat;
            Image = (string)ProcessProperties(o, data, "image");
            // The two-argument Vector3 constructor sets z to 0, so every object lies on the z = 0
            // plane.
            Position = new Vector3(data["position"]["x"].AsFloat, data["position"]["y"].AsFloat);
            Rotation = data["rotation"].AsFloat;
            
            LoadState();
            
        }
        
        protected override JSONNode ToJSON() {
            return null;
        }
        
        protected override void FromJSON(JSONNode json) {
        }
        
    }
    
    /// <summary>
    /// One mission pack. Its metadata comes from mission_packs.json and its levels from the file at
    /// Path once Init has run. Levels is null until then, so Completed, SetCurrentLevel and Model's
    /// score totals all depend on Init having finished.
    /// </summary>
    public class Mission : Storable {
        
        public int Index { get; private set; }
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Key { get; private set; }
        public string Path { get; private set; }
        public Level[] Levels { get; private set; }
        public bool Locked { get; private set; }
        public Level CurrentLevel { get; private set; }
        public Dictionary<string, JSONNode> Objects { get; private set; }
       
        public event Action<bool> OnLockedChange;
        
        /// <summary>
        /// The index is not range-checked; a value outside Levels throws from the array access.
        /// </summary>
        public void SetCurrentLevel(int index) {
            CurrentLevel = Levels[index];
        }

        /// <summary>
        /// A mission counts as complete when its last level is; a mission with no levels counts as
        /// complete.
        /// </summary>
        public bool Completed() {
            return Levels.Length > 0 ? Levels[Levels.Length - 1].Completed : true;
        }
        
        /// <summary>
        /// The storage key is "missionPack_" plus the pack index. The LoadState call changes no
        /// fields, because FromJSON is empty.
        /// </summary>
        public Mission(int index, JSONNode data) : base("missionPack_" + index) {
            Index = index;
            Id = (string)data["id"];
            Name = (string)data["name"];
            Key = (string)data["key"];
            Path = (string)data["path"];
            Locked = data["locked"].AsBool;
            LoadState();
        }
        
        /// <summary>
        /// Waits on the file load as a coroutine hosted by GlobalGameObject. The callback walks the
        /// level list once, keeping the previous level in current so Previous and Next can be
        /// linked in both directions.
        /// </summary>
        public IEnumerator Init() {

            yield return GlobalGameObject.Run(Model.LoadFile(Path, (levelsData) => {
                Level current = null;
                Levels = Model.ProcessArray<Level>(levelsData, (i, o) => {
                    var level = new Level(i, this, o);
                    if (current != null) {
                        current.Next = level;
                        level.Previous = current;
                    }
                    current = level;
                    return level;
                });
            }));
            
        }
        
        /// <summary>
        /// Only the name is written, and FromJSON reads nothing back, so saving a mission has no
        /// effect on what is loaded later.
        /// </summary>
        protected override JSONNode ToJSON() {
            JSONClass o = new JSONClass();
            o["Name"] = Name.ToString();
            return o;

        }
        
        protected override void FromJSON(JSONNode json) {
        }
    }
    
    public static class Model {

        /// <summary>
        /// Top-level save slot under the key "ghostbuster". It writes an empty object and reads
        /// nothing back.
        /// </summary>
        private class State : Storable {
            
            public State() : base ("ghostbuster") {
                LoadState();
            }

            protected override JSONNode ToJSON() {
                JSONClass o = new JSONClass();
                return o;

            }

            protected override void FromJSON(JSONNode json) {
            }
            
        }

        /// <summary>
        /// Runs on first use of Model and creates the persistent GlobalGameObject. That object's
        /// Awake calls Model.Awake, and its Start drives Model.Start. Static field initializers,
        /// including state, run before this body.
        /// </summary>
        static Model() {
            GameObject globalGameObject = new GameObject("GlobalGameObject");
            globalGameObject.AddComponent<GlobalGameObject>();
        }

        private static bool awake;

        public static void Awake() {
            if (awake) {
                return;
            }
            awake = true;
        }

        /// <summary>
        /// Erases every saved preference, the asset cache and the achievements. Objects already
        /// loaded keep their values in memory until they are rebuilt.
        /// </summary>
        public static void Clear() {
            PlayerPrefs.DeleteAll();
            Caching.CleanCache();
            SocialHelper.ResetAchievements();
        }

        /// <summary>
        /// Reads as 0 when the key has never been set, which is PlayerPrefs.GetInt's default.
        /// </summary>
        public static int NO_ADS {
            get {
                return PlayerPrefs.GetInt("NO_ADS");
            }
            set {
                PlayerPrefs.SetInt("NO_ADS", value);
            }
        }
        
        public static float Health = 100;
        public static bool ReportAnalytics = true;
        private static State state = new State();
        public static string Id { get { return "com.torridor.theghostbuster"; } }
        public static Tutorial Tutorial { get; private set; }
        public static SoundManager Sound { get; set; }
        public static bool MainScreenOpened {get;set;}
        public static string BuildVersion { get; private set; }
        public static bool DebugMode { get; private set; }
        public static string[] AboutTexts { get; private set; }
        
        public static event Action OnCurrentLevelChange;
        
        public static bool Online { get; private set; }
        public static event Action<bool> OnOnlineChange;
        
        public static Mission[] Missions { get; private set; }
        public static int CurrentMissionIndex { get; set; }
        
        public static void SetCurrentMissionIndex(int index) {
            CurrentMissionIndex = index;
        }
        
        /// <summary>
        /// Not bounds-checked, and valid only after Start has filled Missions.
        /// </summary>
        public static Mission CurrentMission {
            get {
                return Missions[CurrentMissionIndex];
            }
        }
        
        /// <summary>
        /// Returns null when the current mission is the last one.
        /// </summary>
        public static Mission NextMission {
            get {
                return (CurrentMissionIndex + 1) < Missions.Length ? Missions[CurrentMissionIndex + 1] : null;
            }
        }
        
        private static bool start;

        /// <summary>
        /// The start flag means only the first call does the work; any later call ends at once,
        /// even while the first is still running. The steps run strictly in order: config, then the
        /// mission packs, then each mission's level file one after another, then the tutorial.
        /// </summary>
        public static IEnumerator Start() {

            if (start) {
                yield break;
            }
            
            start = true;
            
            Input.multiTouchEnabled = false;
            
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            
            Application.backgroundLoadingPriority = ThreadPriority.Low;

            // Subscribes to Unity's log stream so that errors and exceptions reach LogError.
            Application.logMessageReceived += logMessageReceived;
            
            // config is assigned inside the callback. Reading it after the yield relies on
            // LoadFile having invoked the callback before it finishes.
            JSONNode config = null;
            yield return GlobalGameObject.Run(LoadFile("config.json", (result) => {
                config = result;
            }));
            
            BuildVersion = (string)config["version"];
            DebugMode = config["debug_mode"].AsBool;
            AboutTexts = ProcessArray<string>(config["about_page"], (i, o) => {
                return (string)o;
            });
            
            JSONNode packs = null;
            yield return GlobalGameObject.Run(LoadFile("mission_packs.json", (result) => {
                packs = result;
            }));
            
            Missions = ProcessArray<Mission>(packs["packs"], (i, o) => {
                return new Mission(i, o);
            });
            
            // Sequential: each mission's Init completes before the next one starts.
            foreach (var o in Missions) {
                yield return GlobalGameObject.Run(o.Init());
            }

            Tutorial = new Tutorial();
        }

        public static bool ModelInitialized { get; private set; }
        
        /// <summary>
        /// Starts connection tracking only once. GlobalGameObject calls this after Start has
        /// completed.
        /// </summary>
        public static void InitModel() {
            
            if (ModelInitialized) {
                return;
            }
            
            ModelInitialized = true;
            GlobalGameObject.TrackConnection();
        }
        
        /// <summary>
        /// Plain log messages and warnings are dropped. LogError writes through Debug.Log, which
        /// comes back here as LogType.Log and is dropped, so forwarding cannot loop.
        /// </summary>
        private static void logMessageReceived(string message, string stack, LogType type)
        {
            
            switch (type)
            {
                case LogType.Warning:
                case LogType.Log:
                    return;
            }
            
            LogError(message, stack);
        }
        
        public static void LogError(string message, string stack = "") {
            
            Debug.Log(message);
        }

        /// <summary>
        /// Reads a file under the streaming assets path through WWW and passes the parsed JSON to
        /// result once the request has finished.
        /// </summary>
        public static IEnumerator LoadFile(string path, Action<JSONNode> result)
        {
            using(WWW www = new WWW(Common.CombinePaths(Application.streamingAssetsPath, path)))
            {
                yield return www;
                result(JSON.Parse(www.text));
            }
            
        }
        
        /// <summary>
        /// Raises OnOnlineChange only when the value actually changes, so GlobalGameObject's
        /// once-per-second republish fires no event while the state stays the same.
        /// </summary>
        public static void SetOnline(bool value) {
            if (value == Online) {
                return;
            }
            Online = value;
            if (OnOnlineChange != null) {
                OnOnlineChange(value);
            }
        }

        /// <summary>
        /// Calls del with each element's position and node and keeps the results in array order; an
        /// empty array gives an empty result.
        /// </summary>
        public static T[] ProcessArray<T>(JSONNode json, Func<int, JSONNode, T> del) {
            var array = json.AsArray;
            var count = array.Count;
            T[] result = new T[count];
            for (int i = 0; i < count; i++) {
                result[i] = del(i, array[i]);
            }
            return result;
        }

        public static List<T> ProcessList<T>(JSONNode json, Func<int, JSONNode, T> del) {
            var array = json.AsArray;
            var count = array.Count;
            List<T> result = new List<T>();
            for (int i = 0; i < count; i++) {
                result.Add(del(i, array[i]));
            }
            return result;
        }
        
        /// <summary>
        /// Calls del once for each key of a JSON object and stores the result under that key.
        /// </summary>
        public static Dictionary<string, T> ProcessDictionary<T>(JSONNode json, Func<string, JSONNode, T> del) {
            Dictionary<string, T> result = new Dictionary<string, T>();
            foreach (var key in json.Keys) {
               result.Add(key, del(key, json[key]));
            }
            return result;
        }
        
        /// <summary>
        /// Reads every .json file in a streaming-assets folder synchronously from disk and keys the
        /// results by file name without its extension, so "level1.json" becomes "level1".
        /// </summary>
        private static Dictionary<string, T> ProcessDirectory<T>(string path, Func<string, JSONNode, T> del) {
            var files = new DirectoryInfo(Path.Combine(Application.streamingAssetsPath, path)).GetFiles("*.json");
            Dictionary<string, T> result = new Dictionary<string, T>();
            foreach (var o in files) {
                var name = Path.GetFileNameWithoutExtension(o.Name);
                result.Add(name, del(name, JSON.Parse(File.ReadAllText(o.FullName))));

            }
            return result;
        }
        
        /// <summary>
        /// Sums FinalScore over every level of every mission, which requires every mission to have
        /// been initialised.
        /// </summary>
        public static int GetTotalScore() {

            var total = 0;
            
            for (var i = 0; i < Missions.Length; i ++) {
                for (var j = 0; j < Missions[i].Levels.Length; j ++) {                    
                    total += Missions[i].Levels[j].FinalScore;
                }                    
            }
        
            return total;
            
        }
        
        /// <summary>
        /// Every level adds at least one star, unplayed ones included, because GetStarsForScore
        /// never returns less than 1.
        /// </summary>
        public static int GetTotalStars() {
            
            var total = 0;
            
            for (var i = 0; i < Missions.Length; i ++) {
                for (var j = 0; j < Missions[i].Levels.Length; j ++) {                    
                    total += Missions[i].Levels[j].Stars;
                }                    
            }
        
            return total;
            
        }

    }
}

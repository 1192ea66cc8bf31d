/*
 * Holds a replay as a queue of timed pose samples, together with opponent name, image and
 * equipment. Entries come either from AddEntry during recording or from Parse reading deserialized
 * JSON. Playback consumes them through Next, which moves the head of the queue into Current.
 * Serialized writes the same short keys that Parse reads, but it dequeues every entry as it goes.
 * Position is kept in 2D and rotation only as a z angle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PlayFab.Json;

public class BikeReplay {
	public static string replayPath = Application.dataPath + "/Resources/Replays/";
	private Queue<Data> replay = new Queue<Data>();
	public string name;	//Opponent name
	public string	imageUrl;
    public Sprite	image;
	public Dictionary<string, int>		statLevels;
	public Dictionary<string, string>	cardsEquipped;
	public Dictionary<string, int>		cardsEquippedLevels;

	/// <summary>
	/// Set only when a RaceEnd entry is added; otherwise it stays at float.MaxValue.
	/// </summary>
	public float raceTime = float.MaxValue;

	/// <summary>
	/// True while unconsumed entries remain; it turns false once the last entry is dequeued, even
	/// though Current still holds that entry.
	/// </summary>
	public bool	Valid => replay.Count > 0;

	public static string Serialized(BikeController bike, BikeReplay replay) {
		string serialized = "{";
		serialized += "\"nm\":" + JsonWrapper.SerializeObject(PlayerData.Instance.Name ?? string.Empty) + ",";
		serialized += "\"im\":\"" + PlayerData.Instance.ProfileImageUrl + "\",";
		serialized += Card.SerializeEquip(bike.cardsEquipped) + ",";
		serialized += Card.SerializeEquipLvl(bike.cardsEquipped) + ",";
		serialized += "\"re\":[";
		// Each pass dequeues an entry, so the replay is empty after serializing and cannot be
		// played afterwards.
		while(replay.replay.Count > 0) {
			replay.Next();
			serialized += "{\"t\":" + replay.Current.time.ToString(CultureInfo.InvariantCulture);
			// The invariant culture keeps the decimal separator a dot; z is the Euler z angle of
			// the rotation.
			serialized += ",\"x\":" + replay.Current.p.x.ToString(CultureInfo.InvariantCulture) + ",\"y\":" + replay.Current.p.y.ToString(CultureInfo.InvariantCulture) + ",\"z\":" + replay.Current.r.eulerAngles.z.ToString(CultureInfo.InvariantCulture);
			// The default values, event NONE and acceleration 1, are left out; Parse restores them
			// when the keys are missing.
			if(replay.Current.evt != Event.NONE)
				serialized += ",\"e\":" + (int)replay.Current.evt;
			if(replay.Current.a != 1)
				serialized += ",\"a\":" + replay.Current.a;
			serialized += "}";
			if(replay.replay.Count > 0)
				serialized += ",";
		}
		serialized += "]}";
		return serialized;
	}

	public void SaveLocal(BikeController bike, string name) {
		// Stored as a PlayerPrefs string under the key name + ".txt", not as a file.
		PlayerPrefs.SetString(name + ".txt", Serialized(bike, this));
        Debug.Log("[BIKE REPLAY DATA] Replay file saved in PlayerPrefs under key: " + name + ".txt");
	}

	public class Data {
		public float time;
		public Vector2 p;
		public Quaternion r;
		public Event evt;
		public int a;
		/// <summary>
		/// This constructor and the (time, evt) one leave the acceleration a at 0; Parse sets it
		/// afterwards.
		/// </summary>
		public Data(float time) {
			this.time = time;
			this.p = Vector2.zero;
			this.r = Quaternion.identity;
			this.evt = Event.NONE;
		}
		public Data(float time, Transform transform, int acc = 1, Event evt = Event.NONE) {
			this.time = time;
			this.p = transform.position.ToVector2();
			this.r = transform.rotation;
			this.evt = evt;
			this.a = acc;
		}
		public Data(float time, float x, float y, float z) {
			this.time = time;
			this.p = new Vector2(x,y);
			this.r = Quaternion.Euler(0,0,z);
			this.evt = Event.NONE;
			this.a = 1;
		}
		public Data(float time, float x, float y, float z, int acc) {
			this.time = time;
			this.p = new Vector2(x,y);
			this.r = Quaternion.Euler(0,0,z);
			this.evt = Event.NONE;
			this.a = acc;
		}
		public Data(float time, Event evt) {
			this.time = time;
			this.p = Vector2.zero;
			this.r = Quaternion.identity;
			this.evt = evt;
		}
	}

	public Data Current { get; private set; }
	/// <summary>
	/// On an empty queue, Current is left unchanged, and it is null if nothing was ever dequeued.
	/// </summary>
	public Data Next() {
		if(replay.Count > 0)
			Current = replay.Dequeue();
		return Current;
	}
	public void AddEntry(float time, Transform transform, int acc = 1, Event evt = Event.NONE) {
		replay.Enqueue(new Data(time, transform, acc, evt));
        if (evt == Event.RaceEnd) raceTime = time;
	}
	public void AddEntry(float time, float x, float y, float z, int acc) {
		replay.Enqueue(new Data(time, x, y, z, acc));
	}
	public void AddEntry(Data data) {
		replay.Enqueue(data);
        if (data.evt == Event.RaceEnd) raceTime = data.time;
	}

	public enum Event { NONE, Fallen, Start, Reset, Getup, RaceEnd, BoostStart, BoostEnd }

	/// <summary>
	/// The path is relative to a Resources folder and has no extension; a missing asset gives an
	/// empty string.
	/// </summary>
	public static string LoadReplayFile(string name) {
        TextAsset file = UnityEngine.Resources.Load<TextAsset>("Replays/" + name);
        if(file != null) return file.text; else return string.Empty;
	}
	public void Parse(Dictionary<string, object> deserializedFile) {
		if(deserializedFile == null) {
			return;
		}
		// The nm and im keys are required; reading a missing key from the dictionary throws.
		name = deserializedFile["nm"].ToString();
		imageUrl = deserializedFile["im"].ToString();
        // Starts from the default equipment and overlays the saved "e" data only when it is
        // present.
        cardsEquipped = Card.EquipDefault();
		if(deserializedFile.ContainsKey("e") && ((Dictionary<string, object>)deserializedFile["e"]) != null) {
			Card.EquipOver((Dictionary<string, object>)deserializedFile["e"], ref cardsEquipped);

            if (deserializedFile.ContainsKey("l") && ((Dictionary<string, object>)deserializedFile["l"]) != null)
            {
				cardsEquippedLevels = ((Dictionary<string, object>)deserializedFile["l"]).ToDictionary(k => k.ToString(), v => int.Parse(v.ToString()));
			}
			else Debug.Log("[BIKE REPLAY DATA] ERROR Replay '" + name + "' does not have equip levels data, stats will not work. Replace the replay with a valid one to make them work again.");
		} else Debug.LogError	("[BIKE REPLAY DATA] ERROR Replay '" + name + "' does not have equip data, customization and stats will not work. Replace the replay with a valid one.");

        // Round-trips "re" through JSON text to get a typed JsonArray.
        JsonArray jsonArray = JsonWrapper.DeserializeObject<JsonArray>(JsonWrapper.SerializeObject(deserializedFile["re"]).ToString());
        for (int i = 0; i < jsonArray.Count; i++)
		{
			JsonObject json = jsonArray[i] as JsonObject;
            if (json.ContainsKey("t"))
			{
				// Items without "t" are skipped, and the continue below also drops items missing
				// any of x, y or z.
				BikeReplay.Data data = new BikeReplay.Data(float.Parse(json["t"].ToString()));
                if (json.ContainsKey("e")) data.evt		= (BikeReplay.Event)int.Parse(json["e"].ToString());
				data.a			= json.ContainsKey("a")	?	int.Parse(json["a"].ToString()) : 1;
				if (json.ContainsKey("x") && json.ContainsKey("y") && json.ContainsKey("z"))
				{
					data.p =	new Vector2(float.Parse(json["x"].ToString()), float.Parse(json["y"].ToString()));
					data.r =    Quaternion.Euler(0, 0, float.Parse(json["z"].ToString()));
				}
				else continue;
				AddEntry(data);
			}
		}
        // The image is downloaded only if none is cached; the callback sets both this replay's
        // image and EndGameManager.oppImg.
        if(image == null && !string.IsNullOrEmpty(imageUrl)) PlayfabManager.Instance.StartCoroutine(UtilClass.DownloadImg(imageUrl, s => EndGameManager.oppImg = image = s));
	}
}

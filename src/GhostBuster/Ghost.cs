/*
 * Reads one ghost's settings from a JSON node. Numbers and flags are read by key, four integer
 * arrays are converted element by element, and child ghosts are built with this same constructor
 * and share the mission.
 */
using SimpleJSON;

namespace GhostBuster {
	public class Ghost : Storable
	{
		public int type;
		
		public float speed;
		
		public float health;
		
		public float damage;
		
		public bool randomPath;
		
		public bool randomPlaceOnPath;
		
		public bool willAttack;
		
		public bool speedUpOnFocus;
		
		public float speedOnFocus;
		
		public bool passThroughOrigin;
		
		public int[] pathIndices;
		
		public int[] distanceConstraint;
		
		public int[] xConstraint;
		
		public int[] yConstraint;
		
		public Ghost[] Children;
		
		/// <summary>
		/// Storage key is "missionObject_" plus index, so index 3 gives missionObject_3.
		/// </summary>
		public Ghost (int index, Mission mission, JSONNode data) : base("missionObject_" + index)
		{
			type = data["type"].AsInt;
			speed = data["speed"].AsFloat;
			health = data["health"].AsFloat;
			damage = data["damage"].AsFloat;
			randomPath = data["randomPath"].AsBool;
			randomPlaceOnPath = data["randomPlaceOnPath"].AsBool;
			willAttack = data["willAttack"].AsBool;
			speedUpOnFocus = data["speedUpOnFocus"].AsBool;
			speedOnFocus = data["speedOnFocus"].AsFloat;
			passThroughOrigin = data["passThroughOrigin"].AsBool;
			pathIndices = JSONArrayToArray(data["pathIndices"].AsArray);
			distanceConstraint = JSONArrayToArray(data["distanceConstraint"].AsArray);
			xConstraint = JSONArrayToArray(data["xConstraint"].AsArray);
			yConstraint = JSONArrayToArray(data["yConstraint"].AsArray);
			Children = Model.ProcessArray<Ghost>(data["children"], (i, o)=>new Ghost(i, mission, o));
		}
		
		/// <summary>
		/// Copies the elements in order as ints; an empty array gives an empty result.
		/// </summary>
		private int[] JSONArrayToArray(JSONArray jsonArr)
		{
			int[] arr = new int[jsonArr.Count];
			for (int i = 0; i < jsonArr.Count; i++)
			{
				arr[i] = jsonArr[i].AsInt;
			}
			return arr;
		}
		
		protected override JSONNode ToJSON (){
			return null;
		}
		
		protected override void FromJSON (JSONNode json)
		{
		}
	
	}
}

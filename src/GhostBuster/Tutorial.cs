/*
 * Holds the tutorial hint texts by key and hands out each one only once. Get returns a hint the
 * first time and null after that, until Reset empties the seen list, which is kept only in memory.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace GhostBuster {
    
    public class Tutorial {
        
        private string TILT = "TILT OR MOVE YOUR DEVICE\nTO TARGET THE GHOSTS";
        private string SHOOT = "TAP ANY WHERE ON THE SCREEN\nTO BLAST YOUR GHOST";
        
        public Dictionary<string, string> Items { get; private set; }
        
        private List<string> seen;
        
        private bool tutorialActive {
            get {
                return false;
            }
        }
        
        public Tutorial() {
            
            var obj = new JSONClass();
            obj["TILT"] = TILT;
            obj["SHOOT"] = SHOOT;

            // Items ends up with the two keys TILT and SHOOT, mapped to their texts.
            Items = Model.ProcessDictionary<string>(obj, (i, o) => {
				return (string)o;
			});

            seen = new List<string>();        
        }        
        
        public bool Seen(string key) {
            return seen.Contains(key);
        }
        
        public void Reset() {
            seen = new List<string>();  
        }
        
        /// <summary>
        /// A key that is not in Items throws KeyNotFoundException from the final lookup.
        /// </summary>
        public string Get(string key) {

            if (seen.Contains(key)) {
                return null;
            }
            
            seen.Add(key);

            return Items[key];
        }
        
    }
    
}

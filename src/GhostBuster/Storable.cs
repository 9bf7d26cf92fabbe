/*
 * Saves an object's state as a JSON string in PlayerPrefs under a fixed key set at construction.
 * Subclasses call LoadState at the end of their constructor to lay saved values over freshly read
 * data. They call SaveState after a change, and the write then happens at the end of the frame on
 * a coroutine run by GlobalGameObject.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace GhostBuster {
    public abstract class Storable {
        
        protected abstract JSONNode ToJSON();
        protected abstract void FromJSON(JSONNode node);
        
        private string key;
        
        public Storable(string key) {
            this.key = key;
        }
        
        public string GetStorageKey()
		{
			return key;
		}
        
        private IEnumerator enumerator;
        
        protected bool Parsed { get; private set; }
        
        /// <summary>
        /// Skips FromJSON when the stored text does not parse. Parsed is set only after saved state
        /// has been applied.
        /// </summary>
        protected void LoadState() {
            var objectAsJsonString = PlayerPrefs.GetString(key);
            if (objectAsJsonString == null) {
                return;
            }
            var objectAsJSON = JSON.Parse(objectAsJsonString);
            if (objectAsJSON == null) {
                return;
            }
            FromJSON(objectAsJSON);
            Parsed = true;
        }
        
        /// <summary>
        /// A call made while a save is already pending is folded into that save. ToJSON runs at
        /// write time, so the latest values are the ones stored.
        /// </summary>
        protected void SaveState() {
			if (enumerator != null) {
				return;
			}
			enumerator = SaveStateCoroutine();
			GlobalGameObject.Run(enumerator);
        }
        
        protected JSONArray ToJSONArray(string[] items) {
            var array = new JSONArray();
            foreach (var item in items) {
                array.Add(item);
            }
            return array;
        }
        
        protected JSONArray ToJSONArray(List<string> items) {
            var array = new JSONArray();
            foreach (var item in items) {
                array.Add(item);
            }
            return array;
        }
        
        private IEnumerator SaveStateCoroutine() {
			
            yield return new WaitForEndOfFrame();
			
			var json = ToJSON();
			
			if (json == null) {
				yield break;
			}
			
            PlayerPrefs.SetString(key, json.ToString());
			enumerator = null;	

        }
        
    }
}

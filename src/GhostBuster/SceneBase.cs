/*
 * Base class for each scene's root behaviour. Start shows the preloader and waits until
 * GlobalGameObject is ready and any scene load has finished. It then starts the shared action
 * queue, runs the Dependencies and Ready hooks, starts background audio and hides the preloader.
 * The static helpers send work to whichever scene woke most recently, so its coroutines end when
 * that scene is destroyed.
 */
using System.Collections;
using NativeAlert;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GhostBuster {
    
    public abstract class SceneBase : MonoBehaviour {

        private static SceneBase self;
        protected static ActionQueue queue;
        private ActionQueue ownQueue;
        protected bool ready;
        
        /// <summary>
        /// Works only between a scene's Awake and its OnDestroy; outside that window queue is null.
        /// </summary>
        public static void Add(System.Func<IActionQueueItem> item, System.Action stopped = null) {
            queue.Add(item, stopped);
        }
        
        public static void AddC(System.Func<IEnumerator> item, System.Action stopped = null) {
            queue.AddC(item, stopped);
        }

        /// <summary>
        /// The coroutine is hosted by the most recently woken scene, so destroying that scene stops
        /// it.
        /// </summary>
        public static Coroutine Run(IActionQueueItem item) {
            return self.StartCoroutine(item.Run());
        }
        
        public static Coroutine RunC(IEnumerator enumerator) {
            return self.StartCoroutine(enumerator);
        }
        
        public static void StopC(IEnumerator enumerator) {
            self.StopCoroutine(enumerator);
        }

        protected virtual void Awake() {
            self = this;
            // Each scene replaces the shared queue, and its OnDestroy stops its own queue and clears
            // the shared one only while it is still that queue.
            queue = ownQueue = new ActionQueue();
        }
        
        protected virtual IEnumerator Start() {            

            Preloader.Show();
            
            while (!GlobalGameObject.Ready || Preloader.Loading) {
                yield return null;
            }
            
            queue.Start();

            yield return StartCoroutine(Dependencies());
            
            yield return null;
            
            yield return StartCoroutine(Ready());
            
            yield return null;

            Model.Sound.BackgroundAudio();
            
            yield return Preloader.Hide();
            
            yield return null;
            
            // ready becomes true only after the preloader has finished hiding.
            ready = true;
            
        }
        
        protected abstract IEnumerator Ready();

        protected virtual void OnEnable() {
            // Model.Id is a constant non-null string, so this logs on every enable.
            if (Model.Id != null) {
                Debug.Log("Scene enabled");   
            }
        }

        protected virtual void OnDestroy() {

            ownQueue.Stop();
            if (queue == ownQueue) {
                queue = null;
            }
        }
        
        /// <summary>
        /// Subclasses override this to load what Ready needs; the default finishes at once.
        /// </summary>
        protected virtual IEnumerator Dependencies() {
            yield break;
        }
        
    }
    
}

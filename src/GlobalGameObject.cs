/*
 * Persistent host created by Model's static constructor. It survives scene loads, runs coroutines
 * for code that is not a MonoBehaviour, drives Model startup and sets Ready once the catalogue is
 * loaded. After startup it tracks connectivity by combining Unity's reachability flag with a
 * periodic HTTP probe and publishes the result through Model.SetOnline.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using GhostBuster;
using UnityEngine;

public class GlobalGameObject : MonoBehaviour
{
    public static GlobalGameObject self;
    
    private WebAsync webAsync;
    
    public static bool Ready { get; private set; }

    void Awake() {
        self = this;
        DontDestroyOnLoad(this.gameObject);
        // The global prefab is parented under this object, so it survives scene loads as well.
        GameObject globalPrefab = Instantiate(Resources.Load<GameObject>("Prefabs/GlobalPrefab"));
        globalPrefab.name = "GlobalPrefab";
        globalPrefab.transform.SetParent(this.gameObject.transform);
        Model.Awake();
        webAsync = new WebAsync();
    }
    
    /// <summary>
    /// Ready becomes true only after every mission is loaded and connection tracking has started.
    /// SceneBase.Start waits for it.
    /// </summary>
    IEnumerator Start() {
        yield return StartCoroutine(Model.Start());
        yield return null;
        Model.InitModel();
        Model.SetOnline(Application.internetReachability != NetworkReachability.NotReachable);
        Ready = true;
    }

    public static Coroutine Run(IEnumerator enumerator) {
        return self.StartCoroutine(enumerator);
    }
    
    public static void Stop(IEnumerator enumerator) {
        self.StopCoroutine(enumerator);
    }
    
    public static void TrackConnection() {
        Run(self.TrackConnectionCoroutine());
    }
    
    private IEnumerator TrackConnectionCoroutine() {
        
        Model.SetOnline(Application.internetReachability != NetworkReachability.NotReachable);
        
        // Starts as true, so until the first probe reports, at least five seconds in, only the
        // reachability flag decides.
        bool online = true;
        
        // The probe runs as its own endless coroutine and reports through this callback; the loop
        // below only samples its latest value.
        StartCoroutine(CheckConnection("http://google.com", (result) => {
            online = result;
        }));
        
        while (true) {
            yield return new WaitForSeconds(1);
            // Online needs both a network interface and a good result from the last GET probe;
            // the state is re-published every second.
            Model.SetOnline(Application.internetReachability != NetworkReachability.NotReachable && online);
        }
    }
    
    /// <summary>
    /// Probes every five seconds, one request at a time through the shared WebAsync, checking each
    /// frame until the response is complete. A request error, a status outside 200 to 298, or a
    /// start of page without the schema.org WebPage marker reports offline. A response that is not
    /// HTTP leaves the previous result unchanged.
    /// </summary>
    private IEnumerator CheckConnection(string resource, Action<bool> resolve) {
		
        while (true) {
            
            yield return new WaitForSeconds(5);
            
            WebRequest request = WebRequest.Create(resource);
            request.Method = "GET";
            
            StartCoroutine(webAsync.GetResponse(request));
            
            while (!webAsync.isResponseCompleted) {
                yield return null;
            }
            
            bool online = webAsync.requestState.errorMessage == null;
            
            if (!online) {
                resolve(false);
                continue;
            }
            
            string html = string.Empty;
            
            HttpWebResponse response = webAsync.requestState.webResponse as HttpWebResponse;
            
            if (response == null)
                continue;

            bool success = (int) response.StatusCode < 299 && (int) response.StatusCode >= 200;
            
            if (!success) {
                resolve(false);
                continue;
            }
            
            // Only a single read of up to 80 characters is checked, so the marker must appear
            // within it.
            using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
                Char[] buffer = new Char[80];
                reader.Read(buffer, 0, buffer.Length);
                html = new String(buffer);
            }

            if (html == string.Empty) {
                resolve(false);
                continue;
            }
            
            if (!html.Contains("schema.org/WebPage")) {
                resolve(false);
                continue;
            }

            resolve(true);
            
        }
        
    }
}

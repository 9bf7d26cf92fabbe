/*
 * Drives one ghost enemy that flies along a list of points from Pathfinder, turns to face the
 * camera, bites the player when close and on screen, and dies once its health runs out. Init sets
 * the color and copies stats from the supplied data, then builds the first path. Update then moves
 * a 0 to 1 progress value along that path each frame and fetches a new path once it passes 1.
 * Bites are gated by the static GameManager.AttackTime, which all ghosts share, so one ghost's
 * bite holds off the others for a second. Sky ghosts also spawn child ghosts on a repeating timer.
 */
using UnityEngine;
using System.Collections;
using GhostBuster;
using static GhostBuster.Model;

public class Ghost : MonoBehaviour
{
    /// <summary>
    /// Only Sky changes behavior in this class, by spawning children; the others differ only in
    /// color.
    /// </summary>
    public enum Type
    {
        Green,
        Blue,
        Orange,
        Red,
        Sky
    }

    public GameObject mouth;
    Animator animator;

    public bool alive = true;
    GhostBuster.Ghost gData;
    public Color color;

    public Vector3[] path { get; private set; }

    public bool move, reached;
    /// <summary>
    /// Progress along path, where 0 is the first point and 1 the last; it is passed to
    /// iTween.PutOnPath.
    /// </summary>
    public float currentPathPercent;
    /// <summary>
    /// Re-armed every frame the animator is in neither BiteAttack nor Die, so a ghost bites once
    /// per animation.
    /// </summary>
    bool attack;
    float fireDelaySeconds;
    Type type;
    bool orientToPath = true;
    int currentPathIndex = 0;

    float focusGainSpeed;
    float originalSpeed;
    /// <summary>
    /// Path fraction per second; for example, 0.25 crosses the whole path in 4 seconds.
    /// </summary>
    float speed;

    float health;
    private bool hasChild;

    /// <summary>
    /// Order matters: type must be set before SetColor reads it, and gData before Init copies stats
    /// from it.
    /// </summary>
    public void Init(Type type, GhostBuster.Ghost gData)
    {
        this.type = type;
        this.gData = gData;

        SetColor();

        Init();

        Sound.RisingAudio();
    }

    void SetColor()
    {
        if(type == Type.Green)
        {
            color = new Color(4.0f / 255, 219.0f / 255, 60.0f / 255);
        }
        else if(type == Type.Blue)
        {
            color = new Color(107.0f / 255, 239.0f / 255, 214.0f / 255);
        }
        else if (type == Type.Orange)
        {
            color = new Color(216.0f / 255, 49.0f / 255, 1.0f / 255);
        }
        else if (type == Type.Red)
        {
            color = new Color(242.0f / 255, 32.0f / 255, 52.0f / 255);
        }
        else if (type == Type.Sky)
        {
            color = new Color(115.0f / 255, 191.0f / 255, 1);
        }
    }


    void Init()
    {
        alive = true;
        orientToPath = true;

        health = gData.health;

        currentPathIndex = 0;

        originalSpeed = gData.speed;
        speed = originalSpeed;
        focusGainSpeed = gData.speedOnFocus;

        SetPath();
    }

    void SetPath()
    {
        SetPath(Pathfinder.GetPath(gData.distanceConstraint, gData.xConstraint, gData.yConstraint, gData.randomPath, gData.passThroughOrigin));
        // Overrides the start point that SetPath(Vector3[]) just chose, so this path starts
        // between halfway and the end.
        currentPathPercent = (gData.randomPlaceOnPath) ? Random.Range(0.5f, 1.0f) : 0.0f;
    }

    /// <summary>
    /// Restarts movement on the given path. The Spawn animation plays only after Start has fetched
    /// the animator, and only for non-random paths.
    /// </summary>
    public void SetPath(Vector3[] path)
    {
        this.path = path;

        currentPathPercent = (gData.randomPlaceOnPath) ? Random.Range(0.2f, 1.0f) : 0.0f;

        reached = false;

        move = true;

        transform.parent.LookAt(Camera.main.gameObject.transform);

        if (animator != null && !gData.randomPath)
        {
            animator.Play("Spawn");
            Sound.RisingAudio();
        }
    }


    void Start()
    {
        animator = gameObject.GetComponent<Animator>();


        if(type == Type.Sky)
        {
            // The int overload gives whole seconds from 2 to 9.
            fireDelaySeconds = Random.Range(2, 10);
            // Clears any earlier GiveBirth loop so only one runs.
            StopAllCoroutines();
            StartCoroutine(GiveBirth());
        }
    }

	void Update ()
    {
        if (GameManager.gameStarted && !GameManager.Paused && alive && move)
        {
            currentPathPercent += speed * Time.deltaTime;

            // SetPath sets move back to true and reached back to false, so the ghost keeps flying
            // on the new path.
            if (currentPathPercent > 1.0f)
            {
                reached = true;
                move = false;

                if(gData.randomPath)
                {
                    Vector3[] path = Pathfinder.GetPath(gData.distanceConstraint, gData.xConstraint, gData.yConstraint, gData.randomPath, gData.passThroughOrigin);
                    // Starts the new random path where the old one ended, so the ghost does not
                    // jump.
                    path[0] = this.path[this.path.Length - 1];

                    SetPath(path);
                }
                else
                {
                    SetPath();
                }
            }

            iTween.PutOnPath(transform.parent.gameObject, path, currentPathPercent);

            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            if (orientToPath)
                transform.parent.LookAt(Camera.main.gameObject.transform);

            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("BiteAttack") && !animator.GetCurrentAnimatorStateInfo(0).IsName("Die"))
                attack = true;


            float distance = Vector3.Distance(Camera.main.transform.position, transform.parent.position);

            // Bites only from more than 1 and at most 4 units away, while visible, and once the
            // shared cooldown has passed.
            if (gData.willAttack && distance > 1 && distance <= 4.0f && attack && IsGhostSeen() && Time.time > GameManager.AttackTime)
            {
                attack = false;

                animator.Play("BiteAttack");

                GameManager.AttackTime = Time.time + 1.0f;


                Sound.GhostCloseAudio();

            }


            // The ghost switches to speedOnFocus while its mouth is on screen and reverts as soon
            // as it leaves.
            if (gData.speedUpOnFocus && IsGhostSeen())
            {
                speed = focusGainSpeed;
            }
            else
            {
                speed = originalSpeed;
            }

        }
    }
       

    /// <summary>
    /// Viewport z &gt; 0 means in front of the camera; x and y must lie strictly inside 0..1, so a
    /// mouth exactly on the screen edge counts as unseen.
    /// </summary>
    bool IsGhostSeen()
    {

        Vector3 screenPos = Camera.main.WorldToViewportPoint(mouth.transform.position);
       
        if (screenPos.z > 0 && screenPos.x > 0 && screenPos.x < 1 && screenPos.y > 0 && screenPos.y < 1)
        {
            return true;
        }
        
        return false; 
    }

    /// <summary>
    /// Off screen or outside play, the bite does no damage and clears the shared cooldown so
    /// another attack may start at once.
    /// </summary>
    void Bite()
    {
        if (IsGhostSeen() && GameManager.gameStarted && !GameManager.Paused)
        {
            GameObject.Find("HUD Canvas").GetComponent<HUDManager>().ShowBlood(gData.damage);

            Sound.BiteAudio();

            move = true;

        }
        else
        {
            GameManager.AttackTime = Time.time;
        }
    }

    void Died()
    {
        alive = false;

        animator.Stop();

        FallDown();
    }

    public void Clean()
    {
        alive = false;
        move = false;

        animator.Stop();

        StopAllCoroutines();

        iTween.Stop(gameObject);
    }

    void FallDown()
    {
        // Drops 20 units along the parent's down direction over 1 second, then iTween calls
        // FallComplete.
        iTween.MoveTo(gameObject, iTween.Hash("position", transform.parent.position + (transform.parent.up * -20.0f), "time", 1.0f, "oncomplete", "FallComplete", "easeType", iTween.EaseType.linear));
    }

    void FallComplete()
    {
        transform.parent.gameObject.SetActive(false);
    }


    void OnDrawGizmos()
    {
        if(path != null)
            iTween.DrawPathGizmos(path, Color.red);
    }

    public void Selected()
    {
        // 100 is enough to kill when gData.health is 100 or less.
        Hurt(100.0f);
    }

    public void Hurt(float percen)
    {
        health -= percen;

        // The alive check stops later hits from running Die a second time.
        if(health <= 0 && alive)
        {
            Die();
         }
    }

    public void PlaySurroundAttack()
    {
        animator.Play("SurroundAttack");
    }

    public void Die()
    {
        move = false;

        // Clean stops the GiveBirth loop before the object is hidden.
        Clean();

        gameObject.SetActive(false);

        GameObject.Find("HUD Canvas").GetComponent<HUDManager>().Explode(mouth.transform.position, color);

        Sound.ExplodeAudio();

        SocialHelper.SubmitAchievement(Achievements.GHOST_KILLER, 100);

        // Only a Sky ghost that has already spawned children gives this extra achievement.
        if(hasChild)
        {
            SocialHelper.SubmitAchievement(Achievements.MASTER_KILLER, 100);
        }
    }
    

    /// <summary>
    /// Loops by starting a fresh copy of itself after each spawn; it ends only when
    /// StopAllCoroutines runs, in Start or Clean.
    /// </summary>
    IEnumerator GiveBirth()
    {
        yield return new WaitForSeconds(fireDelaySeconds);


        hasChild = true;

        GameObject.Find("GameManager").GetComponent<GameManager>().AddGhosts(gData.Children, transform.parent.position);
        
        fireDelaySeconds = Random.Range(2, 10);

        StartCoroutine(GiveBirth());
    }


    void OnDestroy()
    {
        Clean();

        // Drops references so nothing held here outlives the ghost.
        path = null;
        mouth = null;
        animator = null;
        gData = null;
    }
}

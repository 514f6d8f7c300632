using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves a Rigidbody2D along pathPoints, which are offsets from the object's start position, using
/// one DOTween move per segment.
/// </summary>
public class CustomPath : MonoBehaviour
{
    public enum TweenTarget
    {
        Transform,
        RigidBody2D
    }

    public TweenTarget tweenTarget = TweenTarget.Transform;
    public float duration;
    public int loops;
    private int loopCounter;
    public float delay;

    public Ease ease = Ease.Linear;
    public UpdateType updateType = UpdateType.Fixed;
    public bool closePath;
    public bool wheelControled;
    public bool stepMode;

    public bool autoPlay = true;
    public Vector2[] pathPoints;

    private float totalPathLength;
    private float[] pathLengths;
    private float[] durations;
    private int currentPoint = 1;
    private int direction = 1;

    private Rigidbody2D rb2d;
    public AudioClip audioMoving; //Moving sound when platform drive from point to point
    public AudioClip audioStart; //Platform starting driving sound
    public AudioClip audioStop; //Platform stop sound
    AudioSource audioSource;
    AudioSource audioMovingSource;

    public static bool isAudioPlaying;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (GetComponents<AudioSource>().Length > 1)
        {
            audioMovingSource = GetComponents<AudioSource>()[1];
        }
    }

    private void Start()
    {
        rb2d = gameObject.GetComponent<Rigidbody2D>();

        // Slot 0 becomes the start position (offset zero), so a path of 3 points turns into 4
        // slots, or 5 when closed.
        Vector2[] temp;
        // To close the path, point number must be +2, one before first position, one after the last one
        if (closePath)
        {
            temp = new Vector2[pathPoints.Length + 2];
        }
        else
        {
            temp = new Vector2[pathPoints.Length + 1];
        }

        pathPoints.CopyTo(temp, 1);
        pathPoints = temp;
        pathPoints[0] = new Vector2(0f, 0f);
        if (closePath)
            pathPoints[pathPoints.Length - 1] = new Vector2(0f, 0f);

        //Calculate the total path length and all segment lengths
        pathLengths = new float[pathPoints.Length];
        // Each segment gets time in proportion to its length: segments of 1 and 3 with duration 8
        // get 2 and 6 seconds.
        durations = new float[pathPoints.Length];
        // The last slot has no following point, so its length and duration stay zero.
        for (int i = 0; i < pathPoints.Length - 1; i++)
        {
            pathLengths[i] = (pathPoints[i + 1] - pathPoints[i]).magnitude;
            totalPathLength += pathLengths[i];
        }

        //Calculate the duration time of all segment depending on the total path duration
        for (int i = 0; i < pathLengths.Length; i++)
        {
            durations[i] = pathLengths[i] / totalPathLength * duration;
        }

        //Match the other points to their world space
        for (int i = 0; i < pathPoints.Length; i++)
        {
            // The origin is taken once here, so moving the object later does not shift the path.
            pathPoints[i] = transform.TransformPoint(Vector2.zero) + (Vector3) pathPoints[i];
        }

        // The first move is built at once and paused, so Play only has to resume it.
        GotoNextPoint();
        rb2d.DOPause();

        //Play at the very beginning
        if (autoPlay)
            Play();
    }

    /// <summary>
    /// Go to the next point, called at the start and at every tween completion
    /// </summary>
    public void GotoNextPoint()
    {
        // Moving forward uses the segment that ends at currentPoint (currentPoint - 1); moving
        // back uses the one that starts there (currentPoint).
        rb2d.DOMove(pathPoints[currentPoint], durations[currentPoint - (direction + 1) / 2])
            .SetEase(ease)
            .SetUpdate(updateType)
            .SetLoops(1)
            .OnComplete(OnTweenComplete);

        //If wheel controled then always pause
        if (wheelControled)
        {
            rb2d.DOPause();
        }

        if (stepMode)
        {
            rb2d.DOPause(); //Pause after going to next point
            if (audioMovingSource && audioMovingSource.isPlaying)
            {
                audioMovingSource.Stop();
            }

            if (audioStop)
            {
                audioSource.PlayOneShot(audioStop);
            }
        }
    }

    /// <summary>
    /// When the tween completes, calculates the next one based on the loop amount
    /// </summary>
    private void OnTweenComplete()
    {
        //Don't do anything if wheel controled
        if (wheelControled)
        {
            return;
        }

        // A loops value of zero means the path repeats forever; otherwise each finished segment
        // counts as one loop.
        if (loopCounter < loops || loops == 0)
        {
            //Change current point position and the direction
            if (closePath)
            {
                Debug.Log(currentPoint + " " + pathPoints.Length);
                // On a closed path the last slot equals the start, so it jumps to slot 0 and the
                // increment below makes the next target slot 1.
                if (currentPoint >= pathPoints.Length - 1)
                {
                    currentPoint = 0;
                }
            }
            else
            {
                // On an open path the direction flips at either end, giving a back and forth
                // movement.
                if (currentPoint >= pathPoints.Length - 1)
                {
                    direction = -1;
                }
                if (currentPoint <= 0)
                {
                    direction = 1;
                }
            }

            currentPoint = currentPoint + direction;

            // Only a delayed restart plays the stop sound here; the start sound plays when the
            // delay ends.
            if (delay > 0)
            {
                if (audioMovingSource && audioMovingSource.isPlaying)
                {
                    audioMovingSource.Stop();
                }

                if (audioStop)
                {
                    audioSource.PlayOneShot(audioStop);
                }

                //Delay the call to the next point when a delay is specified
                StartCoroutine(DoPathDelay(delay));
            }
            else
            {
                GotoNextPoint();
                loopCounter++;
            }
        }
    }


    //Delay the call to the next point
    public IEnumerator DoPathDelay(float t)
    {
        // WaitForSeconds is scaled time, so the wait stops while Time.timeScale is zero.
        yield return new WaitForSeconds(t);
        GotoNextPoint();
        loopCounter++;

        if (audioStart)
        {
            audioSource.PlayOneShot(audioStart);
        }

        if (audioMovingSource && !audioMovingSource.isPlaying)
        {
            audioMovingSource.Play();
        }
    }

    /// <summary>
    /// Play the tween from the current position
    /// </summary>
    public void Play()
    {
        rb2d.DOPlay();

        //If we're playing at start
        if (audioStart)
        {
            audioSource.PlayOneShot(audioStart);
        }

        if (audioMovingSource && !audioMovingSource.isPlaying)
        {
            audioMovingSource.Play();
        }
    }

    /// <summary>
    /// Pause the tween
    /// </summary>
    public void Pause()
    {
        rb2d.DOPause();
    }
}

/*
 * Animates a scene object through a timed move: after an optional wait it turns by angle_range and
 * slides by distance_range over action_time, then pauses, loops, reverses (pingpong) or stops, or,
 * with circle set, orbits its start point instead. An object with a trigger BoxCollider2D stays
 * inactive until the plane's position falls inside that box. Update drives the motion through
 * update, which calls build_frame to turn the motion state (time, angle_start, distance_start,
 * forward) into a local pose. LateUpdate then stores that state in a 100-slot ring keyed by the
 * shared game_data time_machine_pos, and get_time_moment restores a slot. Sound volume falls off
 * with distance to the main camera.
 */
using UnityEngine;
using System.Collections;

public class dynamic_object : MonoBehaviour
{
    private game_data _gamedata;

    private TextMesh text;
    private bool resetted = false;
    public bool loop;
    public float audio_distance = 10f;
    public AudioClip snd_activate;
    public AudioClip snd_active_loop;
    public AudioClip snd_end;
    public bool pingpong = false;
    public bool sgumming = false;
    public bool disappear_at_end = false;
    public bool _active = true;
    public bool circle = false;
    public float circle_speed = 1.0f;
    public bool _smooth = true;
    public float sgum_factor = 0.125f;
    public float cutscene_time = 0;
    public int cutscene_verse = 1;
    public bool do_once;

    /// <summary>
    /// Local scale captured at initialization; the squash and stretch in Update swings around it
    /// instead of compounding on the current scale.
    /// </summary>
    Vector3 scale;

    bool done_once = false;

    private float angle_start = 0;
    // The angle taken at initialization; pingpong moves angle_start, reset goes back to this.
    private float angle_first = 0;
    public float angle_range = 0;
    private bool init = false;

    public float wait_time = 1.0f;
    public float action_time = 2.0f;
    public float pause_time = 1.0f;
    public Vector2 distance_range = new Vector2(0, 0);
    public bool reset_on_trigger = true;

    /// <summary>
    /// Local position captured once at initialization; build_frame always places the object at
    /// start plus offset, so any other move of the transform is overwritten on the next built
    /// frame.
    /// </summary>
    private Vector3 start;
    private float angle;
    /// <summary>
    /// wtime counts down the wait before the first run and is restored only by reset or a snapshot,
    /// ptime counts down the pause after each run, and time is progress within a run from 0 to
    /// action_time.
    /// </summary>
    private float wtime;
    private float ptime;
    private float time;
    private bool has_trigger;
    private Vector2 distance_start = new Vector2(0, 0);
    private Vector2 offset = new Vector2(0, 0);
    /// <summary>
    /// Direction of the current run; false subtracts the ranges instead of adding them.
    /// </summary>
    private bool forward = true;

	// Use this for initialization
	void Start ()
	{
	    if (audio != null)
	    {
	        this.audio.volume = 0;
	    }
        // Cleared before initialize so that the do_once destroy check there cannot fire on the
        // first start.
        done_once = false;
	    initialize();
	}

    public void initialize()
    {
        
        // Muting happens on every call, repeat ones included; Update raises the volume again from
        // the camera distance.
        if (this.audio != null)
        {
            this.audio.volume = 0;
        }

        // After the first full run, calls from reset stop here, so the captured start pose, scale
        // and snapshot ring are kept.
        if (init)
        {
            return;
        }
        GameObject _gameob = GameObject.Find("game");
        if (_gameob)
        {
            _game = _gameob.GetComponent<game>();
        }
        _gamedata = game_data.Instance();

        if (do_once && done_once)
        {
            Destroy(this.gameObject);
        }

        // The z rotation is scaled here so angle_start can be fed back to Quaternion.Euler, which
        // takes degrees, in build_frame.
        angle_start = this.transform.localRotation.ToEuler().z*57.32484f;
        angle_first = angle_start;
        angle = angle_start;
        wtime = wait_time;
        time = 0;
        forward = true;
        start = this.transform.localPosition;
        offset = distance_start;
        // search_trigger may clear _active, so an object with a trigger box waits for activate
        // even though _active defaults to true.
        search_trigger();

        // Every slot gets an object up front, so add_time_moment and get_time_moment can index any
        // slot without null checks.
        time_machine = new time_moment_obj[100];
        for (int i = 0; i < 100; i++)
        {
            time_machine[i] = new time_moment_obj();
        }

        scale = this.transform.localScale;
        init = true;
        // Applies the pose for time 0 at once: start plus distance_start, at angle_start.
        build_frame();
    }

    /// <summary>
    /// Called from Update when the plane enters the trigger box; with do_once set, any later call
    /// returns early. snd_activate plays once, and a loop clip, if set, replaces the source's clip
    /// and keeps playing until reset.
    /// </summary>
    public void activate()
    {
        if (do_once && done_once)
        {
            return;
        }

        done_once = true;
        
        _active = true;
        if (cutscene_time > 0)
        {
            // _game is set only when an object named game exists, so a positive cutscene_time
            // relies on it.
            _game.cutscene_on(cutscene_time, cutscene_verse);
        }
        if (this.audio != null)
        {
            this.audio.PlayOneShot(snd_activate);
            if (snd_active_loop != null)
            {
                this.audio.clip = snd_active_loop;
                this.audio.loop = true;
                this.audio.Play();

            }
        }
    }

    /// <summary>
    /// _t true always deactivates the object and, with reset_on_trigger set, rewinds it even
    /// without a trigger box; with _t false only objects with a trigger box are rewound and
    /// deactivated, and reset_on_trigger false skips the rewind in both cases.
    /// </summary>
    public void reset(bool _t = false)
    {
        initialize();

        if (_t)
        {
            _active = false;
        }
        if (reset_on_trigger)
        {
            if (has_trigger || _t)
            {
                _active = false;
                angle = angle_start = angle_first;
                time = 0;
                wtime = wait_time;
                ptime = 0;
                forward = true;
                // Clears the pingpong start angle and offset as well, so a rewound pingpong object
                // starts again from its original pose.
                offset = distance_start = new Vector2(0, 0);
                build_frame();
            }
        }

        // Dropping the loop clip keeps the Stop and Play below from resuming the active loop;
        // objects with no loop clip keep their original clip, which Play restarts.
        if (this.audio != null && snd_active_loop != null)
        {
            this.audio.clip = null;
        }

        if (this.audio != null)
        {
            this.audio.Stop();
            this.audio.Play();
        }


        
    }

    public float get_angle()
    {
        return angle;
    }

    public Vector3 get_position()
    {
        return this.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // x shrinks by f while y grows by the same f, with f driven by real time so the effect
        // runs even while paused. Example: scale.x 1 and sgum_factor 0.125 keep x between 0.875
        // and 1.125.
        if (sgumming)
        {
            float f = Mathf.Sin(Time.realtimeSinceStartup*5f)*sgum_factor*scale.x;
            this.transform.localScale = new Vector3(scale.x - f, scale.y + f, 1);
        }

        // Only x and y count; the distance is divided by audio_distance and clamped to 0..1, and
        // volume is 1 minus it, so with audio_distance 10 an object 4 units away plays at 0.6 and
        // one 10 or more away is silent.
        float d = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y),
            new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y));
        d /= audio_distance;
        if (d < 0)
        {
            d = 0;
        }
        if (d > 1)
        {
            d = 1;
        }

        if (this.audio != null)
        {
            // Outside RUNNING the sound is muted but keeps playing.
            if (_game.get_game_state() == (int)game_state.RUNNING)
            {
                this.audio.volume = 1 - d;
            }
            else
            {
                this.audio.volume = 0.0f;
            }
            
        }
        // Triggering, motion and snapshot recording all stop while paused or not RUNNING; only the
        // squash and volume above keep updating.
        if (_game != null)
        {
            if (_game.get_paused() || _game.get_game_state() != (int)game_state.RUNNING)
            {
                return;
            }
        }

        if (has_trigger && !_active)
        {
            // The plane is tested in this object's local space against the box centre plus or
            // minus half its size, with strict bounds, so the box follows the object's own
            // rotation and scale.
            Vector3 planepos = _game.get_plane_real_pos();
            Vector3 localized = this.transform.InverseTransformPoint(planepos);
            if (_game.get_game_state() != 999)
            {
                if (localized.x > trigger_box.center.x - trigger_box.size.x/2)
                {
                    if (localized.x < trigger_box.center.x + trigger_box.size.x/2)
                    {
                        if (localized.y > trigger_box.center.y - trigger_box.size.y/2)
                        {
                            if (localized.y < trigger_box.center.y + trigger_box.size.y/2)
                            {
                                activate();
                            }
                        }
                    }
                }
            }
        }

    

        if (resetted)
        {
            resetted = false;
        }


        if (_game.get_game_state() != 999)
            update(Time.deltaTime);

        

    }


    /// <summary>
    /// Records the state after this frame's update, behind the same pause and state gates as
    /// Update.
    /// </summary>
    void LateUpdate()
    {


        if (_game != null)
        {
            if (_game.get_paused() || _game.get_game_state() != (int)game_state.RUNNING)
            {
                return;
            }
        }
        if (_game.get_game_state() != 999)
        {
            add_time_moment();
        }
        
    }

    /// <summary>
    /// Takes the first BoxCollider2D marked as a trigger and ignores solid ones; finding one makes
    /// the object wait inactive for the plane.
    /// </summary>
    private void search_trigger()
    {
        //First search
        Component[] cl = this.gameObject.GetComponents<BoxCollider2D>();
        for (int k = 0; k < cl.Length; k++)
        {
            if (cl[k] != null)
            {
                BoxCollider2D bc = cl[k] as BoxCollider2D;
                if (bc != null)
                {
                    if (bc.isTrigger)
                    {
                        has_trigger = true;
                        _active = false;
                        trigger_box = bc;
                        break;
                    }
                }
            }
        }
    }

    private BoxCollider2D trigger_box;

    private game _game;

    public void reset_time_pos()
    {
        
    }

    /// <summary>
    /// Holds only the motion state; offset and position are left out because build_frame recomputes
    /// them from distance_start, time and angle.
    /// </summary>
    public class time_moment_obj
    {
        public float angle;
        public float angle_start;
        public Vector2 distance_start;
        public float wtime;
        public float ptime;
        public float time;
        public bool _active = true;
        public bool forward = true;

    }

    public time_moment_obj[] time_machine;

    /// <summary>
    /// Reads slot tback % 100, so tback 205 reads slot 5; tback must be non-negative because C#
    /// keeps the sign of %. Only the last 100 recorded positions can be reached, as older ones have
    /// been overwritten.
    /// </summary>
    public void get_time_moment(int tback)
    {
        int p;
        p = tback%100;
        angle = time_machine[p].angle;
        angle_start = time_machine[p].angle_start;

        distance_start = time_machine[p].distance_start;
        wtime = time_machine[p].wtime;
        ptime = time_machine[p].ptime;
        time = time_machine[p].time;
        _active = time_machine[p]._active;
        forward = time_machine[p].forward;
        build_frame();
    }

    /// <summary>
    /// Overwrites the slot that time_machine_pos % 100 names; objects with no action_time record
    /// nothing.
    /// </summary>
    public void add_time_moment()
    {
        if (action_time <= 0)
            return;
        int p;
        p = _gamedata.time_machine_pos%100;
        time_machine[p].angle = angle;
        time_machine[p].angle_start = angle_start;

        time_machine[p].distance_start = distance_start;
        time_machine[p].wtime = wtime;
        time_machine[p].ptime = ptime;
        time_machine[p].time = time;
        time_machine[p]._active = _active;
        time_machine[p].forward = forward;
    }

    /// <summary>
    /// Progress is time / action_time. The angle is linear in it when looping without a pause or
    /// when _smooth is off, and eased with SmoothStep otherwise; the offset is eased exactly when
    /// _smooth is on. Example: angle_start 0, angle_range 90, action_time 2, time 0.5 gives 22.5
    /// linear or about 14.1 eased. SmoothStep clamps progress at 1, the linear form does not.
    /// </summary>
    private void build_frame()
    {
        if (action_time <= 0)
            return;

        if (!circle)
        {
            if (forward)
            {
                // && binds tighter than ||, so this reads (loop && pause_time <= 0) || !_smooth: a
                // loop with no pause turns at constant speed and does not slow at the seam.
                if (loop && pause_time <= 0 || !_smooth)
                {
                    angle = angle_start + angle_range*(time/action_time);
                }
                else
                {
                    angle = angle_start + angle_range*Mathf.SmoothStep(0.0f, 1, time/action_time);
                }

                if (_smooth)
                {
                    offset.x = distance_start.x + distance_range.x*Mathf.SmoothStep(0.0f, 1, time/action_time);
                    offset.y = distance_start.y + distance_range.y*Mathf.SmoothStep(0.0f, 1, time/action_time);
                }
                else
                {
                    offset.x = distance_start.x + distance_range.x*(time/action_time);
                    offset.y = distance_start.y + distance_range.y*(time/action_time);
                }
            }
            else
            {
                // After a pingpong flip, the same ranges are subtracted from the start pose
                // captured at the flip.
                if (loop && pause_time <= 0 || !_smooth)
                {
                    angle = angle_start - angle_range*(time/action_time);
                }
                else
                {
                    angle = angle_start - angle_range*Mathf.SmoothStep(0.0f, 1, time/action_time);
                }

                if (_smooth)
                {
                    offset.x = distance_start.x - distance_range.x*Mathf.SmoothStep(0.0f, 1, time/action_time);
                    offset.y = distance_start.y - distance_range.y*Mathf.SmoothStep(0.0f, 1, time/action_time);
                }
                else
                {
                    offset.x = distance_start.x - distance_range.x*(time/action_time);
                    offset.y = distance_start.y - distance_range.y*(time/action_time);
                }
            }
        }
        else
        {
            // Circle mode ignores time: the object sits on a circle of radius distance_range.x
            // around start, Cos and Sin read angle as radians, and angle grows by circle_speed *
            // 6.28 per second each time a frame is built, while rotation stays at 0.
            offset.x = Mathf.Cos(angle)*distance_range.x;
            offset.y = Mathf.Sin(angle)*distance_range.x;
            angle += circle_speed*6.28f*Time.deltaTime;
        }

        this.transform.localRotation = Quaternion.Euler(0, 0, !circle ? angle : 0);
        this.transform.localPosition = new Vector3(start.x + offset.x, start.y + offset.y, start.z);
    }

    /// <summary>
    /// Waits out wtime, then builds a frame and advances time; when time reaches action_time a
    /// pause of pause_time starts, and after it the object loops, flips for pingpong, or ends with
    /// snd_end and optionally hides. With pause_time &lt;= 0 the end handling happens in the same
    /// frame time reaches action_time.
    /// </summary>
    private void update(float dt)
    {
        if (action_time <= 0)
            return;
        if (_active)
        {
            if (wtime > 0)
            {

                wtime -= dt;
            }
            else if (ptime <= 0)
            {
                build_frame();
                // The frame is built before time advances, so the pose drawn is for the time
                // reached in the previous update.
                if (time < action_time)
                {
                    time += dt;

                    if (time >= action_time)
                    {
                        ptime = pause_time;

                        if (pause_time <= 0)
                        {

                            if (loop)
                            {
                                time = 0;
                            }
                            else
                            {
                                if (pingpong)
                                {
                                    forward = !forward;
                                    time = 0;
                                    // The next run starts from the pose just built, so each
                                    // reverse run goes back by the full ranges.
                                    angle_start = angle;
                                    distance_start = offset;
                                }
                                else
                                {
                                    // A run that ends without loop or pingpong leaves ptime at or
                                    // below zero and time at or past action_time, so later updates
                                    // rebuild the final pose without replaying snd_end.
                                    if (this.audio != null)
                                    {
                                        this.audio.PlayOneShot(snd_end);
                                    }
                                    if (disappear_at_end)
                                    {
                                        this.gameObject.SetActive(false);
                                    }
                                    
                                }
                            }
                        }
                    }

                }


            }
            else
            {
                // No frame is built during the pause, so the object holds its last built pose.
                ptime -= dt;
                if (ptime <= 0)
                {
                    if (loop)
                    {
                        time = 0;
                    }
                    else
                    {
                        if (pingpong)
                        {
                            forward = !forward;
                            time = 0;
                            angle_start = angle;
                            distance_start = offset;
                        }
                        else
                        {
                            if (this.audio != null)
                            {
                                this.audio.PlayOneShot(snd_end);
                            }
                            if (disappear_at_end)
                            {
                                this.gameObject.SetActive(false);
                            }
                            
                        }
                    }
                }
            }
        }
    }
}

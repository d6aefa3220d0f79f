/*
 * Shows the end-of-stage results: counters for coins, mail, hangars and broom, three stars and a
 * score that counts up. init finds the named children and takes the level and stage to show.
 * Update then reveals the stars one at a time from that stage's star mask, adding their points,
 * and at the end adds the broom score and lets the shown score damp toward the total.
 */
using UnityEngine;

public class end_results : MonoBehaviour
{
    private Transform coins;
    private Transform finish;
    private Transform hangars;
    private Transform nocrashes;
    private Transform delivery;
    private Transform broom;

    private Transform s_finish;
    private Transform s_nocrashes;
    private Transform s_distance;

    private TextMesh t_coins;
    private TextMesh t_hangars;
    private TextMesh t_broom;
    private TextMesh t_delivery;

    private TextMesh t_score;

    private game_data _gamedata;

    private game _game;

    private float[] timers;

	// Use this for initialization
    public bool first = true;

    private int result_level;
    private int result_stage;
	void Start ()
	{
        _game = GameObject.Find("game").GetComponent<game>();

        _gamedata = game_data.Instance();
        init(new int[] { _gamedata.current_level, _gamedata.current_stage});
	}

    /// <summary>
    /// arr holds the level and then the stage. Each named child is used without a check, so all
    /// must exist; a level of 0 or less hides the star rows and the score and leaves only the
    /// counters.
    /// </summary>
    public void init(int[] arr)
    {
        timers = new float[4];
        finish = this.transform.FindChild("finish");
        coins = this.transform.FindChild("coins");
        hangars = this.transform.FindChild("hangars");
        nocrashes = this.transform.FindChild("nocrashes");
        delivery = this.transform.FindChild("delivery");
        broom = this.transform.FindChild("broom");

        s_finish = finish.transform.FindChild("star");
        s_nocrashes = nocrashes.transform.FindChild("star");
        s_distance = delivery.transform.FindChild("star");

        t_score = this.transform.FindChild("score").gameObject.GetComponent<TextMesh>();


        t_coins = coins.transform.FindChild("result").gameObject.GetComponent<TextMesh>();
        t_hangars = hangars.transform.FindChild("result").gameObject.GetComponent<TextMesh>();
        t_broom = broom.transform.FindChild("result").gameObject.GetComponent<TextMesh>();
        t_delivery = delivery.transform.FindChild("result").gameObject.GetComponent<TextMesh>();

        // Each star starts with enter at -1; Update sets it to 1 for earned stars.
        s_finish.gameObject.GetComponent<stage_star>().enter = -1;
        s_nocrashes.gameObject.GetComponent<stage_star>().enter = -1;
        s_distance.gameObject.GetComponent<stage_star>().enter = -1;

        // first makes the next Update restart the reveal timers, so calling init again replays the
        // sequence.
        first = true;

        score = 0;
        d_score = 0;
        v_score = 0;

        result_level = arr[0];
        result_stage = arr[1];

        if (result_level <= 0)
        {
            finish.gameObject.SetActive(false);
            nocrashes.gameObject.SetActive(false);
            delivery.gameObject.SetActive(false);
            t_score.gameObject.SetActive(false);

        }
        else
        {
            finish.gameObject.SetActive(true);
            nocrashes.gameObject.SetActive(true);
            delivery.gameObject.SetActive(true);
            t_score.gameObject.SetActive(true);

        }
    }

    public void clear()
    {
        if (s_finish != null)
        {
            s_finish.gameObject.GetComponent<stage_star>().clear();
        }
        if (s_nocrashes != null)
        {
            s_nocrashes.gameObject.GetComponent<stage_star>().clear();
        }
        if (s_distance != null)
        {
            s_distance.gameObject.GetComponent<stage_star>().clear();
        }
    }

    private float score;
    private float d_score;
    private float v_score;

    // Update is called once per frame
    void Update()
    {

        int star_mask = _gamedata.get_stars_mask(result_level, result_stage);
        int previous_mask = _gamedata.previous_stars;
        if (first)
        {
            // The four steps fire 0.25, 0.5, 0.75 and 1 second after the reveal starts.
            timers[0] = 0.25f;
            timers[1] = 0.50f;
            timers[2] = 0.75f;
            timers[3] = 1.00f;
            first = false;
        }

        // Each timer is clamped to exactly 0, so the == 0 checks below fire on a single frame;
        // setting it to -1 afterwards keeps it from firing again.
        for (int i = 0; i < 4; i++)
        {
            if (timers[i] > 0)
            {
                timers[i] -= Time.deltaTime;
                if (timers[i] < 0)
                {
                    timers[i] = 0;
                }
            }
        }

        if (timers[0] == 0)
        {
            // Bit 0x01 gives the finish star and 100 points, 0x02 the no-crash star and 1000, 0x04
            // the distance star and 500; the unlock sound plays at the first step whatever the
            // mask.
            if ((star_mask & 0x01) != 0)
            {
                d_score += 100;
            }
            if ((star_mask & 0x01) != 0)
            {
                s_finish.gameObject.GetComponent<stage_star>().enter = 1.0f;
            }
            audio.PlayOneShot(_game.snd_unlock);
            timers[0] = -1;
        }

        if (timers[1] == 0)
        {
            if ((star_mask & 0x2) != 0)
            {
                d_score += 1000;
            }
            if ((star_mask & 0x02) != 0)
            {
                s_nocrashes.gameObject.GetComponent<stage_star>().enter = 1.0f;
            }

            timers[1] = -1;
        }

        if (timers[2] == 0)
        {
            if ((star_mask & 0x4) != 0)
            {
                d_score += 500;
            }
            if ((star_mask & 0x4) != 0)
            {
                s_distance.gameObject.GetComponent<stage_star>().enter = 1.0f;
            }
            timers[2] = -1;
        }


        t_coins.text = _gamedata.num_coins_collected() + "/" + _gamedata.num_coins;
        t_delivery.text = _gamedata.num_mails_delivered() + "/" + _gamedata.num_mails;
        t_hangars.text = _gamedata.stage_owned_checkpoints() + "/" + _gamedata.num_checkpoints;
        t_broom.text = _gamedata.broom_score + "";

        if (timers[3] == 0)
        {
            // The shown score jumps to the star total and the broom score is added to the target,
            // so the count-up covers only that part. Example: all three stars and a broom score of
            // 300 count from 1600 to 1900.
            score = d_score;
            d_score += _gamedata.broom_score;
            timers[3] = -1.0f;
            v_score = 0.0f;
        }

        // With a maximum speed of 200 per second, a 300-point gap takes at least 1.5 seconds to
        // count up.
        score = Mathf.SmoothDamp(score, d_score, ref v_score, 0.03125f, 200.0f);

        t_score.text = Mathf.FloorToInt(score) + "";

    }
}

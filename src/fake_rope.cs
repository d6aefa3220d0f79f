/*
 * Animates up to ten child objects whose names contain man as a hanging chain. Each link's angle
 * is damped toward the target angle gr, later links more slowly, and the links are laid end to end
 * from the local origin, len apart. set_angle_len changes the target angle and link length at any
 * time.
 */
using UnityEngine;

public class fake_rope : MonoBehaviour
{

    private float[] angles;
    private float[] dmp_a;
    private Vector3 start;
    private Transform[] mans;

    private int man_count = 0;
    private float gr = Mathf.PI*1.5f;
    float len = 0.25f;

    public void set_angle_len(float aa, float _len)
    {
        len = _len;
        gr = aa;
    }
    // Use this for initialization
	void Start ()
	{
        mans = new Transform[10];
	    angles = new float[10];
        dmp_a = new float[10];
	    for (int i = 0; i < 10; i++)
	    {
	        angles[i] = Mathf.PI;
	    }
	    // At most ten children may match, the size of the arrays.
	    for (int i = 0; i < this.transform.childCount; i++)
	    {
	        if (this.transform.GetChild(i).name.Contains("man"))
	        {
	            mans[man_count] = this.transform.GetChild(i);
	            man_count++;
	        }
	    }
	}

    // Update is called once per frame
    void Update()
    {
        start = this.transform.localPosition;

        for (int i = 0; i < man_count; i++)
        {
            // Both the link angle and the target are brought within one turn before they are
            // compared. Example: a 0.1 and c 6.2 are more than half a turn apart, so c becomes
            // about -0.08 and the link swings back through 0.
            float a = angles[i]%(Mathf.PI*2.0f);
            float c = gr;
            if (a >= 0)
            {
                a = a%(Mathf.PI*2.0f);
            }
            else
            {
                a = a*-1;
                a = (Mathf.PI*2.0f) - a%(Mathf.PI*2.0f);
            }

            if (c >= 0)
            {
                c = c % (Mathf.PI * 2.0f);
            }
            else
            {
                c = c * -1;
                c = (Mathf.PI * 2.0f) - c % (Mathf.PI * 2.0f);
            }

            // When they are more than half a turn apart, the target is moved a turn up or down so
            // damping goes the shorter way.
            if (Mathf.Abs(a - c) >= Mathf.PI)
            {
                if (c < a)
                {
                    c += Mathf.PI*2;
                }
            }

            if (Mathf.Abs(a - c) >= Mathf.PI)
            {
                if (c > a)
                {
                    c -= Mathf.PI*2;
                }
            }

            // Smooth time grows by 0.025 s per link, so link 0 settles in about 0.025 s and link 3
            // in 0.1 s, which gives the trailing lag.
            float tu = 0.025f + 0.025f*i;
            
            a = Mathf.SmoothDamp(a, c, ref dmp_a[i], tu, 500);

            angles[i] = a;
        }

        Vector3 prev = new Vector3(0, 0, 0);
        for (int i = 0; i < man_count; i++)
        {

            float ang = angles[i];
            Vector3 v = prev;

            v.x += Mathf.Cos(ang)*len;
            v.y += Mathf.Sin(ang) * len;
            
            mans[i].transform.localPosition = v;
            mans[i].transform.localRotation = Quaternion.Euler(0, 0, (-gr + ang + Mathf.PI*1.5f)*57.32484f);
            prev = v;
        }
	}
}

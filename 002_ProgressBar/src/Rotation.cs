using UnityEngine;

public class Rotation : MonoBehaviour
{
    // the direction of rotation
    private Vector3 m_rand;
    /// <summary>
    /// Starts at zero, so the first new axis comes after ten seconds.
    /// </summary>
    private float   m_prevT;

    // Use this for initialization
    void Start()
    {
        // Update turns about this axis by PI degrees per second, since AngleAxis takes degrees.
        m_rand = Random.onUnitSphere;
    }

    // Update is called once per frame
    void Update()
    {
        // change the random rotation direction every 10 seconds
        if (Time.time - m_prevT > 10.0f)
        {
            m_rand  = Random.onUnitSphere;
            m_prevT = Time.time;
        }

        // rotate the object - makes it tumble around in all directions 
        transform.rotation *= Quaternion.AngleAxis(Mathf.PI * Time.deltaTime, m_rand);
    }
}

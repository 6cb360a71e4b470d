using UnityEngine;

public class CameraController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // vel must persist between frames; SmoothDamp keeps its damping state there.
        transform.position = Vector3.SmoothDamp(transform.position, player.TransformPoint(offset), ref vel, smoothTime);

    }

    public Transform player;
    public Vector3 offset = new Vector3(0,5,0);

    private Vector3 vel;
    public float smoothTime = 0.3f;
}

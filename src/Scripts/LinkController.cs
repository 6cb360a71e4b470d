using UnityEngine;

public class LinkController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        lr = GetComponent<LineRenderer>();
        // Needs a HingeJoint with a connected body; the line is drawn to that link.
        nextLink = GetComponent<HingeJoint>().connectedBody.transform;
    }

    // Update is called once per frame
    void Update()
    {
        lr.SetPosition(0, transform.position);
        lr.SetPosition(1, nextLink.position);
    }

    private LineRenderer lr;
    private Transform nextLink;
}

using UnityEngine;

public class LampRopeBehaviourScript : MonoBehaviour {

	LineRenderer rope;
	DistanceJoint2D joint;

	// Use this for initialization
	void Awake () {
		rope = GetComponent<LineRenderer>();
		joint = GetComponent<DistanceJoint2D>();
	}
	
	// Update is called once per frame
	void Update () {
		rope.SetPosition(0, transform.TransformPoint(joint.anchor));
		rope.SetPosition(1, joint.connectedBody.transform.TransformPoint(joint.connectedAnchor));	
	}
}

/*
 * While any collider is inside this trigger, the first child is sent CommandOn and turned each
 * physics step to the angle of the vector from the hero to this object; leaving the trigger sends
 * CommandOff.
 */
using UnityEngine;

public class AutoBulletMachineBehaviourScript : MonoBehaviour
{
	public float aimSpeed = 10;
	
	private bool isActive;
	private GameObject bulletMachine;
	private Transform target;
	
	
	private void Awake()
	{
		bulletMachine = transform.GetChild(0).gameObject;
	}
	
	private void Start()
	{
		target = HeroBehaviourScript.hero.transform;
	}
	
	private void FixedUpdate ()
	{
		if(isActive)
		{
			// With the hero at (3,0) and this object at (0,0), dir is (-1,0), so rot_z is 180.
			Vector3 dir = transform.position - target.position;
			dir.Normalize();
			float rot_z = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg;
			bulletMachine.transform.rotation = Quaternion.Euler(0, 0, rot_z);
		}
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		isActive = true;
		bulletMachine.SendMessage("CommandOn");
	}
	
	private void OnTriggerExit2D(Collider2D other)
	{
		isActive = false;
		bulletMachine.SendMessage("CommandOff");
	}
}

/*
 * Holds the wind direction, 0 to 3, that Ship.move reads, and rotates this object to match only
 * when the value changes; change picks a direction at random.
 */
using UnityEngine;

public class Wind : MonoBehaviour 
{
	public int direction=0;
	private int currDirection=-1;

	void LateUpdate () 
	{
		if (currDirection!=direction)
		{
			currDirection = direction;
			switch (direction)
			{
			default:
				transform.rotation = Quaternion.Euler(0,180,0);
				break;
			case 1:
				transform.rotation = Quaternion.Euler(0,270,0);
				break;
			case 2:
				transform.rotation = Quaternion.Euler(0,0,0);
				break;
			case 3:
				transform.rotation = Quaternion.Euler(0,90,0);
				break;
			}
		}
	}
	
	public void change()
	{
		direction = Random.Range(0,4);
	}
}
